/*
 * Animator states for humanoid rope traversal: a horizontal rope dismount and turn, and vertical
 * rope mount, mount from the top, climb, descend, swing, dismount and jump-off. Each state
 * overrides the HumanoidAnimState hooks. OnEnterTransition clears the request flags that led into
 * it and sets controller state, OnUpdate keeps the body on the rope while not blending, and
 * OnAnimationEventFired reacts to named animation events. Most of the shared state lives on
 * m_humanCtrl, above all HoldingRope. The mount's "HoldingRope" event sets it, the dismount and
 * jump-off events clear it, and it gates rope alignment in the update methods.
 */
using UnityEngine;

public class HumanoidHorizontalRopeDismountState : HumanoidAnimState
{
	public HumanoidHorizontalRopeDismountState(GameObject obj ) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Resets the release, dismount and reversal request flags as the dismount begins, so none
		// of them is still set once it plays.
		m_humanCtrl.SetAnimFlag("RopeRelease", false);
		m_humanCtrl.SetAnimFlag("RopeDismountHorizontal", false);
		m_humanCtrl.SetAnimFlag("RopeReversalAllowed", false);
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		if (!m_inTransition)
		{
			// Follows the mount target every non-blending frame, but aligns both hands to the rope
			// only until the "HoldingRope" event below clears HoldingRope.
			m_humanCtrl.MatchRopeMountTarget();
			
			if (m_humanCtrl.HoldingRope)
			{
				m_humanCtrl.AdjustToHorizontalDynamicRope(RopeHand.Both);
			}
		}
		
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		// Rope state is cleaned up only on exit, after the release has played out.
		m_humanCtrl.CleanUpRope(false);
	}
	
	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
			case "HoldingRope":
				// In a dismount this event marks the hands letting go, so OnUpdate stops aligning
				// the body to the rope from here on.
				m_humanCtrl.HoldingRope = false;
				break;
		}
	}
}

public class HumanoidHorizontalRopeTurnState : HumanoidAnimState
{
	public HumanoidHorizontalRopeTurnState(GameObject obj ) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_humanCtrl.SetAnimFlag("Turn", false);
		// The accumulated turn is reset on entry so that the Turn calls made each update start
		// counting from zero.
		m_humanCtrl.ResetCumulativeTurn();
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		if (!m_inTransition)
		{
			m_humanCtrl.AdjustToHorizontalDynamicRope(RopeHand.Both);
		}
		
		// Runs on every update, including during the blend, at full animation speed.
		m_humanCtrl.SetAnimSpeed(1.0f);
		m_humanCtrl.Turn(1.0f, false, false, false);
		
		return true;
	}
}

public class HumanoidVerticalRopeMountState : HumanoidAnimState
{
	public HumanoidVerticalRopeMountState( GameObject obj ) : base( obj )
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		// Ends any ladder state and clears mount, reversal and jump requests. It stops path
		// following, sets Bypass and bottom collision reporting on the character controller, and
		// marks the character as on the rope but not climbing.
		m_humanCtrl.CleanUpLadder(false);
		m_humanCtrl.SetAnimFlag("RopeMountVerticalUp", false);
		m_humanCtrl.SetAnimFlag("RopeMountVerticalDown", false);
		m_humanCtrl.SetAnimFlag("RopeReversalAllowed", false);
		m_humanCtrl.SetAnimFlag("Jump", false);
		m_humanCtrl.FollowPath(false);
		m_humanCtrl.CharController.Bypass = true;
		m_humanCtrl.CharController.ReportBottomCollision = true;
		m_humanCtrl.IsOnRope = true;
		m_humanCtrl.IsRopeClimbing = false;
		m_humanCtrl.ResetJumpApex();
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		
		m_humanCtrl.JiggleVerticalRope();
		// Jump is cleared again once fully entered, so a Jump flag raised during the blend is
		// dropped too.
		m_humanCtrl.SetAnimFlag("Jump", false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		if (!m_inTransition)
		{
			m_humanCtrl.MatchRopeMountTarget();
			
			if (m_humanCtrl.HoldingRope)
			{
				m_humanCtrl.AdjustToVerticalDynamicRope(false, false);
			}
		}
		
		return true;
	}
	
	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
			case "HoldingRope":
				// In the mount this event marks the grab: HoldingRope becomes true, which enables
				// rope alignment in OnUpdate, and a HangOnRope game event is raised.
				m_humanCtrl.HoldingRope = true;
				GameEventManager.Instance.FireEvent(GameEvent.HangOnRope, m_humanCtrl.gameObject, GameEventManager.DefaultGameEventArgs );
				break;
		}
	}
}

/// <summary>
/// Behaves as the vertical mount but flips the facing direction when it exits.
/// </summary>
public class HumanoidVerticalRopeMountTopState : HumanoidVerticalRopeMountState
{
	public HumanoidVerticalRopeMountTopState( GameObject obj ) : base( obj )
	{
	}
	
	public override void OnExit()
	{
		base.OnExit();
		m_humanCtrl.ToggleFacingDirection();
	}
}

public class HumanoidVerticalRopeClimbState : HumanoidAnimState
{
	public HumanoidVerticalRopeClimbState(GameObject obj ) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		m_humanCtrl.IsRopeClimbing = true;
		// Climbing uses the idle drag; the swing state switches to m_dragPerRopeSwing and restores
		// this value on exit.
		m_humanCtrl.SetRopeStiffness(m_humanCtrl.m_dragPerRopeIdle);
		
		if (!m_humanCtrl.AllowJumpMount)
		{
			m_humanCtrl.OnJumpMountedRope();
		}
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		// Alignment, swing pitch and jump-apex reset run every update, even during the blend.
		m_humanCtrl.AdjustToVerticalDynamicRope(false, m_humanCtrl.IsSwinging);
		m_humanCtrl.UpdateRopeSwingPitch();
		m_humanCtrl.ResetJumpApex();
		
		if (m_inTransition)
		{
			m_humanCtrl.SetAnimSpeed(1.0f);
		}
		else
		{
			bool canTraverse = m_humanCtrl.CanTraverseVerticalRope;
			
			// Input is checked in priority order: interact starts a spin when auto-dismount is
			// possible, then jump, then swinging once speed exceeds the threshold, then climbing
			// up for vertical input above 0.1. Otherwise the animation is paused or played
			// depending on downward input.
			if (!m_humanCtrl.IsRopeSpinning && m_humanCtrl.CanAutoDismountRope && m_humanCtrl.InputProxy.IsInteractRequested())
			{
				m_humanCtrl.StartRopeSpin();
			}
			else if( !m_humanCtrl.IsRopeSpinning && !m_humanCtrl.ProhibitRopeSpin && m_humanCtrl.CanJump() )
			{
				m_humanCtrl.SetAnimSpeed(1.0f);
				m_humanCtrl.SetAnimFlag("Jump", true);
			}
			else if (m_humanCtrl.AllowRopeSwinging && m_humanCtrl.CurrentAbsSpeed > m_humanCtrl.m_ropeSwingThreshold)
			{
				m_humanCtrl.SetAnimSpeed(1.0f);
				m_humanCtrl.SetAnimFlag("RopeSwing", true);
			}
			else if (canTraverse && !m_humanCtrl.IsRopeSpinning && m_humanCtrl.DesiredVertical > 0.1f)
			{
				if (!m_humanCtrl.ProhibitRopeDismountTop)
				{
					Vector3 pos = m_humanCtrl.transform.position;
					// Moves against RopeDownwardVector, i.e. up the rope. For example, a climb
					// speed of 2 and a deltaTime of 0.02 move the character 0.04 units upward.
					// With ProhibitRopeDismountTop the position stays put but the animation still
					// plays.
					pos -= m_humanCtrl.m_verticalRopeClimbSpeed * m_humanCtrl.RopeDownwardVector * Time.deltaTime;
					m_humanCtrl.transform.position = pos;
				}
				
				m_humanCtrl.ClearSwingCache();
				m_humanCtrl.SetAnimSpeed(1.0f);
			}
			else if (!m_humanCtrl.IsRopeSpinning && !m_humanCtrl.GetAnimFlag("Jump"))
			{
				// With vertical input of -0.5 and no auto-dismount the animation plays at speed 1.
				// With no input it is frozen at 0, holding the pose.
				bool canDescend = (m_humanCtrl.DesiredVertical < -0.1f) && !m_humanCtrl.CanAutoDismountRope;
				m_humanCtrl.SetAnimSpeed(canDescend ? 1.0f : 0.0f);
			}
		}
		
		return true;
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
			case "AddRopeForce":
				m_humanCtrl.JiggleVerticalRope();
				break;
		}
	}
}

public class HumanoidVerticalRopeDescendState : HumanoidAnimState
{
	public HumanoidVerticalRopeDescendState( GameObject obj ) : base( obj )
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		m_humanCtrl.IsRopeClimbing = false;
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		// Mirrors the climb state with the vertical directions swapped.
		m_humanCtrl.AdjustToVerticalDynamicRope(false, m_humanCtrl.IsSwinging);
		m_humanCtrl.UpdateRopeSwingPitch();
		m_humanCtrl.ResetJumpApex();
		
		if (m_inTransition)
		{
			m_humanCtrl.SetAnimSpeed(1.0f);
		}
		else
		{
			bool canTraverse = m_humanCtrl.CanTraverseVerticalRope;
			
		   	if (!m_humanCtrl.IsRopeSpinning && m_humanCtrl.CanAutoDismountRope && m_humanCtrl.InputProxy.IsInteractRequested())
			{
				m_humanCtrl.StartRopeSpin();
			}
			else if (!m_humanCtrl.IsRopeSpinning  && !m_humanCtrl.ProhibitRopeSpin && m_humanCtrl.CanJump())
			{
				m_humanCtrl.SetAnimSpeed(1.0f);
				m_humanCtrl.SetAnimFlag("Jump", true);
			}
			else if (m_humanCtrl.AllowRopeSwinging && m_humanCtrl.CurrentAbsSpeed > m_humanCtrl.m_ropeSwingThreshold)
			{
				m_humanCtrl.SetAnimSpeed(1.0f);
				m_humanCtrl.SetAnimFlag("RopeSwing", true);
			}
			else if (canTraverse && !m_humanCtrl.IsRopeSpinning && m_humanCtrl.DesiredVertical < -0.1f)
			{
				if (!m_humanCtrl.ProhibitRopeDismountBottom)
				{
					Vector3 pos = m_humanCtrl.transform.position;
					// Adds the downward vector, moving the character down the rope at
					// m_verticalRopeClimbSpeed per second unless ProhibitRopeDismountBottom is
					// set.
					pos += m_humanCtrl.m_verticalRopeClimbSpeed * m_humanCtrl.RopeDownwardVector * Time.deltaTime;
					m_humanCtrl.transform.position = pos;
				}
				
				m_humanCtrl.ClearSwingCache();
				m_humanCtrl.SetAnimSpeed(1.0f);
			}
			else if (!m_humanCtrl.IsRopeSpinning && !m_humanCtrl.GetAnimFlag("Jump"))
			{
				// Upward input above 0.1 with no auto-dismount plays the animation; anything else
				// freezes it.
				bool canClimb = (m_humanCtrl.DesiredVertical > 0.1f) && !m_humanCtrl.CanAutoDismountRope;
				m_humanCtrl.SetAnimSpeed(canClimb ? 1.0f : 0.0f);
			}
		}
		
		return true;
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
			case "AddRopeForce":
				m_humanCtrl.JiggleVerticalRope();
				break;
		}
	}
}

public class HumanoidVerticalRopeSwingState : HumanoidAnimState
{
	public HumanoidVerticalRopeSwingState(GameObject obj ) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		m_humanCtrl.SetRopeStiffness(m_humanCtrl.m_dragPerRopeSwing);
		
		// Resets swing restrictions and starts the no-leave timer, which CanLeaveSwinging consults
		// later. RopeSwing is kept set for the duration of the swing.
		m_humanCtrl.ResetSwingRestrictions();
		m_humanCtrl.StartSwingNoLeaveTimer();
		m_humanCtrl.SetAnimFlag("RopeSwing", true);
		
		if (!m_humanCtrl.AllowJumpMount)
		{
			m_humanCtrl.OnJumpMountedRope();
		}
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		
		// The swing animation starts paused; UpdateRopeSwingAnimation(true) sets its initial pose.
		m_humanCtrl.SetAnimSpeed(0.0f);
		m_humanCtrl.IsSwinging = true;
		m_humanCtrl.UpdateRopeSwingAnimation(true);
	}


	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		// Alignment is skipped once a jump-off has begun, so the rope no longer drags the body.
		if (!m_humanCtrl.InRopeJumpOff)
		{
			m_humanCtrl.AdjustToVerticalDynamicRope(false, true);
		}
		
		m_humanCtrl.ResetJumpApex();
		
		// Jump is honoured even during the blend; the swing animation is rewound before the Jump
		// flag is raised.
		if (!m_humanCtrl.IsRopeSpinning && m_humanCtrl.CanJump())
		{
			m_humanCtrl.SetAnimSpeed(1.0f);
			m_humanCtrl.RewindSwingAnimation();
			m_humanCtrl.SetAnimFlag("Jump", true);
		}
		else if (!m_inTransition)
		{
			if (m_humanCtrl.RopeSwingOccurred != null)
			{
				m_humanCtrl.RopeSwingOccurred(m_humanCtrl, new GameEventArgs());
			}
			
			m_humanCtrl.UpdateRopeSwingPitch();
			m_humanCtrl.UpdateRopeSwingAnimation(false);
			
			if (!m_humanCtrl.IsRopeSpinning && m_humanCtrl.CanAutoDismountRope && m_humanCtrl.InputProxy.IsInteractRequested())
			{
				m_humanCtrl.StartRopeSpin();
			}
			else if (m_humanCtrl.CanLeaveSwinging()
				&& Mathf.Abs(m_humanCtrl.GetAnimFloat("RopeSwingPitch")) < m_humanCtrl.m_ropeSwingPitchToClimb
				&& Mathf.Abs(m_humanCtrl.DesiredVertical) > 0.5f
				&& m_humanCtrl.CurrentAbsSpeed < m_humanCtrl.m_ropeSwingThreshold)
			{
				m_humanCtrl.SetAnimFlag("RopeSwing", false);
			}	
		}
		
		return true;
	}
	
	public override void OnFixedUpdate()
	{
		base.OnFixedUpdate();
		
		// The swing force is applied in the physics step, and only outside the blend and while not
		// spinning.
		if (!m_inTransition && !m_humanCtrl.IsRopeSpinning)
		{
			m_humanCtrl.SwingVerticalRope(false);
		}
	}
	
	public override void OnExit()
	{
		base.OnExit();
		
		// Swing progress is reset and the rope returns to idle drag.
		m_humanCtrl.ResetRopeSwingProgress();
		m_humanCtrl.SetRopeStiffness(m_humanCtrl.m_dragPerRopeIdle);
	}
}

public class HumanoidVerticalRopeDismountState : HumanoidAnimState
{
	public HumanoidVerticalRopeDismountState(GameObject obj ) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_humanCtrl.IsRopeClimbing = false;
		
		m_humanCtrl.SetAnimFlag("RopeRelease", false);
		m_humanCtrl.SetAnimFlag("RopeDismountVerticalUp", false);
		m_humanCtrl.SetAnimFlag("RopeDismountVerticalDown", false);
		m_humanCtrl.SetAnimFlag("RopeReversalAllowed", false);
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		
		m_humanCtrl.JiggleVerticalRope();
		// Fall detection is reset on entry so that the CheckForFalling call after release starts
		// fresh.
		m_humanCtrl.ResetFallDetection();
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		if (!m_inTransition)
		{
			m_humanCtrl.MatchRopeMountTarget();
			
			if (m_humanCtrl.HoldingRope)
			{
				m_humanCtrl.AdjustToVerticalDynamicRope(false, false);
			}
			else if (m_humanCtrl.ActiveRopeTrigger != null && m_humanCtrl.ActiveRopeTrigger.m_mountType == RopeMountType.Top)
			{
				m_humanCtrl.CheckForFalling();
			}
		}
		
		return true;
	}
	
	public override void OnExit()
	{
		base.OnExit();
		m_humanCtrl.CleanUpRope(false);
	}
	
	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
			case "AddRopeForce":
				m_humanCtrl.JiggleVerticalRope();
				break;
			case "HoldingRope":
				m_humanCtrl.HoldingRope = false;
				
				// For a top mount, Bypass is cleared on the character controller as soon as the
				// hands release.
				if (m_humanCtrl.ActiveRopeTrigger != null && m_humanCtrl.ActiveRopeTrigger.m_mountType == RopeMountType.Top)
				{
					m_humanCtrl.CharController.Bypass = false;
				}
				break;
		}
	}
}

public class HumanoidVerticalRopeJumpOffState : HumanoidAnimState
{
	public HumanoidVerticalRopeJumpOffState(GameObject obj ) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		m_humanCtrl.IsRopeClimbing = false;
		m_humanCtrl.IsJumping = true; 
		m_humanCtrl.InRopeJumpOff = true;
		m_humanCtrl.RootMotionEnabled = false;
		m_humanCtrl.SetAnimFlag("Jump", false);
		
		// Horizontal velocity is the boost factor signed by facing direction. Vertical velocity is
		// -Gravity.y times m_ropeJumpVerticalSpeed: gravity.y of -20 and a speed of 0.5 give 10
		// upward.
		m_humanCtrl.TrajectoryVelocityX = m_humanCtrl.m_ropeJumpBoostFactor * m_humanCtrl.GetDirectionSign();
		m_humanCtrl.InheritedJumpVelocity = m_humanCtrl.GetSwingVelocity();
		m_humanCtrl.TrajectoryVelocityY = -m_humanCtrl.CharController.Gravity.y * m_humanCtrl.m_ropeJumpVerticalSpeed;
		
		// The velocity captured here is replayed as motion each update while the hand is still on
		// the rope.
		m_humanCtrl.RopeSwingJumpHeading = m_humanCtrl.Velocity;
		m_humanCtrl.SetAnimSpeed(1.0f);
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		m_humanCtrl.ResetFallDetection();
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		if (m_humanCtrl.HoldingRope)
		{
			m_humanCtrl.UpdateRopeSwingPitch();
			m_humanCtrl.AddAccumulatedMotion(m_humanCtrl.RopeSwingJumpHeading * Time.deltaTime);
		}
		else if (!m_inTransition)
		{
			// After release, and outside the blend, the jump trajectory drives movement.
			m_humanCtrl.ManageTrajectory(true);
		}
		
		return true;
	}
	
	public override void OnExit()
	{
		base.OnExit();
		
		// Clearing InRopeJumpOff here lets swing alignment run again in later rope states.
		m_humanCtrl.InRopeJumpOff = false;
		m_humanCtrl.CleanUpRope(false);
	}
	
	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
			case "HoldingRope":
				// The release point: controller bypass and path following are restored and the
				// jump start position is recorded. The rope, swing and holding flags are cleared
				// before the trajectory is added, and listeners get a JumpOff traversal event.
				m_humanCtrl.CharController.Bypass = false;
				m_humanCtrl.FollowPath(true);
				
				m_humanCtrl.InitialJumpPosition = m_humanCtrl.transform.position;
				m_humanCtrl.AllowReaching = true;
				m_humanCtrl.IsJumping = true;
				m_humanCtrl.JumpedFromRope = true;
				m_humanCtrl.HoldingRope = false;
				m_humanCtrl.IsOnRope = false;
				m_humanCtrl.IsSwinging = false;
				
				m_humanCtrl.AddJumpTrajectory();
				
				if (m_humanCtrl.RopeEventHappened != null)
				{
					m_humanCtrl.RopeEventHappened(m_humanCtrl, new TraversalArgs(TraversalEventType.JumpOff, m_humanCtrl.RopeMountObject));
				}
				break;
		}
	}
}
