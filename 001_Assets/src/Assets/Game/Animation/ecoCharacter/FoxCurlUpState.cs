/*
 * Curl-up state: it turns off quadruped rotation adjustment and clears the CurlUp flag on entry,
 * and ends the game when the animation fires EndLevel; it ignores any other event name.
 */
using UnityEngine;


public class FoxCurlUpState : FoxAnimState
{
	
	public FoxCurlUpState(GameObject obj)
		: base(obj)
	{
		
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_foxCtrl.ShouldAdjustQuadrupedRotation = false;
		m_foxCtrl.SetAnimFlag("CurlUp", false);
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
		case "EndLevel":
			GameObjectSingleton<GamestateManager>.Instance.EndGame();
			break;
		default:
			break;
		}
	}
}
