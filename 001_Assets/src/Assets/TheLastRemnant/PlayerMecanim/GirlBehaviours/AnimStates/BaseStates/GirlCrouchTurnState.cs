/*
 * Crouching turn state in which the base turn update itself runs only while active; rotation and
 * collider adjustment follow it.
 */
using UnityEngine;

public class GirlCrouchTurnState : HumanoidTurnState
{
	// Components
	protected GirlAnimController m_girlCtrl;

	// Constructor
	public GirlCrouchTurnState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	public override bool OnUpdate()
	{
		if(m_isActive)
		{
			base.OnUpdate();

			m_girlCtrl.AdjustQuadrupedRotation();
			m_girlCtrl.AdjustCharacterCollider(false, false, true, true);
		}

		return true;
	}
}
