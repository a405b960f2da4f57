using UnityEngine;

/// <summary>
/// The bear dies: it stops responding to its AI and its capsule stops moving it.
/// </summary>
public class BearDeathState : BearAnimState
{
	public BearDeathState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_bearCtrl.SetAnimFlag("Death", false);
		m_bearCtrl.ProhibitLooking = true;
		m_bearCtrl.CurrentSpeed = 0f;
		m_bearCtrl.CurrentAbsSpeed = 0f;
	}
}
