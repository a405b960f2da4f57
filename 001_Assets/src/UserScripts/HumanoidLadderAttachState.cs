/*
 * Shared base for ladder mount states. As the blend starts, it drops rope state and clears the
 * mount, reversal and jump flags. It also turns off path following, hands movement away from the
 * character controller, and marks the character as on the ladder.
 */
using UnityEngine;

public class HumanoidLadderAttachState : HumanoidAnimState
{
	public HumanoidLadderAttachState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_humanCtrl.CleanUpRope(false);
		m_humanCtrl.SetAnimFlag("LadderMountUp", false);
		m_humanCtrl.SetAnimFlag("LadderMountDown", false);
		m_humanCtrl.SetAnimFlag("LadderReversalAllowed", false);
		m_humanCtrl.SetAnimFlag("Jump", false);
		m_humanCtrl.FollowPath(false);
		m_humanCtrl.CharController.Bypass = true;
		m_humanCtrl.CharController.BypassAxisAlignment = true;
		m_humanCtrl.IsOnLadder = true;
		m_humanCtrl.ResetJumpApex();
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_humanCtrl.SetAnimFlag("Jump", false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Target matching waits until the blend into this state has finished.
		if (!m_inTransition)
		{
			// Match target
			m_humanCtrl.MatchLadderMountTarget();
		}
		return true;
	}
}
