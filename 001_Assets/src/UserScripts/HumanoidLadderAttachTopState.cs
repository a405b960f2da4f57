using UnityEngine;

public class HumanoidLadderAttachTopState : HumanoidLadderAttachState
{
	public HumanoidLadderAttachTopState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Cache so we can ignore lateral inputs if climbing off the top
		m_humanCtrl.IsLadderAttachOrDetach = true;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Escape route during mount, will revert back upon exiting transition
		if (m_humanCtrl.m_canFallFromLadders && m_humanCtrl.InputProxy.IsInteractStopRequested(true))
		{
			m_humanCtrl.SetAnimFlag("LadderRelease", true);
			// LadderAbort makes OnExitTransition cache progress for the revert, and makes OnExit
			// skip the facing toggle.
			m_humanCtrl.LadderAbort = true;
		}
		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		if (m_humanCtrl.LadderAbort)
		{
			// Cache progress so we can re-use it once we revert back
			m_humanCtrl.LadderAbortPct = m_isActive ? m_humanCtrl.CurrentStateElapsedPct : m_humanCtrl.NextStateElapsedPct;
		}
	}

	public override void OnExit()
	{
		base.OnExit();
		m_humanCtrl.IsLadderAttachOrDetach = false;
		// Direction was toggled at breach point of animation, so reset if we didn't complete the graph
		if (!m_humanCtrl.LadderAbort)
		{
			m_humanCtrl.ToggleFacingDirection();
		}
	}
}
