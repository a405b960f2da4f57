/*
 * Lamp-lighting state that clears LightLamp as its transition starts and calls FollowPath(false)
 * on each update. When the Ignition animation event fires, it sends OnIgnite to the current
 * interactive object, if there is one.
 */
using UnityEngine;

public class GirlLightLampState : GirlAnimState
{
	// Constructor
	public GirlLightLampState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_girlCtrl.SetAnimFlag("LightLamp", false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		m_girlCtrl.FollowPath(false);

		return true;
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch(paramName)
		{
			case "Ignition":
				if(m_girlCtrl.CurrentInteractiveObject)
					m_girlCtrl.CurrentInteractiveObject.SendMessage("OnIgnite");
				break;
		}
	}
}
