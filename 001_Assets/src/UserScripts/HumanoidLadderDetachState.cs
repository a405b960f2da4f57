/*
 * Dismount from a ladder. It flags attach or detach, hands movement away from the character
 * controller, clears release and dismount flags, and matches the mount target while settled. On
 * exit it tears down ladder state and blocks ladder use for a while.
 */
using UnityEngine;

public class HumanoidLadderDetachState : HumanoidAnimState
{
	public HumanoidLadderDetachState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Cache so we can ignore lateral inputs if climbing off the top
		m_humanCtrl.IsLadderAttachOrDetach = true;
		m_humanCtrl.CharController.Bypass = true;
		m_humanCtrl.SetAnimFlag("LadderRelease", false);
		m_humanCtrl.SetAnimFlag("LadderDismountUp", false);
		m_humanCtrl.SetAnimFlag("LadderDismountDown", false);
		m_humanCtrl.SetAnimFlag("LadderReversalAllowed", false);
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// Drop is cleared on full entry, which is how the descend and slide states reach this one.
		m_humanCtrl.SetAnimFlag("Drop", false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (!m_inTransition)
		{
			// Match target
			m_humanCtrl.MatchLadderMountTarget();
			// The fall check runs only for bottom-type mount triggers.
			if (m_humanCtrl.ActiveLadderTrigger != null && m_humanCtrl.ActiveLadderTrigger.m_mountType == LadderMountTrigger.LadderMountType.Bottom)
			{
				m_humanCtrl.CheckForFalling();
			}
		}
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_humanCtrl.CleanUpLadder(false);
		// Ladder use is blocked only after cleanup, so the character cannot remount straight away.
		m_humanCtrl.ProhibitLadderForDuration();
		m_humanCtrl.IsLadderAttachOrDetach = false;
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
		case "EventLadderReleased":
			// Only bottom-type dismounts hand control back to the character controller at the
			// release event. Other dismounts leave bypass as it is.
			if (m_humanCtrl.ActiveLadderTrigger != null && m_humanCtrl.ActiveLadderTrigger.m_mountType == LadderMountTrigger.LadderMountType.Bottom)
			{
				m_humanCtrl.CharController.Bypass = false;
			}
			break;
		}
	}
}
