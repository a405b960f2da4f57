/*
 * Moves backward along a horizontal rope. While settled, it keeps both hands aligned and turns a
 * stop request into RopeRelease. On backward input it slides the character toward negative x.
 * Otherwise it checks for a turn before choosing between dismount pace and standing still.
 */
using UnityEngine;

public class HumanoidRopeHorizontalTraversalBkwdState : HumanoidAnimState
{
	public HumanoidRopeHorizontalTraversalBkwdState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_humanCtrl.SetAnimFlag("RopeGrab", false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// While blending in, the animation keeps full speed.
		if (m_inTransition)
		{
			m_humanCtrl.SetAnimSpeed(1.0f);
		}
		else
		{
			m_humanCtrl.AdjustToHorizontalDynamicRope(RopeHand.Both);
			// Escape route
			if (m_humanCtrl.InputProxy.IsInteractStopRequested(true))
			{
				m_humanCtrl.SetAnimFlag("RopeRelease", true);
			}
			// Rope traversal
			else if (m_humanCtrl.DesiredSpeed < -0.1f)
			{
				// Update position
				Vector3 pos0 = m_humanCtrl.transform.position;
				// Movement is along world x, not the character's own axes. For example, a speed of
				// 1.5 over a 0.02 s frame moves the character 0.03 units toward negative x.
				pos0.x -= m_humanCtrl.m_ropeHorizTraversalSpeed * Time.deltaTime;
				m_humanCtrl.transform.position = pos0;
				m_humanCtrl.SetAnimSpeed(1.0f);
			}
			// Check for turn state transition
			else if (!m_humanCtrl.CheckForTurn(true))
			{
				// Dismount
				bool dismountFwd = m_humanCtrl.DesiredSpeed > 0.1f && !m_humanCtrl.CanAutoDismountRope;
				// Forward input keeps the animation playing unless auto-dismount is possible.
				// Input inside the ±0.1 dead zone freezes it.
				m_humanCtrl.SetAnimSpeed(dismountFwd ? 1.0f : 0.0f);
			}
		}
		return true;
	}
}
