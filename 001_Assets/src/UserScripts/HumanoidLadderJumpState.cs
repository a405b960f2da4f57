/*
 * Jumps backward off a ladder. As the blend starts, it flags the jump and seeds a jump trajectory
 * from the current position. Once active, it drives that trajectory, which is flipped after the
 * mid-air turn. A pair of animation events starts and ends a visual turn; ending it restores
 * facing, reaching and jump mounting and lets go of any parent.
 */
using UnityEngine;

public class HumanoidLadderJumpState : HumanoidAnimState
{
	public HumanoidLadderJumpState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_humanCtrl.IsJumping = true;
		m_humanCtrl.JumpedFromLadder = true;
		m_humanCtrl.ReverseJumping = true;
		m_humanCtrl.AllowReaching = false;
		m_humanCtrl.DoLadderJumpTurn = false;
		m_humanCtrl.LadderJumpDirectionFlipped = false;
		Vector3 vel = m_humanCtrl.Velocity;
		// Horizontal speed is the full speed, signed by x velocity, plus maximum air control
		// pushed away from facing. For example, a velocity of (3,4,0) gives 5; facing +1 with air
		// control 2 gives 5 - 2 = 3.
		m_humanCtrl.TrajectoryVelocityX = vel.magnitude * Mathf.Sign(vel.x) + m_humanCtrl.MaxHorizontalAirControl * -m_humanCtrl.GetDirectionSign();
		// Vertical speed scales with gravity's strength. For example, a factor of 0.5 with gravity
		// y of -20 gives 10.
		m_humanCtrl.TrajectoryVelocityY = m_humanCtrl.m_ladderJumpVelocityY * -m_humanCtrl.CharController.Gravity.y;
		m_humanCtrl.InitialJumpPosition = m_humanCtrl.transform.position;
		m_humanCtrl.AddJumpTrajectory();
		m_humanCtrl.SetAnimFlag("Jump", false);
		// The turn flag is kept false during the blend and set to true on full entry.
		m_humanCtrl.TurnIsCurrentAnimationState = false;
		m_humanCtrl.ResetCumulativeTurn();
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_humanCtrl.IsOnLadder = false;
		m_humanCtrl.FollowPath(false);
		m_humanCtrl.CharController.Bypass = false;
		// Collision is restored on full entry, at the same point where the ladder is left.
		m_humanCtrl.AdjustCharacterCollider(false, true, true, true);
		m_humanCtrl.TurnIsCurrentAnimationState = true;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Force axis alignment if transition taking time to start
		if (!m_isActive)
		{
			m_humanCtrl.AdjustToLadderAxis();
			m_humanCtrl.DoTraversalHeadIK(m_humanCtrl.m_ladderLookBackAmount, true);
		}
		else
		{
			m_humanCtrl.ManageTrajectory(m_humanCtrl.LadderJumpDirectionFlipped);
			m_humanCtrl.DoTraversalHeadIK(m_humanCtrl.m_ladderLookBackAmount, false);
		}
		// The turn runs about the character's up axis, between the two turn events.
		if (m_humanCtrl.DoLadderJumpTurn)
		{
			m_humanCtrl.TurnAxis = m_animCtrl.transform.up;
			// Do a turn from the lock front purely for visual purposes (not required)
			m_humanCtrl.TurnAroundCapsuleCenter = false;
			m_humanCtrl.Turn(m_humanCtrl.m_ladderJumpTurnPct, true, false, false);
		}
		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_humanCtrl.FollowPath(true);
		m_humanCtrl.ReverseJumping = false;
		// Ladder state is torn down only when blending out, after path following has resumed.
		m_humanCtrl.CleanUpLadder(false);
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
		case "EventLadderJumpTurn":
			// Simplify by toggling between begin/end
			m_humanCtrl.DoLadderJumpTurn = !m_humanCtrl.DoLadderJumpTurn;
			if (!m_humanCtrl.DoLadderJumpTurn)
			{
				// At the turn's end, facing is flipped, and the flipped flag tells
				// ManageTrajectory in OnUpdate to follow the new direction.
				m_humanCtrl.ToggleFacingDirection();
				m_humanCtrl.LadderJumpDirectionFlipped = true;
				m_humanCtrl.AllowReaching = true;
				m_humanCtrl.AllowJumpMount = true;
				m_humanCtrl.OnAutoUnparent(null);
			}
			break;
		}
	}
}
