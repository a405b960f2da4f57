/*
 * Dangling from a ledge. Entry sets IsDangling, clears WallScramble and swaps the scramble timer
 * for the dangle timer. OnExit undoes these and clears Jump and ProhibitLedgeWallJump. Each update
 * either starts a jump away from the ledge or, while active, checks the maximum dangle, and then
 * returns the base result.
 */
using UnityEngine;


public class FoxLedgeDangleState : CharacterLedgeDangleState
{
	protected FoxAnimController m_foxCtrl;

	public FoxLedgeDangleState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_foxCtrl.SetAnimFlag("IsDangling", true);
		m_foxCtrl.SetAnimFlag("WallScramble", false);

		m_foxCtrl.StopScrambleTimer();
		m_foxCtrl.StartDangleTimer();
	}

	public override void OnEnter()
	{
		base.OnEnter();

		m_foxCtrl.AdjustCharacterCollider(true, true, true, true);
	}

	public override bool OnUpdate()
	{
		// Input counts as forward intention when it passes 0.5 against the facing flag:
		// DesiredSpeed 0.8 with IsForwardDirection false, or -0.8 with it true, gives true, while
		// 0.3 gives false.
		bool forwardIntention =
			(m_foxCtrl.DesiredSpeed > 0.5f && m_foxCtrl.IsForwardDirection == false ) ||
			(m_foxCtrl.DesiredSpeed < -0.5f && m_foxCtrl.IsForwardDirection == true );

		if (forwardIntention && m_foxCtrl.CanJump())
		{
			// The ledge is made unhangable before the jump; m_animCtrl and m_foxCtrl refer to the
			// same object.
			if (m_foxCtrl.ActiveLedgeTrigger)
			{
				m_foxCtrl.SetHangable(m_animCtrl.ActiveLedgeTrigger, false, false, true);
			}

			// Only the first frame of a jump request records the start position.
			if (m_foxCtrl.GetAnimFlag("Jump") == false)
			{
				m_foxCtrl.InitialJumpPosition = m_target.transform.position;
			}

			// ProhibitLedgeWallJump blocks only the Jump flag; the steps above still run.
			if (m_foxCtrl.ProhibitLedgeWallJump == false)
			{
				m_foxCtrl.SetAnimFlag("Jump",  true);
			}
		}
		else if (m_isActive)
		{
			m_foxCtrl.CheckForMaxDangle();
		}

		return base.OnUpdate();
	}

	public override void OnExit()
	{
		base.OnExit();

		m_foxCtrl.SetAnimFlag("Jump", false);
		m_foxCtrl.SetAnimFlag("IsDangling", false);

		m_foxCtrl.StopDangleTimer();
		m_foxCtrl.ProhibitLedgeWallJump = false;
	}


}
