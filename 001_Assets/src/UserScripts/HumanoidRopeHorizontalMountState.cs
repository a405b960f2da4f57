/*
 * Mounts a horizontal rope. It clears mount flags, hands movement away from path following and the
 * character controller, and marks the character as on the rope. While settled, it matches the
 * mount target and aligns both hands once they hold. A stop request aborts the mount, and the
 * abort progress is cached for the revert state. A release queued during the mount is applied when
 * blending out.
 */
using UnityEngine;

public class HumanoidRopeHorizontalMountState : HumanoidAnimState
{
	public HumanoidRopeHorizontalMountState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_humanCtrl.SetAnimFlag("RopeMountHorizontal", false);
		m_humanCtrl.SetAnimFlag("RopeReversalAllowed", false);
		m_humanCtrl.FollowPath(false);
		m_humanCtrl.CharController.Bypass = true;
		m_humanCtrl.IsOnRope = true;
		m_humanCtrl.ResetJumpApex();
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// A fresh interact request cancels a queued release.
		if (m_humanCtrl.PendingRopeRelease && m_humanCtrl.InputProxy.IsInteractRequested())
		{
			m_humanCtrl.PendingRopeRelease = false;
		}
		if (!m_inTransition)
		{
			// Match target
			m_humanCtrl.MatchRopeMountTarget();
			// Escape route during mount, will revert back upon exiting transition
			if (m_humanCtrl.InputProxy.IsInteractStopRequested(true))
			{
				// The abort is stored in RopeAbort so that OnExitTransition knows to cache
				// progress.
				m_humanCtrl.SetAnimFlag("RopeRelease", true);
				m_humanCtrl.RopeAbort = true;
			}
			if (m_humanCtrl.HoldingRope)
			{
				m_humanCtrl.AdjustToHorizontalDynamicRope(RopeHand.Both);
			}
		}
		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		// Progress is read from the current state if this one is still active, and from the next
		// state otherwise.
		if (m_humanCtrl.RopeAbort)
		{
			// Cache progress so we can re-use it once we revert back
			m_humanCtrl.RopeAbortPct = m_isActive ? m_humanCtrl.CurrentStateElapsedPct : m_humanCtrl.NextStateElapsedPct;
		}
		else if (m_humanCtrl.PendingRopeRelease)
		{
			// A queued release is applied only when the mount was not aborted, then cleared so it
			// fires once.
			m_humanCtrl.SetAnimFlag("RopeRelease", true);
			m_humanCtrl.PendingRopeRelease = false;
		}
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
		case "HoldingRope":
			// From this event on, the hands count as holding, which gates rope alignment in
			// OnUpdate. A HangOnRope game event is also fired.
			m_humanCtrl.HoldingRope = true;
			GameEventManager.Instance.FireEvent(GameEvent.HangOnRope, m_humanCtrl.gameObject, GameEventManager.DefaultGameEventArgs);
			break;
		}
	}
}
