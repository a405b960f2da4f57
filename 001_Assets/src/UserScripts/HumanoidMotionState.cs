/*
 * Locomotion state for humanoids, mirroring idle. While entered, it is valid for bola use and
 * clears aim mode. It clears ladder and rope state as the blend begins, and opens mounting only
 * once settled.
 */
using UnityEngine;

public class HumanoidMotionState : CharacterMotionState
{
	protected HumanoidAnimController m_humanCtrl;

	public HumanoidMotionState(GameObject obj) : base(obj)
	{
		m_humanCtrl = m_animCtrl as HumanoidAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_humanCtrl.ValidBolaAnimState = true;
		m_humanCtrl.BolaAimMode = false; // assure we're not stuck in aim mode
		// Here the cleanup runs at the start of the blend, whereas idle runs it on full entry.
		if (m_humanCtrl.m_canUseLadders)
		{
			m_humanCtrl.CleanUpLadder(false);
			m_humanCtrl.SetAnimFlag("LadderJumpMount", false);
		}
		if (m_humanCtrl.m_canUseRopes)
		{
			m_humanCtrl.CleanUpRope(false);
			m_humanCtrl.SetAnimFlag("RopeJumpMount", false);
		}
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_humanCtrl.ValidBolaAnimState = false;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Ladders
		if (m_humanCtrl.m_canUseLadders)
		{
			// Mounting stays closed while blending in. Once settled, it is reopened on every
			// update.
			m_humanCtrl.CanMountLadder = !m_inTransition;
		}
		// Ropes
		if (m_humanCtrl.m_canUseRopes)
		{
			m_humanCtrl.CanMountRope = !m_inTransition;
		}
		return true;
	}
}
