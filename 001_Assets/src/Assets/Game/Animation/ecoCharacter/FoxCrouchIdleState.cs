/*
 * Fox crouch idle state; it adds a cached FoxAnimController and an update that returns true
 * whatever the base returns.
 */
using UnityEngine;


public class FoxCrouchIdleState : QuadrupedCrouchIdleState
{

	protected FoxAnimController m_foxCtrl;

	public FoxCrouchIdleState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();


		return true;
	}

}
