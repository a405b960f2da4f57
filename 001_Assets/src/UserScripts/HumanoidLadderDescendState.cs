/*
 * Climbs down a ladder, mirroring the climb state with downward input, the bottom placement check
 * and the bottom dismount prohibition. When the bottom is blocked but a drop is possible, it
 * starts a drop instead. The drop uses a jump trajectory with only a horizontal push away from the
 * facing direction.
 */
using UnityEngine;

public class HumanoidLadderDescendState : HumanoidAnimState
{
	public HumanoidLadderDescendState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_humanCtrl.SetAnimFlag("LadderGrab", false);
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
		// Alignment is skipped only while this active state is still blending in.
		if (!m_isActive || !m_inTransition)
		{
			// Axis align
			m_humanCtrl.AdjustToLadderAxis();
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
			if (m_humanCtrl.DesiredVertical < -0.1f)
			{
				if (m_humanCtrl.EnsureValidLadderPlacement(false) && !m_humanCtrl.ProhibitLadderDismountBottom)
				{
					// Update position
					Vector3 pos0 = m_humanCtrl.transform.position;
					// The character moves down its own up axis. For example, a speed of 2 over a
					// 0.02 s frame moves it 0.04 units.
					pos0 -= m_humanCtrl.transform.up * m_humanCtrl.m_ladderClimbSpeed * Time.deltaTime;
					m_humanCtrl.transform.position = pos0;
					m_humanCtrl.SetAnimSpeed(1.0f);
				}
				else if (m_humanCtrl.ProhibitLadderDismountBottom && m_humanCtrl.CanLadderDrop())
				{
					m_humanCtrl.SetAnimFlag("Drop", true);
					m_humanCtrl.TrajectoryVelocityX = 0.0f;
					// The push runs against the facing sign. For example, a pushback speed of 3
					// while facing +1 gives -3, with no vertical speed.
					m_humanCtrl.TrajectoryVelocityX = m_humanCtrl.m_ladderDropPushbackSpeed * -m_humanCtrl.GetDirectionSign();
					m_humanCtrl.TrajectoryVelocityY = 0.0f;
					m_humanCtrl.InitialJumpPosition = m_humanCtrl.transform.position;
					m_humanCtrl.AddJumpTrajectory();
				}
			}
			else
			{
				// Dismount
				bool dismountUp = m_humanCtrl.DesiredVertical > 0.1f && !m_humanCtrl.CanAutoDetachLadder;
				// Input inside the dead zone freezes the animation. Upward input keeps it playing
				// unless auto-detach is possible.
				m_humanCtrl.SetAnimSpeed(dismountUp ? 1.0f : 0.0f);
			}
		}
		return true;
	}
}
