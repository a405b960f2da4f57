/*
 * Replays the top mount after an abort, resuming from the mirror of the cached abort progress, and
 * tidies ladder state on exit.
 */
using UnityEngine;

public class HumanoidLadderAttachTopRevertState : HumanoidLadderAttachState
{
	public HumanoidLadderAttachTopRevertState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		// Continue where the abort interrupted this
		base.OnEnterTransition();
		m_humanCtrl.SetAnimFlag("LadderRelease", false);
		// For example, a LadderAbortPct of 0.3 forces this animation to 0.7.
		m_humanCtrl.ForceAnimationPct(1.0f - m_humanCtrl.LadderAbortPct);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (!m_inTransition)
		{
			// Match target
			m_humanCtrl.MatchLadderMountTarget();
		}
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_humanCtrl.CleanUpLadder(false);
	}
}
