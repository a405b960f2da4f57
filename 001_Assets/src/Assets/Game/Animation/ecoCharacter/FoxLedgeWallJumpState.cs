/*
 * Jumps off a ledge or wall away from the facing direction, then turns in mid-air. The entry
 * transition sets the jump flags, computes the launch velocity and adds a trajectory, and OnEnter
 * stops path following and disables motion validation. Animation events drive the rest:
 * EventWallJumpTurn toggles the turn and its second firing flips facing, while EventWallJumpClear
 * restores validation. Capsule hits check for a wall scramble only after the flip.
 */
using UnityEngine;


public class FoxLedgeWallJumpState : FoxAnimState
{
	public FoxLedgeWallJumpState(GameObject obj)
		: base(obj)
	{
		
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_foxCtrl.IsJumping = true;
		m_foxCtrl.ReverseJumping = true;
		m_foxCtrl.AllowReaching = false;
		m_foxCtrl.DoWallJumpTurn = false;
		m_foxCtrl.WallJumpDirectionFlipped = false;

		// The horizontal launch opposes the facing sign: air control 4 with sign 1 gives -4.
		float xVelocity = m_foxCtrl.MaxHorizontalAirControl * -m_foxCtrl.GetDirectionSign();
		
		if (m_foxCtrl.ActiveParentingTrigger == null)
		{
			m_foxCtrl.TrajectoryVelocityX = xVelocity;
		}
		else
		{
			Vector3 platformVel = m_foxCtrl.ActiveParentingTrigger.LateralVelocity;
			// On a moving platform, the platform's lateral speed with the sign of its x is added:
			// velocity (2, 0, 1) gives about 2.24 + -4 = -1.76. Mathf.Sign gives 1 when x is zero.
			float polarity = Mathf.Sign(platformVel.x);
			
			m_foxCtrl.TrajectoryVelocityX = platformVel.magnitude * polarity + xVelocity;
		}
		
		// Vertical speed scales m_wallJumpVelocityY by the size of gravity: 0.5 with a gravity y
		// of -9.81 gives 4.905.
		m_foxCtrl.TrajectoryVelocityY = m_foxCtrl.m_wallJumpVelocityY * -m_foxCtrl.CharController.Gravity.y;
		m_foxCtrl.InitialJumpPosition = m_foxCtrl.transform.position;

		m_foxCtrl.AddJumpTrajectory();
		m_foxCtrl.SetAnimFlag("Jump", false);
		m_foxCtrl.SetAnimFlag("PullUp", false);

		m_foxCtrl.TurnIsCurrentAnimationState = false;
		m_foxCtrl.ResetCumulativeTurn();
	}

	public override void OnEnter()
	{
		base.OnEnter();

		m_foxCtrl.FollowPath(false);

		m_foxCtrl.CharController.Bypass = false;
		m_foxCtrl.CharController.DoMotionValidation = false;

		m_foxCtrl.AdjustCharacterCollider(true, true, true, true);
		m_foxCtrl.TurnIsCurrentAnimationState = true;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if (!m_isActive)
		{
			m_foxCtrl.MatchHangReachTarget();
		}
		else
		{
			m_foxCtrl.ManageTrajectory(m_foxCtrl.WallJumpDirectionFlipped);

			m_foxCtrl.CheckForWallJumpCeilings();
		}

		if (m_foxCtrl.DoWallJumpTurn)
		{
			m_foxCtrl.TurnAxis = m_animCtrl.transform.up;
			m_foxCtrl.TurnAroundCapsuleCenter = false;

			int turnDir = m_foxCtrl.Turn(m_foxCtrl.m_wallJumpTurnPct, true, false, m_foxCtrl.CharController.DoMotionValidation);
			
			if (turnDir < 0)
			{
				// When Turn returns a negative value, the fox keeps drifting along x: sign 1, not
				// flipped, Velocity.x -3 and a 0.02 s frame add 0.06 to the right.
				float motionDir = m_foxCtrl.GetDirectionSign();

				if (m_foxCtrl.WallJumpDirectionFlipped)
				{
					motionDir = -motionDir;
				}

				float travelPct = Mathf.Abs(m_foxCtrl.Velocity.x);

				m_foxCtrl.AddAccumulatedMotion(Vector3.right * motionDir * travelPct * Time.deltaTime);
			}
		}

		return true;
	}

	public override void OnExit()
	{
		base.OnExit();

		m_foxCtrl.InterruptDrownDeath();

		m_foxCtrl.SetAnimFlag("Jump", false);
	}


	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
			case "EventWallJumpTurn":
				// The entry transition sets DoWallJumpTurn to false, so the first event turns it
				// on and the second turns it off and completes the flip.
				m_foxCtrl.DoWallJumpTurn = !m_foxCtrl.DoWallJumpTurn;

				if (!m_foxCtrl.DoWallJumpTurn)
				{
					m_foxCtrl.ToggleFacingDirection();
					m_foxCtrl.WallJumpDirectionFlipped = true;
					m_foxCtrl.AllowReaching = true;
					m_foxCtrl.FollowPath(true);
					m_foxCtrl.ReverseJumping = false;
				}
				break;
			case "EventWallJumpClear":
				m_foxCtrl.CharController.DoMotionValidation = true;
				break;
			default:
				break;
		}
	}


	public override void OnCapsuleHit(ActorControllerHit hit)
	{
		base.OnCapsuleHit(hit);

		if (m_foxCtrl.WallJumpDirectionFlipped)
		{
			m_foxCtrl.CheckForWallScramble(hit);
		}
	}

}
