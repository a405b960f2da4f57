/*
 * Drives the airborne jump/fall state. On entry it clears leftover drop and ledge flags. When the
 * fall did not start from a jump and no ledge pushback is running, it also builds a jump
 * trajectory from the current position and speed. Each update checks for a ledge land or ledge
 * brink catch, steers the trajectory, and sets Land once the character has been grounded long
 * enough or has been stuck still past the fall time limit. Bottom capsule hits either land the
 * character or switch to SlideLand on a slide trigger, and capsule intersections remove upward
 * velocity and may grab a ledge.
 */
using UnityEngine;

public class CharacterJumpFallState : CharacterAnimState
{
    public CharacterJumpFallState(GameObject obj) : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        m_animCtrl.SetAnimFlag("Drop", false); // for truck cab auto-falls
        m_animCtrl.SetAnimFlag("LedgeLand", false); // could still be there from ledge drop
        // The LedgeBrink flag is only cleared for characters that can ledge-brink land at all.
        if (m_animCtrl.m_canLedgeBrinkLand)
          m_animCtrl.SetAnimFlag("LedgeBrink", false); // could still be there from ledge drop

        // A real jump already set up its trajectory, so only sliding checks are turned back on;
        // running off an edge has no trajectory yet and gets one below.
        if (m_animCtrl.IsJumping)
        {
            m_animCtrl.CharController.CheckSliding = true;
        }
        else
        {
            // Should reset the movement here due to ledge pushback cases
            if (!m_animCtrl.LedgePushBack && !m_animCtrl.InLedgePushbackAnimation)
            {
                m_animCtrl.InitialJumpPosition = m_animCtrl.transform.position;
                // The sign comes from the current horizontal velocity: LateralSpeed 3 while
                // Velocity.x is -2 gives -3. Mathf.Sign returns 1 for zero, so a standstill yields
                // +3.
                m_animCtrl.TrajectoryVelocityX = m_animCtrl.LateralSpeed * Mathf.Sign(m_animCtrl.Velocity.x);
                m_animCtrl.TrajectoryVelocityY = m_animCtrl.VerticalSpeed;
                // Gravity.y is negated so the start pitch velocity uses gravity's magnitude as a
                // positive factor.
                m_animCtrl.StartPitchVelocityY = m_animCtrl.m_defaultJumpVelocity * -m_animCtrl.CharController.Gravity.y;
                m_animCtrl.AddJumpTrajectory();
            }
            m_animCtrl.CleanupLedge();
        }

        // Path following is restored and ground snapping turned off so the capsule can leave the
        // ground freely while airborne.
        m_animCtrl.FollowPath(true);
        m_animCtrl.CharController.Bypass = false;
        m_animCtrl.CharController.SnapToGround = false;

        // Override the quadruped rotation conditions
        m_animCtrl.ShouldAdjustQuadrupedRotation = false;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        m_animCtrl.SetAnimFlag("Drop", false); // for pressing B during a jump-off-truck-cab
        m_animCtrl.AllowReaching = true;
    }

    public override bool OnUpdate()
    {
        m_animCtrl.ResetQuadrupedRotation(false);
        m_animCtrl.PreventAntiLedgeMotion();

        // Ledge land wins over ledge brink, and at most one of them is started per frame.
        if(m_animCtrl.ShouldLedgeLand())
        {
            // High fall speed can slip us through the LedgeLand motion
            // So we disable Y velocity here
            m_animCtrl.CharController.DesiredVerticalVelocity = 0;
            // Clearing the queued jump stops JumpLandState's entry from chaining this catch into a
            // fresh jump.
            m_animCtrl.QueuedJump = false;
			m_animCtrl.SetLedgeLand(m_animCtrl.ActiveLedgeTrigger);
		}
        else if (m_animCtrl.ShouldLedgeBrinkLand())
        {   
            // High fall speed can slip us through the LedgeBrink motion
            // So we disable Y velocity here
            m_animCtrl.CharController.DesiredVerticalVelocity = 0;
            m_animCtrl.SetAnimFlag("LedgeBrink", true);
        }

        // The corner slide-jump check is skipped only while this state is active and still
        // blending in; it also runs while this is the incoming next state.
        if (!m_isActive || !m_inTransition)
        {
            m_animCtrl.CheckForCornerSlideJump();
        }

        // Trajectory steering is skipped only during a transition into a jump.
        if (!m_inTransition || !m_animCtrl.IsJumping)
        {
            m_animCtrl.ManageTrajectory(true);
            m_animCtrl.CheckForPlummet();
            m_animCtrl.CheckForUpcomingLedges();
            m_animCtrl.CheckForPreLandJumps();

            // Force a land if we are slipping off some odd bit of geometry?
            float elapsed = m_isActive ? m_animCtrl.CurrentStateTotalElapsed : m_animCtrl.NextStateTotalElapsed;

			// The timer reads the current state's time when this state is active and the next
			// state's time otherwise. A forced land also needs speed under 0.01, since 0.01
			// squared is 0.0001 on sqrMagnitude.
			if (elapsed > m_animCtrl.m_maxFallDuration)
			{
				if (m_animCtrl.Velocity.sqrMagnitude < MathUtils.Square(0.01f))
				{
					m_animCtrl.SetAnimFlag("Land", true);
					m_animCtrl.CharController.GetUnstuckFromCollision();
				}
			}
        }

        // With m_fullyGroundedFallFrames at 3, Land is set once the grounded frame count reaches
        // 4.
        if (!m_inTransition && m_animCtrl.CharController.TotalGroundedFrameCount > m_animCtrl.m_fullyGroundedFallFrames)
        {
            m_animCtrl.SetAnimFlag("Land", true);
        }
        return true;
    }

    public override void OnExitTransition()
    {
        base.OnExitTransition();
        m_animCtrl.CompleteJumpTrajectory();
    }

    public override void OnExit()
    {
        base.OnExit();
        m_animCtrl.SetAnimFlag("Drop", false);
        m_animCtrl.IsFalling = false;
        m_animCtrl.IsJumping = false;
    }

    public override void OnCapsuleHit(ActorControllerHit hit)
    {
        base.OnCapsuleHit(hit);

        // A bottom hit lands only once: it is ignored during transitions or when Land is already
        // set.
        if (hit.side == ActorControllerHitSide.Bottom
            && !m_inTransition
            && !m_animCtrl.GetAnimFlag("Land"))
        {
            m_animCtrl.CharController.SnapToGround = true;

            // The slide-trigger path does the same reset as JumpLandState's entry, but it ends in
            // SlideLand instead of a normal landing.
            bool offSlideTrigger = (m_animCtrl.ActiveSlideTrigger != null);
            if(offSlideTrigger)
            {
                // Force a land due to a slide trigger
                m_animCtrl.EndJumping();
                m_animCtrl.RootMotionEnabled = true;

                m_animCtrl.LedgePushBack = false;
                m_animCtrl.FallWasFromPushBack = false;
                m_animCtrl.OverrideSpeed = -1f;

                m_animCtrl.SetAnimFlag("Jump", false);
                m_animCtrl.SetAnimFlag("Drop", false);
                m_animCtrl.SetAnimFlag("Land", false);
                m_animCtrl.SetAnimFlag("Reach", false);
                m_animCtrl.SetAnimFloat("HangApproach", 0.0f);
                m_animCtrl.SetGroundCheckDistance(true);
                m_animCtrl.CleanupLedge();

                m_animCtrl.SetAnimFlag("SlideLand", true);
            }
            else
            {
                m_animCtrl.Land();
            }
        }
        else if(hit.side == ActorControllerHitSide.BackSide)
        {
            Logging.Log("Smack in the back", false);
        }
    }

    public override void OnCapsuleIntersection()
    {
        base.OnCapsuleIntersection();

        // Eat all the upward velocity to avoid hanging bumps on the left side of "T" shaped
        // free-hang ledges
        if(m_animCtrl.Velocity.y > 0)
        {
            m_animCtrl.CharController.DesiredVerticalVelocity = 0f;
        }

        // A ledge is used only when it exists, is not scramble-only, and passes its direction
        // check against this character.
        if (m_animCtrl.ActiveLedgeTrigger != null && !m_animCtrl.ActiveLedgeTrigger.m_scrambleOnly && m_animCtrl.ActiveLedgeTrigger.CheckDirection(m_animCtrl))
        {
			if (m_animCtrl.LedgeLandWindowOpen(true))
			{
				m_animCtrl.QueuedJump = false;
				m_animCtrl.SetLedgeLand(m_animCtrl.ActiveLedgeTrigger);
			}
			else if (!m_animCtrl.IsLedgeRegrabBanned())
			{
                var handPos = m_animCtrl.GetLedgeHandsPosition();
                // Only the vertical gap counts: a hang point at y 5.0 and hands at y 4.7 give 0.3,
                // which is within reach if m_hangMaxDistance is 0.5.
                var dist = Mathf.Abs(m_animCtrl.ActiveLedgeTrigger.m_hangPosition.position.y - handPos.y);
                if (dist < m_animCtrl.m_hangMaxDistance)
                {
                    m_animCtrl.SetHangable(m_animCtrl.ActiveLedgeTrigger, true, false, true);
                }
            }
		}
    }
}
