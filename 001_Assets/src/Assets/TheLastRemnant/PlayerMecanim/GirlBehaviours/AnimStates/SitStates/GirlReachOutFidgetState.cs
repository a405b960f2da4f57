/*
 * Fidget that raises the controller's ReachOutOccurred callback when its entering transition
 * begins, passing the controller and default event args; the null check skips it when nothing is
 * subscribed.
 */
using UnityEngine;

public class GirlReachOutFidgetState : CharacterFidgetState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlReachOutFidgetState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		if(m_girlCtrl.ReachOutOccurred != null)
			m_girlCtrl.ReachOutOccurred(m_girlCtrl, GameEventManager.DefaultGameEventArgs);
	}
}
