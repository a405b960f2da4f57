/*
 * End of the hunker: while active, it resets quadruped rotation during the transition and adjusts
 * it otherwise. On exit it clears both rotation flags, so later states start with no pending
 * rotation.
 */
using UnityEngine;

public class GirlHunkerOutState : PlayerHunkerOutState
{
	// Components
	protected	GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlHunkerOutState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if(m_isActive)
		{
			if(m_inTransition)
				m_girlCtrl.ResetQuadrupedRotation(true);
			else
				m_girlCtrl.AdjustQuadrupedRotation();
		}

		return true;
	}

	public override void OnExit()
	{
		base.OnExit();

		m_girlCtrl.QuadrupedRotationInProgress = false;
		m_girlCtrl.ShouldAdjustQuadrupedRotation = false;
	}
}
