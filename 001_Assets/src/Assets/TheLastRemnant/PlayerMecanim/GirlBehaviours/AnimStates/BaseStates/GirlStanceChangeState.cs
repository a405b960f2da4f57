/*
 * Shared base for the crouch and stand-up states that adjusts quadruped rotation and reshapes the
 * collider on every update after the base update.
 */
using UnityEngine;

public class GirlStanceChangeState : CharacterStanceChangeState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlStanceChangeState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		m_girlCtrl.AdjustQuadrupedRotation();
		m_girlCtrl.AdjustCharacterCollider(false, true, true, true);

		return true;
	}
}
