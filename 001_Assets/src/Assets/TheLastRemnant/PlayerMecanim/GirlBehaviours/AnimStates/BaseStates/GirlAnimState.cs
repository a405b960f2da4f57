/*
 * Base state that exposes the animation controller, typed as GirlAnimController, to the states
 * derived from it.
 */
using UnityEngine;

public class GirlAnimState : CharacterAnimState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlAnimState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}
}
