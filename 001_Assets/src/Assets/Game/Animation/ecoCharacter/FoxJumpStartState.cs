/*
 * Jump start state that clears WallScramble and re-allows ledge wall jumps when its transition
 * begins.
 */
using UnityEngine;


public class FoxJumpStartState : QuadrupedJumpStartState
{

	protected FoxAnimController m_foxCtrl;

	public FoxJumpStartState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_quadrupedCtrl as FoxAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_foxCtrl.SetAnimFlag("WallScramble", false);
		m_foxCtrl.ProhibitLedgeWallJump = false;
	}
}
