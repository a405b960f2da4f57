/*
 * Put-down variant that replaces the Dropped event type with TossedAside after the base transition
 * has set it.
 */
using UnityEngine;

public class GirlTossAsideState : GirlPutDownState
{
	// Constructor
	public GirlTossAsideState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		// Pass the command along...
		base.OnEnterTransition();

		m_girlCtrl.LiftCarryEventType = LiftCarryBehavior.EventType.TossedAside;
	}
}
