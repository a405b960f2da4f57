/*
 * Crouch idle state that, only while active, reshapes the collider with the first two flags off
 * and adjusts quadruped rotation on every update.
 */
using UnityEngine;

public class GirlCrouchIdleState : CharacterCrouchIdleState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlCrouchIdleState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if(m_isActive)
		{
			m_girlCtrl.AdjustCharacterCollider(false, false, true, true);
			m_girlCtrl.AdjustQuadrupedRotation();
		}

		return true;
	}
}
