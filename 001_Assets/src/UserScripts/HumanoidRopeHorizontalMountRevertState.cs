/*
 * Replays the horizontal rope mount after an abort. It starts from the mirror of the cached abort
 * progress, matches the mount target, aligns to the rope while the hands hold, and drops rope
 * state on exit.
 */
using UnityEngine;

public class HumanoidRopeHorizontalMountRevertState : HumanoidAnimState
{
	public HumanoidRopeHorizontalMountRevertState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		// Continue where the abort interrupted this
		base.OnEnterTransition();
		m_humanCtrl.SetAnimFlag("RopeRelease", false);
		// For example, a RopeAbortPct of 0.4 starts this animation at 0.6.
		m_humanCtrl.ForceAnimationPct(1.0f - m_humanCtrl.RopeAbortPct);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (!m_inTransition)
		{
			// Match target
			m_humanCtrl.MatchRopeMountTarget();
			if (m_humanCtrl.HoldingRope)
			{
				m_humanCtrl.AdjustToHorizontalDynamicRope(RopeHand.Both);
			}
		}
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_humanCtrl.CleanUpRope(false);
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
		// Here the HoldingRope event lets go, the opposite of the mount state, and it also turns
		// off auto-dismount.
		case "HoldingRope":
			m_humanCtrl.HoldingRope = false;
			m_humanCtrl.CanAutoDismountRope = false;
			break;
		}
	}
}
