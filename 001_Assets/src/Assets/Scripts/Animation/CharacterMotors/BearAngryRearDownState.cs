using UnityEngine;

/// <summary>
/// The bear drops back down from an angry standing menace: the standing menace is over.
/// </summary>
public class BearAngryRearDownState : BearAnimState
{
	public BearAngryRearDownState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_MENACE_STAND, false);
		m_bearCtrl.StopMenaceKillTimer();
		m_bearCtrl.ProhibitLooking = true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_bearCtrl.ProhibitLooking = false;
	}
}
