using UnityEngine;

/// <summary>
/// The bear sets off after its prey.
/// </summary>
public class BearChaseStartState : BearAnimState
{
	public BearChaseStartState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_CHASE_START, false);
		m_bearCtrl.ProhibitLooking = true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_bearCtrl.ProhibitLooking = false;
	}
}
