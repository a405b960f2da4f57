/*
 * While active, drives head IK toward the ledge look-back amount, and passes true as the second
 * argument only once the transition has finished.
 */
using UnityEngine;

public class GirlLedgeDangleState : CharacterLedgeDangleState
{
	// Components
	protected	GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlLedgeDangleState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if(m_isActive)
			m_girlCtrl.DoTraversalHeadIK(m_girlCtrl.m_ledgeLookBackAmount, !m_inTransition);

		return true;
	}
}
