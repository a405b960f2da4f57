/*
 * Pulling up onto a ledge. Each update adjusts the collider while active and pushes back from the
 * ledge during a knockback. The exit transition blocks turning for a while and clears
 * WallScramble, and OnExit restores quadruped rotation adjustment.
 */
using UnityEngine;

public class FoxLedgePullUpState : CharacterLedgePullUpState
{
	
	protected FoxAnimController m_foxCtrl;
	
	public FoxLedgePullUpState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();

		m_foxCtrl.ProhibitTurnForDuration();
		m_foxCtrl.SetAnimFlag("WallScramble", false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if (m_isActive)
		{
			m_foxCtrl.AdjustCharacterCollider(true, true, true, true);
		}

		if (m_foxCtrl.IsInKnockback)
		{
			m_foxCtrl.PushBackFromLedge();
		}

		return true;
	}

	public override void OnExit()
	{
		base.OnExit();

		m_foxCtrl.ShouldAdjustQuadrupedRotation = true;
	}
}
