/*
 * Crawling state that reshapes the collider once on entry and adjusts quadruped rotation each
 * update.
 */
using UnityEngine;

public class GirlCrawlingState : CharacterCrawlingState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlCrawlingState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		m_girlCtrl.AdjustCharacterCollider(false, true, true, true);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		// Rotation is skipped on updates where the state is not active.
		if(m_isActive)
			m_girlCtrl.AdjustQuadrupedRotation();

		return true;
	}
}
