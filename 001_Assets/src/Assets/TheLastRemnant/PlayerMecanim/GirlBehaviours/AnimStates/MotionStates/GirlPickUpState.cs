/*
 * Pick-up state that consumes the PickUp flag at transition start and marks the controller as
 * carrying only when the ShouldCarry animation event fires.
 */
using UnityEngine;

public class GirlPickUpState : GirlAnimState
{
	// Constructor
	public GirlPickUpState(GameObject obj) : base(obj)
	{
	}

	// Overridden commands

	public override void OnEnterTransition()
	{
		// Pass the command along...
		base.OnEnterTransition();

		m_girlCtrl.SetAnimFlag("PickUp", false);
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch(paramName)
		{
			case "ShouldCarry":
				m_girlCtrl.IsCarrying = true;
				break;
		}
	}
}
