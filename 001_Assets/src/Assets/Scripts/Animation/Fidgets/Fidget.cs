using UnityEngine;

[System.Serializable]
public class Fidget
{
	public string m_name;
	public int m_index = 1;
	/// <summary>
	/// Priority values double as integer weights in FidgetManager.SelectFidget, so a High fidget is
	/// ten times as likely as a Rare one.
	/// </summary>
	public Priority m_priority = Priority.Medium;
	public bool m_notIfAI = false; // used to prevent idle fidgeting when ai in control
	public bool m_notIfAutoparented = false; // used to prevent fidgeting while autoparented
	public bool m_twoPlayer = false; // specifically for fidgets involving other player
	public bool m_requireForwardDirection = false;
	public bool m_forcePartnerToAI = false;
	public bool m_disableLookAt = true; // most manual look fidgets should only play strongly in manual look
	/// <summary>
	/// Compared on the axis chosen by m_twoPlayerDistanceDir, together with m_maxTwoPlayerDistance.
	/// </summary>
	public float m_minTwoPlayerDistance; // min range of distance, for trigger-activated fidgets
	public float m_maxTwoPlayerDistance = 2f; // max range of distance, for trigger-activated fidgets
	/// <summary>
	/// Zero turns this check off.
	/// </summary>
	public float m_maxTwoPlayerDistanceY; // max vertical distance between characters
	public FidgetDirection m_twoPlayerDistanceDir = FidgetDirection.Planar;
	public CompanionType m_companionType = CompanionType.Either; // to check for character type
	public FacingDirection m_twoPlayerDirection = FacingDirection.Irrelevant; // facing relationship
	public bool m_partnerMustTrail = false; // meaning partner must not be leading
	public bool m_partnerMustLead = false; // meaning partner must be leading
	public bool m_requireLOS = false; // line of sight check
	/// <summary>
	/// Zero turns this check off. Otherwise the partner must be at least this much higher.
	/// </summary>
	public float m_minPartnerAboveDistance = 0f; // configurable for "step up" fidgets
	/// <summary>
	/// Zero turns this check off. Wind is compared by absolute value, so its direction does not
	/// matter.
	/// </summary>
	public float m_minWindRequired; // for fidgets involving facing the wind
	/// <summary>
	/// A value of 1 or more turns this check off. FidgetManager also cuts a playing fidget short
	/// once wind exceeds it.
	/// </summary>
	public float m_maxWindAllowed = 1f; // for fidgets that should not play in strong wind
	public bool m_requireSnow; // for frosty fidget
	public float m_raycastBehindDistance; // fidgets off ledges etc
	public float m_clearanceCheckRadius; // used if depth or height are needed
	public ClearanceType m_clearanceType = ClearanceType.TransformPosition;
	/// <summary>
	/// Zero turns the slope check off.
	/// </summary>
	public float m_maxGroundAngle; // max angle for slope check
	public bool m_requireSameGroundedObject = true;
	public bool m_boating = false; // some fidgets work on boat, some don't
	public bool m_expand = false; // for organization

	public enum CompanionType
	{
		Fox, FoxBoy, Either
	}

	public enum FacingDirection
	{
		Aligned, Facing, Irrelevant
	}

	public enum FidgetDirection
	{
		Horizontal, Vertical, Planar
	}

	public Fidget()
	{
		// this saves us from needing a custom reset method or inspector
		m_index = 1;
		m_priority = Priority.Medium;
		m_companionType = CompanionType.Either;
		m_twoPlayerDirection = FacingDirection.Irrelevant;
		m_maxTwoPlayerDistance = 2f;
		m_requireSameGroundedObject = true;
		m_maxWindAllowed = 1f;
	}

	public enum ClearanceType
	{
		CapsuleCenter, TransformPosition, CapsuleTop
	}

	public enum Priority
	{
		Rare = 1, Low = 3, Medium = 5, High = 10
	}

	// returns true if the fidget is a valid option
	public bool IsValid(CharacterAnimBase animCtrl, PartnerAI ai,
		CharacterAnimBase partnerCtrl, PartnerAI partnerAI)
	{
		// handle two player fidgets, skip out if friend gone or far away or whatever
		if (m_twoPlayer)
		{
			// friend may have been disabled for some reason
			if (partnerCtrl == null || partnerAI == null ||
				!partnerCtrl.gameObject.activeInHierarchy)
			{
				return false;
			}

			// friend not idling, or already fidgeting
			if (!partnerCtrl.IsInIdleState() || partnerCtrl.IsFidgeting)
			{
				return false;
			}

			// if playing ai, only start fidget if already in follow state
			if (partnerCtrl.InputProxy.IsAI() && !partnerAI.IsInFollowState())
			{
				return false;
			}

			// both partners must not be moving to or standing on beacons
			if (ai.TrackingBeacons || partnerAI.TrackingBeacons)
			{
				return false;
			}

			// check for specific character type
			if (m_companionType != CompanionType.Either)
			{
				// true if either of the players is the fox boy
				bool isFoxBoy = (animCtrl is FoxBoyAnimController) ||
					(partnerCtrl is FoxBoyAnimController);
				// With FoxBoy required, one of the pair must be the fox boy. With Fox required,
				// neither may be.
				bool pairUp = m_companionType == CompanionType.FoxBoy;
				if (pairUp != isFoxBoy)
				{
					return false;
				}
			}

			// check for distance
			switch (m_twoPlayerDistanceDir)
			{
				case FidgetDirection.Planar: // default is planar
					// Squared lengths avoid a square root. With a max of 2 (4 squared), a diff of
					// (1.5, 1.5) gives 4.5 and is rejected.
					Vector3 diff = animCtrl.transform.position - 
						partnerCtrl.transform.position;
					diff.z = 0f; // ignore depth completely
					if (diff.sqrMagnitude > MathUtils.Square(m_maxTwoPlayerDistance) ||
						diff.sqrMagnitude < MathUtils.Square(m_minTwoPlayerDistance))
					{
						return false;
					}
					break;
				case FidgetDirection.Horizontal:
					float distX = Mathf.Abs(animCtrl.transform.position.x -
						partnerCtrl.transform.position.x);
					if (distX > m_maxTwoPlayerDistance || distX < m_minTwoPlayerDistance)
					{
						return false;
					}
					break;
				// Reuses the same min and max fields as the other modes.
				case FidgetDirection.Vertical:
					float distY = Mathf.Abs(animCtrl.transform.position.y -
						partnerCtrl.transform.position.y);
					if (distY > m_maxTwoPlayerDistance || distY < m_minTwoPlayerDistance)
					{
						return false;
					}
					break;
			}

			// for edge cases
			float relHeight = partnerCtrl.transform.position.y - animCtrl.transform.position.y;
			if (m_minPartnerAboveDistance != 0f && relHeight < m_minPartnerAboveDistance)
			{
				return false;
			}
			if (m_maxTwoPlayerDistanceY != 0f &&
				Mathf.Abs(relHeight) > m_maxTwoPlayerDistanceY)
			{
				return false;
			}

			// check for facing relationship
			if (m_twoPlayerDirection != FacingDirection.Irrelevant)
			{
				bool wantFacing = m_twoPlayerDirection == FacingDirection.Facing;
				if (wantFacing != ai.IsFacingPartner)
				{
					return false;
				}
				if (wantFacing) // check that the characters face opposite ways
				{
					// Mathf.Sign returns 1 for zero, so a forward.x of 0 counts as facing right.
					if (Mathf.Sign(animCtrl.transform.forward.x) ==
						Mathf.Sign(partnerCtrl.transform.forward.x))
					{
						return false;
					}
				}
			}

			// check for follow state
			if (m_partnerMustTrail && partnerAI.IsLeadingPartner)
			{
				return false;
			}
			if (m_partnerMustLead && !partnerAI.IsLeadingPartner)
			{
				return false;
			}

			// LOS check
			if (m_requireLOS)
			{
				Vector3 target = partnerCtrl.CharacterCapsuleCenterPoint;
				Vector3 offset = target - animCtrl.CharacterCapsuleCenterPoint;
				Ray ray = new Ray(animCtrl.CharacterCapsuleCenterPoint, offset.normalized);
				// The ray length is capped at the gap between the capsule centers, so only
				// geometry between the two characters counts.
				if (Physics.Raycast(ray, offset.magnitude, 
					animCtrl.CharController.CollisionMask))
				{
					return false; // ray hit something
				}
			}

			// both must be on same platform
			if (m_requireSameGroundedObject && 
				animCtrl.CharController.GroundedObject !=
					partnerCtrl.CharController.GroundedObject)
			{
				return false;
			}

			// make sure the character's feet are touching ground, for raised ledges etc
			if (m_raycastBehindDistance > 0f)
			{
				// m_raycastBehindDistance only switches this check on. The ray itself runs
				// straight down for the controller height.
				Ray ray = new Ray(animCtrl.CharacterCapsuleCenterPoint,
					Vector3.down);
				if (!Physics.Raycast(ray, animCtrl.CharController.height,
					animCtrl.CharController.CollisionMask))
				{
					return false;
				}
			}


		} // end of unique two player checks

		// either player, check for boat
		if (m_boating != animCtrl.IsOnABoat)
		{
			return false;
		}

		// either player, check for forward direction
		if (m_requireForwardDirection && !animCtrl.IsForwardDirection)
		{
			return false;
		}

		// either player, check for wind customization
		if ((m_minWindRequired > 0f &&
				Mathf.Abs(WeatherManager.WindIntensity) < m_minWindRequired) ||
			(m_maxWindAllowed < 1f &&
				Mathf.Abs(WeatherManager.WindIntensity) > m_maxWindAllowed))
		{
			return false;
		}

		// either player, check if autoparented or ai controlled
		if (m_notIfAI && ai.AIEnabled)
		{
			return false;
		}
		if (m_notIfAutoparented)
		{
			if (animCtrl.ActiveParentingTrigger != null)
			{
				return false;
			}
			// partnerCtrl is only read here for two-player fidgets, where the null case has
			// already returned.
			if (m_twoPlayer && partnerCtrl.ActiveParentingTrigger != null)
			{
				return false;
			}
		}

		// look for clearance, first determine the center point of the check
		if (m_clearanceCheckRadius > 0f)
		{
			Vector3 up = Vector3.zero;
			switch (m_clearanceType)
			{
				case ClearanceType.CapsuleCenter:
					up = animCtrl.CharacterCapsuleCenterPoint;
					break;
				case ClearanceType.TransformPosition:
					up = animCtrl.transform.position;
					break;
				case ClearanceType.CapsuleTop:
					up = animCtrl.transform.position + Vector3.up *
						animCtrl.CharController.GetActualColliderHeight();
					break;
			}
			if (Physics.CheckSphere(up, m_clearanceCheckRadius,
				animCtrl.CharController.CollisionMask))
			{
				return false; // obstacle detected
			}
		}

		// look for a sloped surface
		if (m_maxGroundAngle > 0f && animCtrl.CharController.GroundedAngle > m_maxGroundAngle)
		{
			return false;
		}

		// check for snow
		if (m_requireSnow)
		{
			// make sure character is on snow
			if (animCtrl.ActiveGroundConditionTrigger == null)
			{
				return false;
			}
			// A GroundCondition below 0.1 counts as no snow, even with a trigger active.
			if (animCtrl.GetAnimFloat("GroundCondition") < 0.1f)
			{
				return false;
			}
			if (m_twoPlayer)
			{
				// make sure partner is on snow
				if (partnerCtrl.ActiveGroundConditionTrigger == null)
				{
					return false;
				}
				if (partnerCtrl.GetAnimFloat("GroundCondition") < 0.1f)
				{
					return false;
				}
			}
		}

		// if we've passed all checks, this is a valid fidget, yay!
		return true;
	}
}
