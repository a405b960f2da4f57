/*
 * On entry, it copies the sign of KnockbackDirection into ReverseLedgeDirection; Mathf.Sign gives
 * -1 for -0.3 and 1 for zero or any positive value.
 */
using UnityEngine;

public class FoxReverseLedgeHangState : CharacterReverseLedgeHangState
{
	
	protected FoxAnimController m_foxCtrl;
	
	public FoxReverseLedgeHangState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		float knockbackDir = Mathf.Sign(m_foxCtrl.GetAnimFloat("KnockbackDirection"));

		m_foxCtrl.SetAnimFloat("ReverseLedgeDirection", knockbackDir);
	}
}
