/*
 * Entering the extend transition clears the Extend flag, which uses up the request that started
 * it.
 */
using UnityEngine;

public class FloatingThreatExtendState : FloatingThreatAnimState
{
	public FloatingThreatExtendState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_threatCtrl.SetAnimFlag(FloatingThreatAnimController.PARAM_EXTEND, false);
	}
}
