/*
 * Climbs up a ladder. While settled, upward input moves the character along its own up axis, and
 * special and jump input become Hunker, Jump or LadderRelease flags. Animation speed is the
 * climbing pace: 1 while moving or blending, 0 while holding still.
 */
using UnityEngine;

public class HumanoidLadderClimbState : HumanoidAnimState
{
	public HumanoidLadderClimbState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_humanCtrl.SetAnimFlag("LadderGrab", false);
		// The jump-mount hook runs only when AllowJumpMount is off.
		if (!m_humanCtrl.AllowJumpMount)
		{
			m_humanCtrl.OnJumpMountedLadder();
		}
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Cancel cached jumps, just in case
		m_humanCtrl.ResetJumpApex();
		// Alignment runs unless the state is active and still blending in, and it is skipped while
		// LadderRelease is set.
		if (!m_isActive || !m_inTransition)
		{
			// Axis align
			if (!m_humanCtrl.GetAnimFlag("LadderRelease"))
			{
				m_humanCtrl.AdjustToLadderAxis();
			}
		}
		if (m_inTransition)
		{
			m_humanCtrl.SetAnimSpeed(1.0f);
		}
		else
		{
			m_humanCtrl.DoTraversalHeadIK(m_humanCtrl.m_ladderLookBackAmount, true);
			if (m_humanCtrl.m_canHunkerDown && !m_humanCtrl.ProhibitHunkerDown && m_humanCtrl.InputProxy.IsSpecialRequested())
			{
				m_humanCtrl.SetAnimSpeed(1.0f);
				m_humanCtrl.SetAnimFlag("Hunker", true);
			}
			else if (m_humanCtrl.CanJump())
			{
				// Jump
				m_humanCtrl.SetAnimSpeed(1.0f);
				// With ladder falling enabled and the reverse jump prohibited, the jump becomes a
				// release.
				if (m_humanCtrl.m_canFallFromLadders && m_humanCtrl.ProhibitLadderReverseJump)
				{
					m_humanCtrl.SetAnimFlag("LadderRelease", true);
				}
				else
				{
					m_humanCtrl.SetAnimFlag("Jump", true);
				}
			}
			// Ladder climb
			if (m_humanCtrl.DesiredVertical > 0.1f)
			{
				if (m_humanCtrl.EnsureValidLadderPlacement(true) && !m_humanCtrl.ProhibitLadderDismountTop)
				{
					// Update position
					Vector3 pos0 = m_humanCtrl.transform.position;
					// For example, a climb speed of 2 over a 0.016 s frame moves the character
					// 0.032 units up.
					pos0 += m_humanCtrl.transform.up * m_humanCtrl.m_ladderClimbSpeed * Time.deltaTime;
					m_humanCtrl.transform.position = pos0;
					m_humanCtrl.SetAnimSpeed(1.0f);
				}
			}
			else
			{
				// Dismount
				bool dismountDown = m_humanCtrl.DesiredVertical < -0.1f && !m_humanCtrl.CanAutoDetachLadder;
				// Input inside the ±0.1 dead zone freezes the animation. Downward input keeps it
				// playing unless auto-detach is possible. Upward input that fails the placement
				// check leaves the speed as it was.
				m_humanCtrl.SetAnimSpeed(dismountDown ? 1.0f : 0.0f);
			}
		}
		return true;
	}
}
