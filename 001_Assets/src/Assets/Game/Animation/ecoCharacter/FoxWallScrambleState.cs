/*
 * Climbing a wall. The entry transition turns off gravity, ground snapping and the backup check,
 * starts the scramble timer and clears the pushback flags. The exit transition restores gravity
 * and animation speed and may start a ledge reach, and OnExit clears the remaining flags and
 * resets the last valid position. Each update moves the scramble, handles pushback or hang
 * matching, and turns input into a jump off the wall, a scramble move or a drop, then checks the
 * scramble limit.
 */
using UnityEngine;

public class FoxWallScrambleState : FoxAnimState
{

	public FoxWallScrambleState(GameObject obj)
		: base(obj)
	{

	}
	

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_foxCtrl.SetAnimFlag("WallScramble", false);
		m_foxCtrl.SetAnimFlag("Stance", false);
		
		m_foxCtrl.CharController.UseGravity = false;	
		
		m_foxCtrl.CharController.IgnoreBackupCheck = true;
		m_foxCtrl.CharController.OverrideGravity = -1f;
		m_foxCtrl.CharController.SnapToGround = false;

		m_foxCtrl.SetWallStop(false);

		m_foxCtrl.StartScrambleTimer();

		m_foxCtrl.LedgePushBack = false;
		m_foxCtrl.FallWasFromPushBack = false;
		m_foxCtrl.DoWallScrambleMove = false;

		m_foxCtrl.IsWallScrambling = true;
		m_foxCtrl.ResetJumpApex();
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// An abort queued before full entry is handled here and cleared, so it fires only once.
		if (m_foxCtrl.QueueWallScrambleAbort == true)
		{
			m_foxCtrl.QueueWallScrambleAbort = false;

			m_foxCtrl.StopWallScrambling();
		}
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		// Scramble movement runs unless the state is both active and in transition.
		if (!m_isActive || !m_inTransition)
		{
			m_foxCtrl.MatchWallScramble();
			m_foxCtrl.UpdateWallScramble();	
			m_foxCtrl.SetScrambleAnimSpeed();
		}

		if (!m_isActive)
		{
			m_foxCtrl.CheckForWallScrambleCeilings();
		}

		if (m_foxCtrl.LedgePushBack)
		{
			m_foxCtrl.PushBackFromLedge();
		}
		else if (m_inTransition && 
			m_isActive && 
			m_foxCtrl.IsJumping == false &&
			m_foxCtrl.ActiveLedgeTrigger != null) 
		{
			m_foxCtrl.MatchHangReachTarget();
		}

		bool canJump = m_foxCtrl.CanJump();
		
		bool forwardIntention =
			(m_foxCtrl.DesiredSpeed > 0.5f && m_foxCtrl.IsForwardDirection == false ) ||
			(m_foxCtrl.DesiredSpeed < -0.5f && m_foxCtrl.IsForwardDirection == true );

		// A held jump counts only with forward intention; without that, only a fresh CanJump sets
		// DoWallScrambleMove.
		if (canJump || m_foxCtrl.InputProxy.IsJumpHeld())
		{
			if (m_isActive && forwardIntention)
			{
				if (m_foxCtrl.ActiveLedgeTrigger)
				{
					m_foxCtrl.SetHangable(m_animCtrl.ActiveLedgeTrigger, false, false, true);
				}

				// The jump setup, including the speed copy and controller bypass, runs once per
				// request, while the timer stops on every such frame.
				if (m_foxCtrl.GetAnimFlag("Jump") == false)
				{
					m_foxCtrl.InitialJumpPosition = m_target.transform.position;

					m_foxCtrl.SetAnimFlag("Jump",  true);
					m_foxCtrl.CurrentSpeed = m_foxCtrl.DesiredSpeed;
					m_foxCtrl.CharController.Bypass = true;
				}

				m_foxCtrl.StopScrambleTimer();
			}
			else if (canJump)
			{
				m_foxCtrl.DoWallScrambleMove = true;
			}
		}
		else if (!m_inTransition && 
			m_foxCtrl.DesiredVertical < m_foxCtrl.m_scrambleDropValue)
		{
			// Pulling down below m_scrambleDropValue drops off the wall: with -0.5, a vertical of
			// -0.8 stops scrambling.
			m_foxCtrl.StopWallScrambling();
		}

		m_foxCtrl.CheckForMaxScramble();

		m_foxCtrl.AdjustCharacterCollider(true, true, true, true);

		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();

		if (m_foxCtrl.ActiveLedgeTrigger != null && m_foxCtrl.GetAnimFlag("Hang"))
		{
			m_foxCtrl.StartLedgeReach();
		}
		
		// Undoes the speed that SetScrambleAnimSpeed changed during updates.
		m_foxCtrl.SetAnimSpeed(1f);
		
		m_foxCtrl.CharController.UseGravity = true;
	}
	
	public override void OnExit()
	{
		base.OnExit();

		m_foxCtrl.QueueWallScrambleAbort = false;
		m_foxCtrl.LedgePushBack = false;
		
		m_foxCtrl.CharController.IgnoreBackupCheck = false;
		m_foxCtrl.CharController.ResetLastValidPosition();

		m_foxCtrl.IsWallScrambling = false;
		
		m_foxCtrl.SetAnimFlag("Jump", false);
	}

	public override void OnCapsuleHit(ActorControllerHit hit)
	{
		base.OnCapsuleHit(hit);

		// A ceiling hit outside transitions ends the scramble.
		if (hit.side == ActorControllerHitSide.Top && !m_inTransition)
		{
			m_foxCtrl.StopWallScrambling();
		}
	}
}
