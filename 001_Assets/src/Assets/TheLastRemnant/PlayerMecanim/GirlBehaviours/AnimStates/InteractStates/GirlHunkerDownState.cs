/*
 * Hunkered-down state that adjusts quadruped rotation on every update, transitions included.
 */
using UnityEngine;

public class GirlHunkerDownState : PlayerHunkerDownState
{
	// Components
	protected	GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlHunkerDownState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override bool OnUpdate()
	{
		base.OnUpdate();

		m_girlCtrl.AdjustQuadrupedRotation();

		return true;
	}
}
