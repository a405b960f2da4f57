/*
 * Slides down a ladder while the bottom placement stays valid. When a prohibited bottom allows a
 * drop, it starts a drop with a horizontal push away from facing and releases the ladder.
 */
using UnityEngine;

public class HumanoidLadderSlideState : HumanoidAnimState
{
	public HumanoidLadderSlideState(GameObject obj) : base(obj)
	{
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Axis align
		m_humanCtrl.AdjustToLadderAxis();
		if (!m_inTransition)
		{
			m_humanCtrl.DoTraversalHeadIK(m_humanCtrl.m_ladderLookBackAmount, true);
		}
		if (m_humanCtrl.EnsureValidLadderPlacement(false) && !m_humanCtrl.ProhibitLadderDismountBottom)
		{
			// Update position
			Vector3 pos0 = m_humanCtrl.transform.position;
			// Unlike the climb states, this moves the character even while blending in. For
			// example, a factor of 3 over a 0.02 s frame moves it 0.06 units down.
			pos0 -= m_humanCtrl.transform.up * m_humanCtrl.m_ladderSlideFactor * Time.deltaTime;
			m_humanCtrl.transform.position = pos0;
		}
		else if (m_humanCtrl.ProhibitLadderDismountBottom && m_humanCtrl.CanLadderDrop())
		{
			m_humanCtrl.SetAnimFlag("Drop", true);
			// Ladder state is cleaned up right after the trajectory starts, because this state has
			// no detach step of its own.
			m_humanCtrl.TrajectoryVelocityX = m_humanCtrl.m_ladderDropPushbackSpeed * -m_humanCtrl.GetDirectionSign();
			m_humanCtrl.TrajectoryVelocityY = 0.0f;
			m_humanCtrl.InitialJumpPosition = m_humanCtrl.transform.position;
			m_humanCtrl.AddJumpTrajectory();
			m_humanCtrl.CleanUpLadder(false);
		}
		return true;
	}
}
