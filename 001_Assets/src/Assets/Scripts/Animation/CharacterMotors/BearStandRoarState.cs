using UnityEngine;

/// <summary>
/// The bear rears up on its hind legs and roars.
/// </summary>
public class BearStandRoarState : BearAnimState
{
	public BearStandRoarState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_STAND_ROAR, false);
		m_bearCtrl.ProhibitLooking = true;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (!m_inTransition)
		{
			m_bearCtrl.AdjustCharacterCollider();
		}
		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_bearCtrl.ProhibitLooking = false;
	}
}
