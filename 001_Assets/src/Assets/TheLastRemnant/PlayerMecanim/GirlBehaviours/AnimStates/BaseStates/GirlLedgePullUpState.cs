/*
 * Ledge pull-up state whose entering-transition override only defers to the base and adds nothing
 * beyond the typed controller field.
 */
using UnityEngine;

public class GirlLedgePullUpState : CharacterLedgePullUpState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlLedgePullUpState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
	}
}
