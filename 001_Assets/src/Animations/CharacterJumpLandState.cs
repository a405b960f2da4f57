using UnityEngine;

/// <summary>
/// Landing state. It clears jump state, fires the Land event, and can chain straight into a queued
/// jump, a ledge brink, a fall or a hunker.
/// </summary>
public class CharacterJumpLandState : CharacterAnimState
{
	public CharacterJumpLandState(GameObject obj) : base(obj)
	{

	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_animCtrl.IsLanding = true;
		m_animCtrl.LedgePushBack = false;
		m_animCtrl.FallWasFromPushBack = false;

		// Read before EndJumping so the pre-landing value is what the queued-jump check below
		// sees.
		bool wasSlideJumped = m_animCtrl.SlideJumped;

		m_animCtrl.EndJumping();
		m_animCtrl.SetAnimFlag("Jump", false);
		m_animCtrl.SetAnimFlag("Drop", false);
		m_animCtrl.SetAnimFlag("Land", false);
		m_animCtrl.SetAnimFlag("Reach", false);
		m_animCtrl.SetAnimFloat("HangApproach", 0.0f);

		m_animCtrl.SlipperyMotionType = SlipperyDriftType.Landing;
		m_animCtrl.SpeedAtLanding = m_animCtrl.LateralSpeed;
		m_animCtrl.OverrideSpeed = -1f;

		m_animCtrl.SetGroundCheckDistance(true);
		m_animCtrl.CleanupLedge();

        GameEventManager.Instance.FireEvent(GameEvent.Land, m_animCtrl.gameObject,
			new JumpLandArgs(m_animCtrl.CharController.GroundedObject, JumpLandEventType.Normal));

		// If we're supposed to jump again, then go into the jump from here
		if(m_animCtrl.QueuedJump)
		{
			m_animCtrl.SetAnimFlag("Jump", true);

			// This is some logic to preserve SlideJumping from LandToJumpState
			m_animCtrl.SlideJumped = (wasSlideJumped && (m_animCtrl.ActiveSlideTrigger != null));
			m_animCtrl.JumpedWhileLanding = true;
		}
		// Always cleared, whether or not the queued jump was used.
		m_animCtrl.QueuedJump = false;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_animCtrl.AllowReaching = false;
        m_animCtrl.PreviousLedgeDrop = null;

		// Below 0.1 root motion is left as is. The clamp stops speed pointing against facing, e.g.
		// facing forward with -0.5 becomes 0.
		if (m_animCtrl.CurrentAbsSpeed >= 0.1f)
		{
			m_animCtrl.RootMotionEnabled = true;
			m_animCtrl.CurrentSpeed = m_animCtrl.IsForwardDirection ?
				Mathf.Max(0,m_animCtrl.CurrentSpeed) : Mathf.Min(m_animCtrl.CurrentSpeed, 0f);
		}
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		m_animCtrl.CheckForCliffsDuringLand();
        m_animCtrl.CurrentWeight = m_animCtrl.GetAnimFloat("EffectiveWeight");

        if (m_animCtrl.CanJump())
		{
			// here we need to flag our land to jump intent	
			if(!m_animCtrl.GetAnimFlag("Jump"))
			{
				// Done only on the first frame the jump is requested, so holding it does not keep
				// moving InitialJumpPosition.
				m_animCtrl.InitialJumpPosition = m_animCtrl.transform.position;
				// This we need so the jump to remains a landing-jump and doesn't miss the 
				// required places
				m_animCtrl.JumpedWhileLanding = true;
				// if we're sliding and we jump, we need the jump to blend
				m_animCtrl.SlideJumped = (m_animCtrl.ActiveSlideTrigger != null);
			}
			m_animCtrl.SetAnimFlag("Jump", true);
		}
		// this is a transition ledge brink cause the land doesn't have one
		else if(!m_inTransition 
				&& m_animCtrl.CurrentStateElapsedPct < m_animCtrl.m_landToBrinkLandThresh 
				&& m_animCtrl.ShouldSwitchToLedgeBrinkLand())
		{
			// High fall speed can slip us through the LedgeBrink motion
			// So we disable Y velocity here
			m_animCtrl.CharController.DesiredVerticalVelocity = 0f;
			m_animCtrl.SetAnimFlag("LedgeBrink", true);
		}
		else if (m_animCtrl.CheckForFalling())
		{
            // Only a fall with the capsule centre off the ground can turn into a ledge land or
            // brink. Any other fall ends up returning false.
            if(m_animCtrl.CharController.CenterUngrounded)
            {
                bool landToLedgeLand = m_animCtrl.ShouldLedgeLandFromLand();
                bool landToLedgeBrink = m_animCtrl.ShouldLedgeBrinkFromLand();

                // Only want these conditions to toggle the falling switch
                // For straight up running off, we need the normal jump and fall blend
                if (landToLedgeLand || landToLedgeBrink)
                {
                    m_animCtrl.QueuedJump = false;
                    m_animCtrl.SetAnimFlag("Drop", false);

                    if (landToLedgeLand)
                    {
                        m_animCtrl.SetLedgeLand(m_animCtrl.ActiveLedgeTrigger);
                    } 
					else if (landToLedgeBrink)
                    {
                        m_animCtrl.SetAnimFlag("LedgeBrink", true);
                    }

                    return true;
                }
            }
            else
            {
                m_animCtrl.SetAnimFlag("Drop", false);
            }

			return false;
		}
		else if (!m_inTransition
			&& m_animCtrl.m_canHunkerDown 
			&& !m_animCtrl.ProhibitHunkerDown 
			&& m_animCtrl.InputProxy.IsSpecialRequested())
		{
			m_animCtrl.SetAnimFlag("Hunker", true);
		}
		else if (!m_inTransition && !m_animCtrl.GetAnimFlag("Sliding"))
		{
			m_animCtrl.CheckForTurn(true);
		}

		// 0.1 acts as a dead zone, so tiny stick input does not trigger wall stop checks.
		bool forwardMovement = m_animCtrl.IsForwardDirection && m_animCtrl.DesiredSpeed > 0.1f;
		bool backMovement = !m_animCtrl.IsForwardDirection && m_animCtrl.DesiredSpeed < -0.1f;
		if(!m_inTransition && forwardMovement || backMovement)
		{
			if (m_animCtrl.CheckForWallStop(1f))
			{
				m_animCtrl.SetWallStop(true);
			}
		}
        return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_animCtrl.OverrideSpeed = -1f;
		m_animCtrl.ResetJumpApex();
		m_animCtrl.ResetInitialJumpPosition();
	}

	public override void OnExit()
	{
		base.OnExit();
		m_animCtrl.IsLanding = false;
		m_animCtrl.SetAnimFlag("Land", false);
		m_animCtrl.SetAnimFlag("LedgeLand", false);
		m_animCtrl.CharController.CheckSliding = true;

		// Wall stop is released only when no wall is still ahead.
		if (!m_animCtrl.CheckForWallStop(1f))
		{
			m_animCtrl.SetWallStop(false);
		}

		m_animCtrl.SpeedAtLanding = -1f;
		m_animCtrl.SetGroundCheckDistance(false);

		// Leaving into a jump keeps root motion as the jump set it.
		if(!m_animCtrl.JumpedWhileLanding)
		{
			m_animCtrl.RootMotionEnabled = true;
		}
	}
}
