/*
 * Ledge reach state that turns off quadruped rotation adjustment when its transition begins;
 * FoxLedgePullUpState turns it back on when it exits.
 */
using UnityEngine;

public class FoxLedgeReachState : CharacterLedgeReachState
{
	
	protected FoxAnimController m_foxCtrl;
	
	public FoxLedgeReachState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_foxCtrl.ShouldAdjustQuadrupedRotation = false;
	}
}
