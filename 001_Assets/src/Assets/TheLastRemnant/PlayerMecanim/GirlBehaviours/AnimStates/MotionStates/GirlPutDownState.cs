/*
 * Base for the put-down and toss states. It consumes PutDown and records the Dropped lift-carry
 * type, which subclasses overwrite after calling this. It also keeps carry collision running,
 * clears LedgeBrink on exit, and stops carrying at ShouldCarry.
 */
using UnityEngine;

public class GirlPutDownState : GirlAnimState
{
	// Constructor
	public GirlPutDownState(GameObject obj) : base(obj)
	{
	}

	// Overridden commands

	public override void OnEnterTransition()
	{
		// Pass the command along...
		base.OnEnterTransition();

		m_girlCtrl.SetAnimFlag("PutDown", false);
		m_girlCtrl.LiftCarryEventType = LiftCarryBehavior.EventType.Dropped;
	}

	public override bool OnUpdate()
	{
		// Pass the command along...
		base.OnUpdate();
		m_girlCtrl.DoCarryCharacterCollision();
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_girlCtrl.SetAnimFlag("LedgeBrink", false);
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch(paramName)
		{
			case "ShouldCarry":
				m_girlCtrl.IsCarrying = false;
				break;
		}
	}
}
