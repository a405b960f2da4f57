/*
 * Stow state that consumes Stow at transition start and reshapes the collider on entry. It tracks
 * held objects through the StowGrab and StowRelease animation events, which set and clear
 * IsHoldingObject.
 */
using UnityEngine;

public class GirlStowState : GirlAnimState
{
	// Constructor
	public GirlStowState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_girlCtrl.SetAnimFlag("Stow", false);
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_girlCtrl.AdjustCharacterCollider(false, true, true, false);
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch(paramName)
		{
			case "StowGrab":
				m_girlCtrl.IsHoldingObject = true;
				break;
			case "StowRelease":
				m_girlCtrl.IsHoldingObject = false;
				break;
		}
	}
}
