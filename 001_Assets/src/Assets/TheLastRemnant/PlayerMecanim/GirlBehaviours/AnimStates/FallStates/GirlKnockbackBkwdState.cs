/*
 * Marks the knockback as backward before the base entry logic runs.
 */
using UnityEngine;

public class GirlKnockbackBkwdState : GirlKnockbackState
{
	// Constructor
	public GirlKnockbackBkwdState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnter()
	{
		m_girlCtrl.KnockbackWasForward = false;
		base.OnEnter();
	}
}
