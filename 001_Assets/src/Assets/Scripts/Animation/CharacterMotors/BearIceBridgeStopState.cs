using UnityEngine;

/// <summary>
/// The bear pulls up short on the ice bridge.
/// </summary>
public class BearIceBridgeStopState : BearAnimState
{
	public BearIceBridgeStopState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_BRIDGE_STOP, false);
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_bearCtrl.CurrentSpeed = 0f;
		m_bearCtrl.CurrentAbsSpeed = 0f;
	}
}
