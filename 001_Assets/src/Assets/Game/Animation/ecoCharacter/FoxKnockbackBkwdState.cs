/*
 * Backward knockback: it records KnockbackWasForward as false before the base OnEnter runs.
 */
using UnityEngine;


public class FoxKnockbackBkwdState : FoxKnockbackState
{
	
	public FoxKnockbackBkwdState(GameObject obj)
		: base(obj)
	{

	}

	public override void OnEnter()
	{
		m_foxCtrl.KnockbackWasForward = false;
		base.OnEnter();
	}

}
