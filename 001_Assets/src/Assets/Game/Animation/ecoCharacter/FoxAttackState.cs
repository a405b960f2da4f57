/*
 * Attack state: it clears the Attack flag when its transition begins, keeps IsAttacking true until
 * exit, adjusts the collider each active frame, and clears AttackBlocked on exit.
 */
using UnityEngine;


public class FoxAttackState : FoxAnimState
{
	
	public FoxAttackState(GameObject obj)
		: base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		m_foxCtrl.SetAnimFlag("Attack", false);
		m_foxCtrl.IsAttacking = true;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if (m_isActive)
		{
			m_foxCtrl.AdjustCharacterCollider(true, false, true, false);
		}

		return true;
	}

	public override void OnExit()
	{
		base.OnExit();

		m_foxCtrl.IsAttacking = false;
		m_foxCtrl.SetAnimFlag("AttackBlocked", false);
	}
}
