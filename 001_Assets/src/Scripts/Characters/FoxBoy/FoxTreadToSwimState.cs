/*
 * Tread-to-swim state that turns off the character controller's backup check from the entry
 * transition until exit and pushes the fox back on capsule intersection.
 */
using UnityEngine;

public class FoxTreadToSwimState : CharacterTreadToSwimState
{
	//-- References --
	protected FoxAnimController m_foxCtrl = null;

	public FoxTreadToSwimState( GameObject obj ) : base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_foxCtrl.CharController.IgnoreBackupCheck = true;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// The collider is adjusted on every update except while the state is active and still
		// transitioning.
		if (!m_isActive || !m_inTransition)
		{
			m_foxCtrl.AdjustCharacterCollider();
		}
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_foxCtrl.CharController.IgnoreBackupCheck = false;
	}

	public override void OnCapsuleIntersection()
	{
		base.OnCapsuleIntersection();
		m_foxCtrl.PushbackDuringTreadToSwim();
	}
}
