/*
 * Plummet fall for humanoids. It records whether the fall started from a rope, zeroing trajectory
 * velocity in that case, then tears down ladder and rope state.
 */
using UnityEngine;

public class HumanoidPlummetFallState : CharacterPlummetFallState
{
	protected HumanoidAnimController m_humanCtrl;

	public HumanoidPlummetFallState(GameObject obj) : base(obj)
	{
		m_humanCtrl = m_animCtrl as HumanoidAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// The flag is reset first, so a value left from an earlier fall cannot carry over.
		m_humanCtrl.PlummetFromRope = false;
		if (m_humanCtrl.IsOnRope)
		{
			m_humanCtrl.PlummetFromRope = true;
			m_humanCtrl.TrajectoryVelocityX = 0.0f;
			m_humanCtrl.TrajectoryVelocityY = 0.0f;
		}
		m_humanCtrl.CleanUpLadder(false);
		// The rope check must come before this cleanup, which runs with a different argument than
		// the ladder cleanup above.
		m_humanCtrl.CleanUpRope(true);
	}

	public override void OnExit()
	{
		base.OnExit();
		m_humanCtrl.PlummetFromRope = false;
	}
}
