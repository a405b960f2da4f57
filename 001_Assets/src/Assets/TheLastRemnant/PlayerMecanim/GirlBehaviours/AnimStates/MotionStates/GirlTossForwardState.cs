/*
 * Put-down variant that replaces the Dropped event type with TossedForward after the base
 * transition has set it.
 */
using UnityEngine;

public class GirlTossForwardState : GirlPutDownState
{
	// Constructor
	public GirlTossForwardState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		// Pass the command along...
		base.OnEnterTransition();

		m_girlCtrl.LiftCarryEventType = LiftCarryBehavior.EventType.TossedForward;
	}
}
