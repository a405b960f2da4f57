/*
 * Start of the hunker: enables quadruped rotation adjustment on entry, then applies it on each
 * update once the transition has finished.
 */
using UnityEngine;

public class GirlHunkerInState : PlayerHunkerInState
{
	// Components
	protected	GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlHunkerInState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override void OnEnter()
	{
		base.OnEnter();

		m_girlCtrl.ShouldAdjustQuadrupedRotation = true;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if(!m_inTransition)
			m_girlCtrl.AdjustQuadrupedRotation();

		return true;
	}
}
