/*
 * Shared fox knockback state: it calls AdjustCharacterCollider(false, false, true, false) on enter
 * and (true, true, true, true) once the exit transition begins.
 */
using UnityEngine;


public class FoxKnockbackState : CharacterKnockbackState
{

	protected FoxAnimController m_foxCtrl;
	
	public FoxKnockbackState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		m_foxCtrl.AdjustCharacterCollider(false, false, true, false);
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();

		m_foxCtrl.AdjustCharacterCollider(true, true, true, true);
	}

}
