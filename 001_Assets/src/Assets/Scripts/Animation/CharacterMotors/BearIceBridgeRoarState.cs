using UnityEngine;

/// <summary>
/// The bear roars at the players from the ice bridge.
/// </summary>
public class BearIceBridgeRoarState : BearAnimState
{
	public BearIceBridgeRoarState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_BRIDGE_ROAR, false);
		m_bearCtrl.ProhibitLooking = true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_bearCtrl.ProhibitLooking = false;
	}
}
