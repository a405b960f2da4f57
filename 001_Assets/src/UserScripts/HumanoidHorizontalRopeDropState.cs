/*
 * Runs the hang below a horizontal rope after a release, and lets a granted interact send the
 * character back to grabbing.
 */
using UnityEngine;

public class HumanoidHorizontalRopeDropState : HumanoidAnimState
{
	public HumanoidHorizontalRopeDropState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_humanCtrl.SetAnimFlag("RopeRelease", false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Transition to rope grab
		if (m_humanCtrl.InputProxy.IsInteractGranted(InteractUsage.RopeGrab))
		{
			m_humanCtrl.SetAnimFlag("RopeGrab", true);
		}
		// Clear interact request
		m_humanCtrl.SetInteractUsage(InteractUsage.RopeGrab, false);
		if (!m_inTransition)
		{
			// The hand follows facing: right when facing forward, left otherwise.
			m_humanCtrl.AdjustToHorizontalDynamicRope(m_humanCtrl.IsForwardDirection ? RopeHand.Right : RopeHand.Left);
			// Eligibility test
			if (m_humanCtrl.InputProxy.IsInteractRequested())
			{
				// The request is raised here and cleared near the top of the next update, so the
				// grant check there sees the request raised one frame earlier.
				m_humanCtrl.SetInteractUsage(InteractUsage.RopeGrab, true);
			}
		}
		return true;
	}
}
