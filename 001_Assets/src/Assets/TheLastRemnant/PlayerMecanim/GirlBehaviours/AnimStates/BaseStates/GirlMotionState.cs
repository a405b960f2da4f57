/*
 * Locomotion state that, after a successful base update, turns input into animator flags in
 * priority order: jump variants first, then hunkering, then active-state handling. A jump request
 * picks take-off if flying is allowed. It picks a plummet if ground conditions apply and
 * GroundCondition is below the slippery threshold. Otherwise it picks a boat dive or a logged
 * jump.
 */
using UnityEngine;

public class GirlMotionState : HumanoidMotionState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlMotionState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override void OnEnter()
	{
		base.OnEnter();
		m_girlCtrl.AdjustCharacterCollider(false, true, true, true);
	}

	public override bool OnUpdate()
	{
		if(!base.OnUpdate())
			return false;

		// Act upon special request.
		if(m_girlCtrl.CanJump())
		{
			if(m_girlCtrl.m_canFly)
				m_girlCtrl.SetAnimFlag("TakeOff", true);
			else if(m_girlCtrl.m_usesGroundConditions && m_girlCtrl.GetAnimFloat("GroundCondition") < m_girlCtrl.m_slipperyWildThreshold)
				m_girlCtrl.SetAnimFlag("Plummet", true);
			else
			{
				// The start position is captured only on the frame the Jump flag is first raised,
				// so a repeated request keeps the original point.
				if(!m_girlCtrl.GetAnimFlag("Jump"))
					m_girlCtrl.InitialJumpPosition = m_girlCtrl.transform.position;
				if(m_girlCtrl.CanDiveFromBoat())
					m_girlCtrl.SetAnimFlag("DiveFromBoat", true);
				else
				{
					m_girlCtrl.SetAnimFlag("Jump", true);
					EventLogger.Instance.Log(EventLogger.EventType.Animation, m_girlCtrl.gameObject, "Motion Jump (Mecanim Flag)");
				}
			}

			// Returning here skips the idle-motion facing check at the end.
			return true;
		}
		else if(m_girlCtrl.m_canHunkerDown && !m_girlCtrl.ProhibitHunkerDown && !m_girlCtrl.BracingRemoved && m_girlCtrl.InputProxy.IsSpecialRequested())
		{
			m_girlCtrl.SetAnimFlag("Hunker", true);
		}
		else if(m_isActive)
		{
			if(m_girlCtrl.IsOnABoat && !m_inTransition && m_girlCtrl.InputProxy.IsSpecialRequested())
				m_girlCtrl.SetAnimFlag("HoldingOar", true);

			if(m_girlCtrl.IsCarrying)
				m_girlCtrl.DoCarryCharacterCollision();

			if(!m_inTransition)
			{
				if(m_girlCtrl.ActiveLedgeTrigger != null && m_girlCtrl.ActiveLedgeTrigger.m_scrambleOnly)
				{
					// Despite the name, this is the unit direction from the character to the hang
					// point, not a surface normal.
					Vector3 ledgeNormal = m_girlCtrl.ActiveLedgeTrigger.m_hangPosition.position - m_girlCtrl.transform.position;
					ledgeNormal.Normalize();

					// LedgeLand needs Bypass off, an accepted approach direction, the character
					// facing the hang point, and a vertical direction component below half the
					// collider height; for example, a height of 1.2 limits the unit vector's y to
					// under 0.6.
					if
					(
						!m_girlCtrl.CharController.Bypass
						&&
						m_girlCtrl.ActiveLedgeTrigger.CheckDirection(m_girlCtrl)
						&&
						Vector3.Dot(m_girlCtrl.transform.forward, ledgeNormal) > 0.0f
						&&
						Mathf.Abs(ledgeNormal.y) < m_girlCtrl.CharController.GetActualColliderHeight() * 0.5f
					)
					{
						m_girlCtrl.SetAnimFlag("LedgeLand", true);
						m_girlCtrl.SetAnimFlag("LedgeStumble", false);
					}
				}
				else
				{
					m_girlCtrl.EnsureProperFacingDirection();
					m_girlCtrl.CheckForTurn(true);
				}
			}
			else if(m_girlCtrl.IsNextStateCrawling())
			{
				m_girlCtrl.AdjustCharacterCollider(false, true, true, true);
				m_girlCtrl.WallPushBack();
			}
		}
		else m_girlCtrl.ResetQuadrupedRotation(false);

		if(m_girlCtrl.IsInIdleMotionTransition())
		{
			m_girlCtrl.EnsureProperFacingDirection();
			m_girlCtrl.CheckForTurn(true);
		}

		return true;
	}
}
