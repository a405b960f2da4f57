/*
 * Idle state that switches the fox boy into spawn-swimming as soon as its entry transition starts.
 */
using UnityEngine;

public class FoxBoyIdleState : GirlIdleState
{
	//-- References --
	protected FoxBoyAnimController m_foxBoyCtrl = null;

	public FoxBoyIdleState( GameObject obj ) : base(obj)
	{
		m_foxBoyCtrl = m_animCtrl as FoxBoyAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_foxBoyCtrl.OnSpawnSwimming();
	}
}
