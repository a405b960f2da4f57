/*
 * Forward counterpart that sets KnockbackWasForward to true before base entry.
 */
using UnityEngine;

public class GirlKnockbackFwdState : GirlKnockbackState
{
	public GirlKnockbackFwdState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnter()
	{
		m_girlCtrl.KnockbackWasForward = true;
		base.OnEnter();
	}
}
