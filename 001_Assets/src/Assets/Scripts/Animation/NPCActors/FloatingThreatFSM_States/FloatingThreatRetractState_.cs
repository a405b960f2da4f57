/*
 * Entering the retract transition clears the Retract flag, which uses up the request that started
 * it.
 */
using UnityEngine;

public class FloatingThreatRetractState : FloatingThreatAnimState
{
	public FloatingThreatRetractState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_threatCtrl.SetAnimFlag(FloatingThreatAnimController.PARAM_RETRACT, false);
	}
}
