/*
 * Hanging state that reshapes the collider on each update only after the entering transition is
 * done, calling through the base-typed controller field.
 */
using UnityEngine;

public class GirlLedgeHangState : CharacterLedgeHangState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlLedgeHangState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if(!m_inTransition)
			m_animCtrl.AdjustCharacterCollider(false, true, true, false);

		return true;
	}
}
