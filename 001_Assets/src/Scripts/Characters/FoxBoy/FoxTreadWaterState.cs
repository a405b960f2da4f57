/*
 * Tread-water state that zeroes local pitch on entry and adjusts the character collider on each
 * update.
 */
using UnityEngine;

public class FoxTreadWaterState : CharacterTreadWaterState
{
	//-- References --
	protected FoxAnimController m_foxCtrl = null;

	public FoxTreadWaterState( GameObject obj ) : base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Only the x angle is zeroed; yaw and roll keep their values.
		Vector3 localEuler = m_foxCtrl.transform.localEulerAngles;
		localEuler.x = 0f;
		m_foxCtrl.transform.localEulerAngles = localEuler;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		m_foxCtrl.AdjustCharacterCollider();
		return true;
	}
}
