/*
 * Forward knockback: it records KnockbackWasForward as true before the base OnEnter runs.
 */
using UnityEngine;


public class FoxKnockbackFwdState : FoxKnockbackState
{

	public FoxKnockbackFwdState(GameObject obj)
		: base(obj)
	{

	}

	public override void OnEnter()
	{
		m_foxCtrl.KnockbackWasForward = true;
		base.OnEnter();
	}

}
