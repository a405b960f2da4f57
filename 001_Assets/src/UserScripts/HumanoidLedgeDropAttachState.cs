using UnityEngine;

public class HumanoidLedgeDropAttachState : HumanoidAnimState
{
	public HumanoidLedgeDropAttachState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_humanCtrl.SetAnimFlag("LedgeAttach", false);
		m_humanCtrl.FollowPath(false);
		m_humanCtrl.CharController.Bypass = true;
		m_humanCtrl.AllowReaching = true;
		// Cache to see if we somehow got here via anything other than ledge hang/drop, e.g. user initiated
		m_humanCtrl.EnteredDangleFromAbove = true;
		// Reset reachability, sometimes it can slip out of sync
		m_humanCtrl.StartLedgeReach();
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (!m_inTransition)
		{
			// Match target
			m_humanCtrl.MatchHangReachTarget();
			// Recomputed each update after the blend: true only while a swim trigger is active.
			m_humanCtrl.LedgeInWater = m_humanCtrl.ActiveSwimTrigger != null;
		}
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		// Facing is flipped on every exit from this state.
		m_humanCtrl.ToggleFacingDirection();
	}
}
