using UnityEngine;

/// <summary>
/// The roar the bear makes when it first shows up.
/// </summary>
public class BearIntroRoarState : BearAnimState
{
	public BearIntroRoarState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_INTRO_ROAR, false);
		m_bearCtrl.ProhibitLooking = true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_bearCtrl.ProhibitLooking = false;
	}
}
