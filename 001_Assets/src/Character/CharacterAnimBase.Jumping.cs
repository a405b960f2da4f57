/*
 * Drives a character's airborne, landing, platform-parenting, wind-knockback, quadruped-alignment,
 * sliding and ledge behaviour by reading the character controller (m_charCtrl) and setting
 * animator flags (PARAM_*) that pick the next animation state. Horizontal motion is usually queued
 * through AddAccumulatedMotion for the controller to apply. When the controller is bypassed, the
 * transform is moved directly. State such as IsFalling, JumpApex, m_maxHeight, m_recentParent and
 * three timers is shared across calls: jump tap, corner-slide grace and backslide delay. Grace
 * windows opened by one callback, such as OnActorControllerCornerSlide or
 * StartBackslideDelayTimer, are consumed by a later per-frame check (CheckForCornerSlideJump,
 * CheckForBackslide).
 */
using UnityEngine;
using System;

public abstract partial class CharacterAnimBase : BasicAnimation 
{
	/// <summary>
	/// Per-frame air step. It latches the falling state and restores bottom-collision reporting
	/// once the character has left its take-off height. It then eases the horizontal trajectory
	/// speed toward a target built from curves, wind and inherited velocity, and applies it as x
	/// motion. When forwardJump is false (a reverse jump), the magnitude is the opposite of the
	/// facing sign rather than the current speed.
	/// </summary>
	public virtual void ManageTrajectory(bool forwardJump=true)
	{
		//If we've not had our start tap hold jump timer cuttoff come in to play yet
		CheckJumpTapTimer();

		//we're sinking so we start checking for falling
		if (!m_jumpTapTimer.IsTiming() && m_charCtrl.DesiredVerticalVelocity < 0) 
		{
			// Only on the first sinking frame. If the character is already above the recorded
			// apex, the apex is reset and the gravity override is cleared (-1 is the cleared
			// value, as Land also uses).
			if (!IsFalling)
			{
				// and we're higher than the peak
				if (transform.position.y > JumpApex) 
				{
					ResetJumpApex();
					m_charCtrl.OverrideGravity = -1.0f;
				}
			}
			// IsFalling is never cleared in this method, so once set it stays set for the rest of
			// the jump.
			IsFalling = true;
		}
		if (IsFalling)
		{
			// Slope limiting is re-enabled for every falling frame, undoing what EndJumping
			// otherwise restores only at the end.
			m_charCtrl.UseSlopeLimit = true;
		}
		
		//end jump when we're not under the apex - this allows jump sequences to cancel into the fall animation
		if (!m_charCtrl.ReportBottomCollision)
		{
			//remove extremities from slopes when jumping down slopes
			float slopeOffset = m_charCtrl.CurrentSlopeDelta * 0.5f + m_jumpEscapeDistance;
			// Example: slope delta 0.4 and escape distance 0.1 give an offset of 0.3. Bottom hits
			// are reported again once the character is 0.3 above the take-off height or starts to
			// sink, whichever comes first.
			if (transform.position.y > m_initialJumpPos.y + slopeOffset || m_charCtrl.DesiredVerticalVelocity < 0) 
			{
				m_charCtrl.ReportBottomCollision = true;
			}
		}
		
		//move player in given direction
		Vector3 xMotion = Vector3.zero;
		
		// While corner sliding the desired velocity is not recomputed, so the value from the
		// previous frame keeps being used below.
		if (!m_charCtrl.IsCornerSliding)
		{
			float magnitude = forwardJump ? m_currentSpeedVal : -GetDirectionSign();
			// Jumping the way it faces keeps the sign and otherwise it flips. Example: forward
			// jump while facing backward with speed 0.6 gives -0.6. For a reverse jump facing
			// backward, dot is -GetDirectionSign().
			float dot = (IsForwardDirection && forwardJump) || (!IsForwardDirection && !forwardJump) ? magnitude : -magnitude;
			
			// Maps dot from the range -1..1 onto 0..1 for the curves. Example: -1 gives 0, 0 gives
			// 0.5, and 0.6 gives 0.8.
			float horzDot = 0.5f + dot * 0.5f;
			float airIdleSpeed = m_airControlIdleCurve.Evaluate(horzDot);
			float airMaxSpeed = m_airControlFullSpeedCurve.Evaluate(horzDot);
			float speedPercentage = m_airControlBlendCurve.Evaluate(m_horizontalSpeedAtJump);
			
			// A fall caused by ledge push-back gets no air control, leaving only the inherited
			// velocity.
			float desiredAirSpeed = FallWasFromPushBack ? 0 : Mathf.Lerp(airIdleSpeed, airMaxSpeed, speedPercentage);
			if (SlideJumped)
			{
				// Slide jumps keep at least m_minSlideJumpSpeed even when the curves give less.
				desiredAirSpeed = Mathf.Max(m_minSlideJumpSpeed, desiredAirSpeed);
			}
			float directionFactor = forwardJump ? 1.0f : -1.0f;
			// Example: inherited 0, desired air speed 0.8, MaxHorizontalAirControl 5, direction
			// sign 1 and factor 1 give a target of 4 units per second.
			m_desiredTrajectoryVelocityHorz = m_inheritedVelocityHorz + desiredAirSpeed * MaxHorizontalAirControl * GetDirectionSign() * directionFactor;
		}
		
		// Wind drift applies only to forward jumps and only when every wind exemption is off.
		if (m_usesWind && forwardJump && !InWindSafety && !WindImmune && AllowWindDrift && !WindDriftIgnored)
		{
			// The wind adds a speed scaled by m_windAdditiveJump, and its direction comes only
			// from the sign of WindIntensity.
			m_desiredTrajectoryVelocityHorz += EffectiveWindSpeed * m_windAdditiveJump * Mathf.Sign(WeatherManager.WindIntensity);
		}
		
		// Because && binds tighter than ||, this is true only when the target velocity pushes
		// toward the side the camera extents restrict.
		bool cameraWallCollision = m_restrictedDirectionX == CurrentDirection.DirForward && m_desiredTrajectoryVelocityHorz > 0.0f || m_restrictedDirectionX == CurrentDirection.DirBackward && m_desiredTrajectoryVelocityHorz < 0.0f;
		if (ExtentsAreViolatedX && CameraExtentsActAsWall && CameraExtentsWallStopsHorizontal && cameraWallCollision)
		{
			// Against a camera wall the speed snaps to the inherited velocity with no smoothing.
			// m_airCtrlSmoothingVel is left as it was.
			m_curTrajectoryVelocityHorz = m_inheritedVelocityHorz;
		}
		else
		{
			// Eases toward the target over roughly m_airCtrlSmoothSpeed seconds, carrying the
			// damping velocity between frames through the ref field.
			m_curTrajectoryVelocityHorz = Mathf.SmoothDamp(m_curTrajectoryVelocityHorz, m_desiredTrajectoryVelocityHorz, ref m_airCtrlSmoothingVel, m_airCtrlSmoothSpeed);
		}
		xMotion += m_curTrajectoryVelocityHorz * Vector3.right * Time.deltaTime;
		
		// With the controller bypassed, the transform is moved directly. Gravity.y times deltaTime
		// is added as a displacement, so Gravity.y acts here as a vertical speed per second.
		if (m_charCtrl.Bypass)
		{
			Vector3 newPosition = transform.position;
			newPosition += xMotion;
			if (m_charCtrl.UseGravity)
			{
				newPosition.y += m_charCtrl.Gravity.y * Time.deltaTime;
			}
			transform.position = newPosition;
		}
		else
		{
			// Otherwise the x motion is queued and the controller resolves collisions when it
			// applies the accumulated motion.
			AddAccumulatedMotion(xMotion);
		}
		
		// Records the path for on-screen trajectory debugging only. This has no effect on motion.
		if (DisplayJumpTrajectories && m_curJumpTrajectory != null)
		{
			m_curJumpTrajectory.AddPosition(transform.position);
			
			if (DisplayJumpInfo && m_curJumpInfo != null)
			{
				m_curJumpInfo.UpdatePosition(transform.position);
			}
		}
	}
	
	//If we're in the middle of a fall and we have enough to run over, check to see whether we
	//slip off the top that we're in
	public void CheckForPlummet()
	{
		// Example: with an apex of 10 and a plummet distance of 4, the plummet flag is set once
		// the character drops below 6.
		if (transform.position.y < JumpApex - m_fallPlummetDistance)
		{
			m_anim.SetBool(PARAM_PLUMMET,true);
		}
	}

	public bool PlummetStanding{  get; set; }
	public bool ShouldCheckFalling {get; set; }

	/// <summary>
	/// Treats the controller's grounded report as airborne when both ground distances exceed
	/// m_midAirDistanceCheck. A warning is logged on every call that returns true.
	/// </summary>
	private bool GroundedButInMidAir()
	{
		if (!m_charCtrl.IsGrounded)
		{
			return false;
		}

		bool groundedDist = m_charCtrl.GroundedDistance > m_midAirDistanceCheck && m_charCtrl.GroundedDistanceForForcesMin > m_midAirDistanceCheck;

		if (groundedDist)
		{
			Logging.LogWarning("Triggering fall from Mid-Air");
		}
		return groundedDist;
	}

	/// <summary>
	/// Returns true only on the call that sets a fall flag. Falls are considered only while
	/// ShouldCheckFalling is set and the controller is enabled, not bypassed and using gravity.
	/// </summary>
	public virtual bool CheckForFalling()
	{
		if ( ShouldCheckFalling )
		{
			//We're not on the ground, so we go into falling
			if (((Behaviour)m_charCtrl).enabled && !m_charCtrl.Bypass && m_charCtrl.UseGravity)
			{
				if ( (m_charCtrl.IsCornerSliding || !m_charCtrl.IsGrounded || GroundedButInMidAir()) )
				{
					// These guards stop the flags from being set again while already in a jump, a
					// fall, a plummet, a quadruped rotation or drowning.
					if (!QuadrupedRotationInProgress && !IsInJumpFallState() && !IsInJumpStartState() && !m_anim.GetBool(PARAM_PLUMMET) && !IsDrowning)
					{
						// Wind-caused knockback and plummet rises become a forced plummet. Every
						// other ungrounded case becomes a drop that allows reaching.
						if ((IsInKnockback && KnockbackWasExplicitlyFromWind) || IsInPlummetRise)
						{
							m_anim.SetBool(PARAM_PLUMMET, true);
						}
						//If this is automatic, we use a regular fall, not to be confused with Plummet, which is a forced fall
						else
						{
							m_anim.SetBool(PARAM_DROP, true);
							AllowReaching = true;
						}
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Origin of the pre-land floor raycast. The base version uses the transform pivot, and
	/// subclasses may supply another point.
	/// </summary>
	protected virtual Vector3 PreLandRaycastPoint
	{
		get
		{
			return transform.position;
		}
	}
	
	/// <summary>
	/// Lets a player (never AI input) queue a jump just before touching down. This happens when the
	/// ray finds a floor within m_preLandJumpThreshold below while falling in a jump.
	/// </summary>
	public void CheckForPreLandJumps()
	{
		if (!m_allowPreLandJumping || m_inputProxy.IsAI() || !IsJumping || !IsFalling)
		{
			return;
		}
		
		if (!CanJump())
		{
			return;
		}
		
		Ray floorRay = new Ray(PreLandRaycastPoint, Vector3.down);
		
		// ignore 'players' so our own collider doesn't interfere. Perhaps we should use the actorControllers CapsuleCast call in the future instead of a raycast
		if (Physics.Raycast(floorRay, m_preLandJumpThreshold, PhysicsUtils.IgnoreCharactersMask))
		{
			QueuedJump = true;
		}
	}

	public void Land()
	{
		//No matter what, reset the override gravity (Used for jumping short distances, then letting it fall quickly.
		m_charCtrl.OverrideGravity = -1.0f;
		// Passing true scales the ground check by the current slope, as computed in
		// SetGroundCheckDistance.
		SetGroundCheckDistance(true);
		// A plummet lands into the plummet-rise state instead of the normal land state.
		if (IsInPlummetFallState())
		{
			m_anim.SetBool(PARAM_PLUMMET, false);
			m_anim.SetBool(PARAM_PLUMMET_RISE, true);
		}
		else
		{
			m_anim.SetBool(PARAM_LAND, true);
		}
	}

	/// <summary>
	/// Clears the jump flags and restores the controller settings that jumping changes (snapping,
	/// slope limit, bottom-hit reporting). -1 marks the jump height override as unset.
	/// </summary>
	public void EndJumping()
	{
		IsJumping = false;
		ForceJump = false;
		SlideJumped = false;
		JumpedWhileLanding = false;
		OverrideJumpHeight = -1.0f;
		m_charCtrl.SnapToGround = true;
		m_charCtrl.UseSlopeLimit = true;
		m_charCtrl.ReportBottomCollision = true;
		StopJumpTapTimer();
	}

	//Applies downward force, adds character to container if standing on a non-rigidbody object (Moving Platform)
	protected void ApplyDownwardForce()
	{
		// Adds a downward push to force-accepting rigidbodies under the character. It also parents
		// the character to autoparenting platforms it stands on and moves spawned AI back to the
		// dynamic container once they leave.
		if (m_charCtrl == null)
		{
			return;
		}

		if (m_charCtrl.IsGrounded)
		{
			// Only when the ground is within two capsule radii.
			if (m_charCtrl.GroundedInfo.rigidbody != null && m_charCtrl.GroundedDistanceForForcesMin < m_charCtrl.radius * 2.0f)
			{
				if (m_charCtrl.GroundedInfo.rigidbody != null && m_charCtrl.GroundedInfo.rigidbody.tag == ACCEPT_FORCES_TAG)
				{
					// The push is DOWNWARD_FORCE scaled by m_defaultWeight and applied at the
					// contact point, so off-centre contacts tilt the body.
					m_charCtrl.GroundedInfo.rigidbody.AddForceAtPosition(Vector3.down * DOWNWARD_FORCE * m_defaultWeight, m_charCtrl.GroundedInfo.point);
				}
	
				//Check for platform type objects
				if (m_charCtrl.GroundedInfo.collider.gameObject.GetComponent<AutoparentCharacter>() != null && !IsFalling && !IsJumping)
				{
					// Comparing with m_recentParent avoids reassigning the parent and logging on
					// every frame.
					if (m_recentParent != m_charCtrl.GroundedInfo.transform.gameObject)
					{
						m_recentParent = m_charCtrl.GroundedInfo.transform.gameObject;
						transform.parent = m_recentParent.transform;
						Logging.LogInEditor("Parented " + gameObject.name + " to " + m_charCtrl.GroundedInfo.transform.gameObject.name);
					}
				}
			}
		}
		
		//Don't leave the parent unless we're far away
		if (IsFalling || IsJumping || m_charCtrl.GroundedDistanceForForcesMin > m_charCtrl.radius * 2.0f)
		{
			//Check for non platform objects, and automatically remove parenting
			BaseAI baseAI = GetComponent<BaseAI>();
			// Only spawned AI are moved back, and only when their recent parent is set and is not
			// already the dynamic container.
			if (baseAI && m_recentParent != GamestateManager.Instance.DynamicCharactersContainer && m_recentParent != null && baseAI.WasSpawned)
			{
				AutoparentCharacter parentComponent = m_recentParent.GetComponent<AutoparentCharacter>();
				if (parentComponent.UnparentOnUngrounded)
				{
					Logging.LogInEditor("Unparented " + gameObject.name + " from " + m_recentParent.name);
					// Unparenting reparents to the dynamic characters container instead of leaving
					// the transform without a parent.
					m_recentParent = GamestateManager.Instance.DynamicCharactersContainer;
					transform.parent = m_recentParent.transform;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns true only when it newly sets the plummet flag. It returns false when crouching,
	/// jumping or already plummeting.
	/// </summary>
	public virtual bool KnockDown()
	{
		
		if (IsCrouching() || IsInJumpingStates()) 
		{
			return false;
		}
		
		if (!m_anim.GetBool(PARAM_PLUMMET)) 
		{
			m_anim.SetBool(PARAM_PLUMMET, true);
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Consumes the corner-slide grace window. Stopping the timer allows one jump per window, and
	/// zeroing vertical velocity gives the jump a clean start.
	/// </summary>
	public void CheckForCornerSlideJump()
	{
		if (IsJumping)
		{
			return;
		}

		if ( m_cornerSlideJumpTimer.IsTiming() && m_allowJumpDuringCornerSlide && CanJump())
		{
			m_anim.SetBool(PARAM_CORNER_SLIDE_JUMP,true);
			m_charCtrl.DesiredVerticalVelocity = 0;
			
			m_cornerSlideJumpTimer.StopTiming();
			EventLogger.Instance.Log(EventLogger.EventType.Animation, this.gameObject, "Grace Jump (Mecanim Flag)");
		}
	}

	public void SetJumpInfoGracePeriod()
	{
		if (m_curJumpInfo != null)
		{
			m_curJumpInfo.GracePeriod = true;
		}
	}

	
	/// <summary>
	/// Forwards capsule intersections to every animation state machine of this character.
	/// </summary>
	protected virtual void OnActorControllerIntersection()
	{
		foreach(AnimStateMachine animFSM in m_animFSMs)
		{
			animFSM.OnCapsuleIntersection();
		}
	}
	
	/// <summary>
	/// Opens the grace window for jumping out of a corner slide and records the lateral speed from
	/// before the slide began.
	/// </summary>
	protected void OnActorControllerCornerSlide()
	{
		if (m_allowJumpDuringCornerSlide)
		{
			m_lastPreCornerSlideSpeed = m_charCtrl.NonCornerSlideLateralSpeed;
			m_cornerSlideJumpTimer.StartTiming();
			EventLogger.Instance.Log(EventLogger.EventType.Animation, this.gameObject, "Grace Jump Window Open");
		}
	}

	//how long has this character been falling?
	public float GetFallDistance(float hitPoint)
	{
		return m_maxHeight - hitPoint;
	}
	
	//Generic message so we can have multiple events respond to the hit
	protected virtual void OnActorControllerHit(ActorControllerHit hit)
	{
		foreach(AnimStateMachine animFSM in m_animFSMs)
		{
			animFSM.OnCapsuleHit(hit);
		}
		
		if (hit.side == ActorControllerHitSide.Bottom)
		{
			// Fall damage is applied only to objects with a PartnerAI and a Health component, and
			// it is maximum damage with a ragdoll.
			if (GetFallDistance(hit.point.y) > GamestateManager.Instance.m_maxCanFall)
			{
				if (gameObject.GetComponent<PartnerAI>() != null)
				{
					Health theHealth = gameObject.GetComponent<Health>();
					if (theHealth != null)
					{
						DamageDef damage = new DamageDef("Fall");
						damage.Damagetype = DamageType.Fall;
						damage.Ragdoll = true;
						damage.InitialDamage = DamageDef.MAX_DAMAGE;
						damage.ReactionType = DeathReactionType.Mourn; //Does a major death reaction, turns into a PartnerDeath
						
						theHealth.GiveDamage(null, damage, DamageDef.MAX_DAMAGE);
					}
				}
			}
			
			// The reference height becomes this floor, so the next fall distance is measured from
			// here.
			m_maxHeight = hit.point.y;
			
			Rigidbody rigidBody = hit.collider.attachedRigidbody;
			
			//On actorControllerHit we're falling
			// use the standard end fall
			if (rigidBody == null || rigidBody.isKinematic)
			{
				return;
			}
			
			Vector3 downwardForce = Vector3.down * DOWNWARD_FORCE * m_defaultWeight;
			rigidBody.AddForceAtPosition(downwardForce, hit.point);
		}
		else if (hit.side == ActorControllerHitSide.FrontSide || hit.side == ActorControllerHitSide.BackSide)
		{
			// Side hits cancel horizontal trajectory only once bottom hits are reported, which
			// ManageTrajectory enables after take-off.
			if (m_charCtrl.ReportBottomCollision)
			{
				TrajectoryVelocityX = 0.0f;
				if (IsInJumpFallState())
				{
					// While in the jump-fall state, the speeds are zeroed and wind drift is
					// ignored, so the character drops down the wall.
					m_currentSpeedVal = m_currentAbsSpeedVal = 0.0f;
					WindDriftIgnored = true;
					ResetDrift();
					
					if (hit.side == ActorControllerHitSide.BackSide)
					{
						CheckForWindLedgeKnockback();
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts a backward knockback when wind blows against the facing direction and the character
	/// is close below the ledge hang point. Example: hang y 5, character y 4.2 and distance 1 give
	/// 0.8 &lt; 1, so it triggers. Any position above the hang point also passes.
	/// </summary>
	protected void CheckForWindLedgeKnockback()
	{
		if (EffectiveWindSpeed > 0.0f)
		{
			Vector3 windDirection = WeatherManager.WindIsInForwardDirection ? Vector3.right : -Vector3.right;
			bool inverseWindDirection = Vector3.Dot(windDirection, transform.forward) < 0.0f;
			if (inverseWindDirection && ActiveLedgeTrigger != null)
			{
				if (ActiveLedgeTrigger.m_hangPosition.position.y - transform.position.y < m_ledgeWindKnockbackDistance)
				{
					DoingWindLedgeKnockback = true;
					KnockbackWasExplicitlyFromWind = false;
					m_anim.SetBool(PARAM_KNOCKBACK_BKWD, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs each frame while the knockback flag is set. If the ledge is behind the facing
	/// direction, it holds the character at least at hang height, pushes it backward and cancels
	/// vertical velocity. Otherwise it lets the character snap down.
	/// </summary>
	public void UpdateWindLedgeKnockback()
	{
		if (!DoingWindLedgeKnockback || ActiveLedgeTrigger == null)
		{
			return;
		}
		
		Vector3 ledgeHeading = ActiveLedgeTrigger.m_hangPosition.position - CharacterCapsuleCenterPoint;
		//player is facing wind - just bounce off the ledge a bit and fall
		if (Vector3.Dot(ledgeHeading, transform.forward) < 0.0f)
		{
			Vector3 position = transform.position;
			position.y = Mathf.Max(position.y, ActiveLedgeTrigger.m_hangPosition.position.y);
			transform.position = position;
			AddAccumulatedMotion(-transform.forward * m_ledgeWindKnockbackSpeed * Time.deltaTime);
			m_charCtrl.DesiredVerticalVelocity = 0.0f;
		}
		//otherwise just fall straight down
		else if (!m_charCtrl.SnapToGround)
		{
			m_charCtrl.SnapToGround = true;
		}
	}
	
	public bool DoingWindLedgeKnockback{ get; set; }
	
	//These functions handle health/damage decisions, probably should be moved out of CharacterAnim directly but this is handling because
	// certain objects don't have collisionFlags components
	private void ApplyDeathForce(ControllerColliderHit hit)
	{
		BoxCollider[] ragdollColliders = m_ragdollPrefab.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider ragdollCollider in ragdollColliders)
		{
			ragdollCollider.attachedRigidbody.AddForceAtPosition(hit.moveDirection * hit.moveLength, hit.point);
		}
	}
	
	protected virtual void OnProjectileHit(Projectile projectile)
	{

	}

	/// <summary>
	/// Example: a 15° ground with a 45° slope limit gives a ratio of 0.333 and a modifier of about
	/// 1.17. The ratio is clamped, so the modifier stays between 1 and 1.5.
	/// </summary>
	public void SetGroundCheckDistance(bool useTerrain)
	{
		if (useTerrain && m_charCtrl.UseSlopeLimit)
		{
			float angle = Vector3.Angle(m_charCtrl.AverageGroundNormal, Vector3.up);
			float positiveAngleRatio = Mathf.Clamp01(angle / m_charCtrl.SlopeLimit);
			m_charCtrl.GroundCheckModifier = 1f + (positiveAngleRatio * 0.5f);
		}
		else
		{
			m_charCtrl.GroundCheckModifier = 1f;
		}
	}

	/// <summary>
	/// Chooses a ground normal and tilts the character to it. In water the normal is straight up.
	/// When both leading probes are grounded, it is the average of their slope-corrected normals,
	/// and otherwise it is the main grounded normal. QuadrupedRotationInProgress is cleared on
	/// every branch that does not rotate.
	/// </summary>
	public void AdjustQuadrupedRotation()
	{		
		bool rotatingInWater = IsSwimming && !IsSubmerged;

		if (ShouldAdjustQuadrupedRotation)
		{
			if (m_charCtrl.IsGrounded || rotatingInWater)
			{
				Vector3 groundNormal = Vector3.up;
				if (!rotatingInWater)
				{
					if (!m_charCtrl.LeadingUngrounded && !m_charCtrl.LeadingCapsuleUngrounded)
					{
						Vector3 leadingNorm = m_charCtrl.DoesNormalViolateMaxSlope(m_charCtrl.LeadingGroundedInfo.normal) ? m_charCtrl.CorrectNormalForMaxSlope(m_charCtrl.LeadingGroundedInfo.normal) : m_charCtrl.LeadingGroundedInfo.normal;
						Vector3 leadingEdgeNorm = m_charCtrl.DoesNormalViolateMaxSlope(m_charCtrl.LeadingEdgeGroundedInfo.normal) ? m_charCtrl.CorrectNormalForMaxSlope(m_charCtrl.LeadingEdgeGroundedInfo.normal) : m_charCtrl.LeadingEdgeGroundedInfo.normal;
						groundNormal = (leadingNorm + leadingEdgeNorm) / 2.0f;
					}
					else
					{
						groundNormal = m_charCtrl.GroundedInfo.normal;
					}
					// Averaging two unit normals gives a shorter vector, so it is renormalised.
					groundNormal.Normalize();
				}

				// Surfaces steeper than the slope limit leave the rotation unchanged.
				if (Vector3.Angle(groundNormal, Vector3.up) > m_charCtrl.SlopeLimit)
				{
					QuadrupedRotationInProgress = false;
					return;
				}
				
				AdjustQuadrupedRotation(groundNormal);
			}
			else
			{
				QuadrupedRotationInProgress = false;
			}
		}
		else
		{
			QuadrupedRotationInProgress = false;
		}
	}
	
	/// <summary>
	/// Crossing the normal with the character's right gives the slope's uphill axis, and
	/// LookRotation of its negation gives a forward that lies along the slope. The animator weight
	/// blends between the flat heading and this slope heading.
	/// </summary>
	protected void AdjustQuadrupedRotation(Vector3 groundAngle)
	{
		Vector3 upHeading = Vector3.Cross(groundAngle, transform.right);
		Quaternion groundedQuat = Quaternion.LookRotation(-upHeading);
		Vector3 headingVector = m_charCtrl.m_uprightIsAxisAligned ? Vector3.right * GetDirectionSign() : transform.forward;
		Quaternion slerpedRotation = Quaternion.Slerp(Quaternion.LookRotation(headingVector), groundedQuat, GetQuadrupedRotationWeight());
		
		Quaternion diffQuat = slerpedRotation * Quaternion.Inverse(transform.rotation);
		// DeltaAngle wraps each Euler angle into -180..180, so 350° counts as 10° off. Rotation is
		// in progress while any axis still differs by more than the threshold.
		QuadrupedRotationInProgress = Mathf.Abs(Mathf.DeltaAngle(0.0f, diffQuat.eulerAngles.x)) > m_quadrupedRotationThreshold || Mathf.Abs(Mathf.DeltaAngle(0.0f, diffQuat.eulerAngles.y)) > m_quadrupedRotationThreshold || Mathf.Abs(Mathf.DeltaAngle(0.0f, diffQuat.eulerAngles.z)) > m_quadrupedRotationThreshold;
		// A separate, usually different threshold decides when the controller skips its backup
		// check during large turns.
		m_charCtrl.IgnoreBackupCheck = Mathf.Abs(Mathf.DeltaAngle(0.0f, diffQuat.eulerAngles.x)) > m_quadrupedRotationIgnoreBackup || Mathf.Abs(Mathf.DeltaAngle(0.0f, diffQuat.eulerAngles.y)) > m_quadrupedRotationIgnoreBackup || Mathf.Abs(Mathf.DeltaAngle(0.0f, diffQuat.eulerAngles.z)) > m_quadrupedRotationIgnoreBackup;
		
		// Eases only part of the way each frame, with the step set by deltaTime and
		// m_quadrupedRotationStrength.
		Quaternion finalQuat = Quaternion.Slerp(transform.rotation, slerpedRotation, Time.deltaTime * m_quadrupedRotationStrength);
		
		DoQuadrupedRotation(finalQuat);
	}
	
	protected virtual void DoQuadrupedRotation(Quaternion desiredRotation)
	{
		transform.rotation = desiredRotation;
	}
	
	protected virtual float GetQuadrupedRotationWeight()
	{
		return m_anim.GetFloat(PARAM_QUADRUPED_ROT);
	}
	
	/// <summary>
	/// Eases back to an upright orientation. force triples the rate, and Slerp clamps the blend
	/// factor at 1.
	/// </summary>
	public void ResetQuadrupedRotation(bool force=false)
	{
		Vector3 upHeading = Vector3.Cross(Vector3.up, transform.right);
		Quaternion groundedQuat = Quaternion.LookRotation(-upHeading);
		Quaternion slerpedRotation = Quaternion.Slerp(transform.rotation, groundedQuat, Time.deltaTime * m_quadrupedRotationStrength * (force ? 3.0f : 1.0f));

		DoQuadrupedRotation(slerpedRotation);
	}

	public float BackslideDelay { get; set; }
	
	//Slidetrigger helpers
	public void StartBackslideDelayTimer()
	{
		if (!m_backslideDelayTimer.IsTiming())
		{
			m_backslideDelayTimer.StartTiming();
		}
	}
	
	/// <summary>
	/// Also clears the ground-condition animator values that CheckForBackslide ramps up.
	/// </summary>
	public void StopBackslideDelayTimer()
	{
		m_backslideDelayTimer.StopTiming();
		if (m_usesGroundConditions)
		{
			m_anim.SetFloat(PARAM_GROUND_CONDITION, 0.0f);
			m_anim.SetFloat(PARAM_IDLE_SLIPPERY_DRIFT, 0.0f);
		}
	}
	
	/// <summary>
	/// While the delay timer runs on a slide trigger whose direction check fails, this ramps the
	/// ground-condition and drift animator values by the elapsed share of BackslideDelay. When the
	/// delay has elapsed, it starts the backslide.
	/// </summary>
	public void CheckForBackslide()
	{
		if (!m_backslideDelayTimer.IsTiming())
		{
			return;
		}
		
		if (ActiveSlideTrigger == null || ActiveSlideTrigger.m_slideType == SlideType.None || ActiveSlideTrigger.CheckDirection(this))
		{
			return;
		}
		
		if (m_usesGroundConditions)
		{
			m_anim.SetFloat(PARAM_GROUND_CONDITION, -1.0f * m_backslideDelayTimer.GetElapsedPercentage(BackslideDelay));
			m_anim.SetFloat(PARAM_IDLE_SLIPPERY_DRIFT, m_backslideDelayTimer.GetElapsedPercentage(BackslideDelay));
		}

		if (m_backslideDelayTimer.IsRunElapsed(BackslideDelay))
		{
			StopBackslideDelayTimer();
			m_anim.SetBool(PARAM_BACKSLIDE, true);
			SlideWasBackwards = true;
		}
	}

	/// <summary>
	/// Setting the entry speed also seeds the current slide speed, floored at m_minSlideSpeed.
	/// Example: entry 2 and minimum 3 give 3.
	/// </summary>
	public float ControlledSlideEntrySpeed
	{
		get
		{
			return m_controlledSlideEntrySpeed;
		}
		set
		{
			m_controlledSlideEntrySpeed = value;
			m_curControlledSlideSpeed = Mathf.Max(m_minSlideSpeed, m_controlledSlideEntrySpeed);
		}
	}

	/// <summary>
	/// Per-frame slide motion. The fall and apex resets keep sliding from counting as a fall. Speed
	/// grows by the trigger's curve-scaled acceleration and never drops below DEADZONE_H.
	/// </summary>
	public void ControlSlideMotion()
	{
		if (!(bool)m_activeSlideTrigger)
		{
			return;
		}

		ResetFallDetection();
		ResetJumpApex();

		float slideTraversalPercentage = m_activeSlideTrigger.GetTraversalPercentage(transform.position.x);
		
		float newAccelVal = m_activeSlideTrigger.m_accelerationFactor * m_activeSlideTrigger.m_accelerationCurve.Evaluate(slideTraversalPercentage);
		m_curControlledSlideSpeed = Mathf.Max(m_curControlledSlideSpeed + newAccelVal * Time.deltaTime, DEADZONE_H);
		
		
		Vector3 downwardAngle;
		Vector3 forwardAngle;
		// A backslide uses the trailing probe and moves opposite to the character's facing.
		if (m_anim.GetBool(PARAM_BACKSLIDE))
		{
			downwardAngle = m_charCtrl.TrailingGroundedInfo.normal;
			forwardAngle = -transform.right;
		}
		else
		{
			downwardAngle = m_charCtrl.LeadingGroundedInfo.normal;
			forwardAngle = transform.right;
		}
		
		float downwardAngleDegrees = Vector3.Angle(downwardAngle, Vector3.up);
		if (downwardAngleDegrees > m_maxSlideAngle)
		{
			// Normals steeper than m_maxSlideAngle are replaced by up, so the slide continues
			// level instead of following a wall.
			downwardAngle = Vector3.up;
		}
		
		// Example: a character facing +x has right (0,0,-1). Crossing that with up (0,1,0) gives
		// (1,0,0), so on flat ground it slides forward along x.
		Vector3 downwardSlideDirection = Vector3.Cross(forwardAngle, downwardAngle);
		m_curControlledSlideVelocity = downwardSlideDirection.normalized * m_curControlledSlideSpeed;
		
		AddAccumulatedMotion(m_curControlledSlideVelocity * Time.deltaTime);
	}
	
	public bool ShouldBackslide
	{
		get
		{
			if (m_anim.GetBool(PARAM_BACKSLIDE))
			{
				return true;
			}
			
			// Once the backslide flag is set it stays decisive. Otherwise a backslide needs slope
			// sliding or a ground angle above m_backslideAngle.
			return m_charCtrl.IsSlopeSliding || m_charCtrl.GroundedAngle > m_backslideAngle;
		}
	}

	public AutoparentCharacter ActiveParentingTrigger
	{
		get
		{
			return m_activeParentingTrigger;
		}
		set
		{
			m_activeParentingTrigger = value;
		}
	}
	
	public bool ProhibitAutoparenting { get; set; }

	/// <summary>
	/// True when the trigger's own position is more than threshold below the active water surface.
	/// </summary>
	public bool AutoparentIsUnderWater(AutoparentCharacter parentingTrigger, float threshold)
	{
		return parentingTrigger != null && ActiveSwimOrDrownTrigger != null && parentingTrigger.transform.position.y < ActiveSwimOrDrownTrigger.m_waterSurface.position.y - threshold;
	}

	/// <summary>
	/// Unlike the method above, this tests the character's position and requires an active
	/// parenting trigger.
	/// </summary>
	public bool AutoparentedAndUnderWater(float threshold)
	{
		return ActiveParentingTrigger != null && ActiveSwimOrDrownTrigger != null && transform.position.y < ActiveSwimOrDrownTrigger.m_waterSurface.position.y - threshold;
	}
	
	/// <summary>
	/// Ignores new triggers while autoparenting is prohibited or when the trigger lies below the
	/// water release depth. Only a change of trigger raises the event, before parenting.
	/// </summary>
	public void OnAutoParent(AutoparentCharacter parentingTrigger)
	{
		if (ProhibitAutoparenting)
		{
			return;
		}

		if (AutoparentIsUnderWater(parentingTrigger, m_underwaterParentRelease))
		{
			return;
		}
		
		if (ActiveParentingTrigger != parentingTrigger)
		{
			if (AutoparentingChangeOccurred != null)
			{
				AutoparentingChangeOccurred(parentingTrigger, new AutoparentEventArgs(this.transform, true));
			}
			
			m_charCtrl.ParentToObject(parentingTrigger.TheParent);
			ActiveParentingTrigger = parentingTrigger;
			
			if (!parentingTrigger.m_dontAutoLandOnEntry)
			{
				if (IsJumping || IsInJumpFallState() || IsInPlummetFallState())
				{
					if (!IsInJumpStartState() && !ReverseJumping)
					{
						//we've dropped below the parenting trigger, so we shouldn't land, otherwise we need to land to smoothly transition
						if (transform.position.y >= parentingTrigger.GetMinBound().y)
						{
							Land();
						}
					}
				}
			}
		}
	}
	
	public void OnAutoUnparent(AutoparentCharacter parentingTrigger)
	{
		// Unparents when leaving the active trigger. With no active trigger, it also unparents
		// when the character is parented to something other than the dynamic container, checking
		// HasInstance before touching Instance.
		if (parentingTrigger == ActiveParentingTrigger || (ActiveParentingTrigger == null && (GamestateManager.HasInstance() && transform.parent != GamestateManager.Instance.DynamicCharactersContainer)))
		{
			Unparent();
		}
	}
	
	public void Unparent()
	{
		// Listeners are told with a null trigger and false before the controller unparents.
		if (AutoparentingChangeOccurred != null)
		{
			AutoparentingChangeOccurred(null, new AutoparentEventArgs(transform, false));
		}
		
		m_charCtrl.UnparentFromObject();
		ActiveParentingTrigger = null;
	}

	public bool LedgePushBack
	{
		get
		{
			return m_doingLedgePushBack;
		}
		set
		{
			m_doingLedgePushBack = value;
		}
	}
	
	public bool FallWasFromPushBack { get; set; }
	
	public bool LedgeApproachBelow { get; set; }
	
	public LedgeTrigger PreviousLedgeDrop { get; set; }
	
	protected virtual float PushBackSpeed
	{
		get
		{
			return m_ledgePushBackSpeed;
		}
	}	
	
	/// <summary>
	/// Moves the character backward by this frame's push distance, but only if a ray from the
	/// trailing capsule finds nothing within that distance. Knockback uses the knock-off speed
	/// instead of PushBackSpeed.
	/// </summary>
	public void PushBackFromLedge()
	{
		float deltaMotion = 0.0f;
		
		if (IsInKnockback)
		{
			deltaMotion = m_ledgeKnockOffSpeed * Time.deltaTime;
		}
		else
		{
			deltaMotion = PushBackSpeed * Time.deltaTime;
		}

		Vector3 rayOrigin = m_charCtrl.TrailingCapsuleRay.origin;
		if (!Physics.Raycast(rayOrigin, -transform.forward, deltaMotion, PhysicsUtils.IgnoreCharactersMask))
		{
			Vector3 motion = transform.position;
			motion -= transform.forward * deltaMotion;
			transform.position = motion;
			ClearVelocity();
		}
		
		CheckFloorOnLedgePushBack();
	}
	
	/// <summary>
	/// Only when the controller is bypassed or skips motion validation. It casts down twice last
	/// frame's vertical change and stops vertical trajectory on a hit. Example: a 0.05 drop casts
	/// 0.1, and no vertical change casts a length of 0.
	/// </summary>
	public void CheckFloorOnLedgePushBack()
	{
		if (m_charCtrl.Bypass || !m_charCtrl.DoMotionValidation)
		{
			float yDelta = Mathf.Abs(transform.position.y - m_prevPosition.y);
			if (m_charCtrl.CapsuleCast(Vector3.down, (yDelta * 2)))
			{
				TrajectoryVelocityY = 0.0f;
			}
		}
	}

	/// <summary>
	/// Parents to the ledge's configured object when one is set and it is not already the parent.
	/// </summary>
	public void CheckAutoParentToLedge()
	{
		if (ActiveLedgeTrigger != null && ActiveLedgeTrigger.m_parentToObject != null)
		{
			if (transform.parent != ActiveLedgeTrigger.m_parentToObject)
			{
				m_charCtrl.ParentToObject(ActiveLedgeTrigger.m_parentToObject);
			}
		}
	}
	
	public void CorrectLedgeDirectionMismatch()
	{
		// Because && binds first, this returns unless the character is dangling or hanging, and
		// also when there is no ledge.
		if (!IsDangling && !IsInLedgeHangState() || ActiveLedgeTrigger == null)
		{
			return;
		}
		
		if (ActiveLedgeTrigger.m_requiredDirection == GameDirection.LeftToRight && transform.forward.x < 0.0f || ActiveLedgeTrigger.m_requiredDirection == GameDirection.RightToLeft && transform.forward.x > 0.0f)
		{
			FlipFacingDirection();
			// After flipping, the stored direction is set to match the ledge's required direction.
			m_curDirection = ActiveLedgeTrigger.m_requiredDirection == GameDirection.LeftToRight ? CurrentDirection.DirForward : CurrentDirection.DirBackward;
		}
	}

	/// <summary>
	/// Example: hang y 10, window 1.5 and above-window 0.5 accept y between 8.5 and 10.5, or any y
	/// above 8.5 when ignoreTop is set. Smoothed x velocity must also not exceed
	/// m_maxBackwardLedgeLandSpeed against the facing.
	/// </summary>
	public virtual bool LedgeLandWindowOpen(bool ignoreTop)
	{
		if (ActiveLedgeTrigger == null || ActiveLedgeTrigger.m_hangPosition == null || ActiveLedgeTrigger.m_prohibitScramble || IsInSlideState() || IsLedgeLanding)
		{
			return false;
		}
		
		Vector3 smoothedVelocity = m_velocity.GetSmoothedVelocity();
		bool velocityInDirection = IsForwardDirection ? smoothedVelocity.x > -m_maxBackwardLedgeLandSpeed : smoothedVelocity.x < m_maxBackwardLedgeLandSpeed;
		
		return (ignoreTop || transform.position.y < ActiveLedgeTrigger.m_hangPosition.position.y + m_ledgeLandAboveWindowHeight)
			&& transform.position.y > ActiveLedgeTrigger.m_hangPosition.position.y - m_ledgeLandWindowHeight
			&& velocityInDirection;
	}
	
	/// <summary>
	/// Returns the zero vector for a null ledge. Otherwise it measures from the capsule centre or
	/// the pivot, depending on m_useCapsuleCenterForFacing.
	/// </summary>
	protected Vector3 GetLedgeHeading(LedgeTrigger theLedge)
	{
		if (theLedge == null)
		{
			return Vector3.zero;
		}
		
		return theLedge.m_hangPosition.position - (m_useCapsuleCenterForFacing ? CharacterCapsuleCenterPoint : transform.position);
	}

	/// <summary>
	/// While hanging, horizontal trajectory is zeroed unless lateral velocity points toward the
	/// ledge. A zero velocity also counts as not heading there.
	/// </summary>
	public void PreventAntiLedgeMotion()
	{
		if (ActiveLedgeTrigger != null && m_anim.GetBool(PARAM_HANG))
		{
			ResetDrift();
			Vector3 ledgeHeading = GetLedgeHeading(ActiveLedgeTrigger);
			bool headingToLedge = Vector3.Dot(ledgeHeading, m_velocity.GetSmoothedLateralVelocity()) > 0.0f;
			if (!headingToLedge)
			{
				TrajectoryVelocityX = 0.0f;
			}
		}
	}

	public void ProcessLedge(LedgeTrigger theLedge, bool forwardDir)
	{
		// Ledges are ignored on ropes and ladders. Swimming always takes the forward path.
		if (IsOnRope || IsOnLadder)
		{
			return;
		}
		
		if (forwardDir || IsSwimming)
		{
			ProcessLedgeForward(theLedge);
		}
		else
		{
			ProcessLedgeInverse(theLedge);
		}
	}
}
