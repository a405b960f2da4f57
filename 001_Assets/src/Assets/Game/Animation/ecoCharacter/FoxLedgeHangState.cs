/*
 * Ledge hang state; beyond the base behaviour, it only calls AdjustCharacterCollider with every
 * option true on enter.
 */
using UnityEngine;

public class FoxLedgeHangState : CharacterLedgeHangState
{
	
	protected FoxAnimController m_foxCtrl;
	
	public FoxLedgeHangState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		m_foxCtrl.AdjustCharacterCollider(true, true, true, true);
	}
}
