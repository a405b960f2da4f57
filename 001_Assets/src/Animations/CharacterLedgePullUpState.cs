/*
 * Runs the climb from a hang up onto the ledge. Entering clears the PullUp and plummet flags,
 * stops reaching, zeroes vertical trajectory velocity, leaves swimming and fires PullUpOnLedge.
 * Updates keep the character on the pull-up target unless it is knocked back, and track whether
 * the special input is held. Queued jumps and hunkers only take effect after the
 * "EventPullUpAngle" animation event sets DoingLedgePullUpAngleAdjust. Exit restores the
 * controller and path following, clears ledge and swim state and shows fur again.
 */
using UnityEngine;

public class CharacterLedgePullUpState : CharacterAnimState
{
	public CharacterLedgePullUpState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_animCtrl.SetAnimFlag("PullUp", false);
		m_animCtrl.SetAnimFlag("Plummet", false);
		m_animCtrl.SetAnimFlag("PlummetRise", false);
		m_animCtrl.AllowReaching = false;

		m_animCtrl.DoingLedgePullUp = true;
		m_animCtrl.TrajectoryVelocityY = 0f;

		// Can't enable while climbing out of water...
		m_animCtrl.OnSwimTransition(false, 0f, true);

		m_animCtrl.DoingLedgePullUpAngleAdjust = false;
		m_animCtrl.PreviousLedgeDrop = null;
		m_animCtrl.QueueLedgePullUpHunker = false;

		GameEventManager.Instance.FireEvent(GameEvent.PullUpOnLedge, m_animCtrl.gameObject,
			GameEventManager.DefaultGameEventArgs);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		// Target matching runs while this state is the incoming next state or once it has settled,
		// but not while it blends out.
		if(!m_isActive || !m_inTransition)
		{
			if (!m_animCtrl.IsInKnockback)
			{
				m_animCtrl.MatchPullUpTarget();
			}

			// A jump is only queued after the angle-adjust event; before that, jump input is
			// ignored.
			if (m_animCtrl.DoingLedgePullUpAngleAdjust && m_animCtrl.CanJump())
			{
				m_animCtrl.QueuedJump = true;
			}
		}

		if(m_isActive)
		{
			// Each active frame the hunker queue follows the special input: it is set while held
			// and cleared on release.
			if (!m_animCtrl.QueueLedgePullUpHunker && m_animCtrl.InputProxy.IsSpecialHeld())
			{
				m_animCtrl.QueueLedgePullUpHunker = true;
			}
			else if (m_animCtrl.QueueLedgePullUpHunker && !m_animCtrl.InputProxy.IsSpecialHeld())
			{
				m_animCtrl.QueueLedgePullUpHunker = false;
			}
		}

		// An underwater ledge turns the transition into ledge treading, and only for characters
		// that can swim.
		if (m_inTransition && m_animCtrl.ActiveLedgeIsUnderWater && m_animCtrl.m_canSwim)
		{
			m_animCtrl.SetAnimFlag("LedgeTread", true);
		}

		// The queued hunker waits for the angle event, then fires once and clears the queue.
		if (m_animCtrl.DoingLedgePullUpAngleAdjust && m_animCtrl.QueueLedgePullUpHunker)
		{
			m_animCtrl.SetAnimFlag("Hunker", true);
			m_animCtrl.QueueLedgePullUpHunker = false;
		}
        return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
        m_animCtrl.SetAnimFlag("Jump", false);
	}

	public override void OnExit()
	{
		base.OnExit();
		m_animCtrl.CharController.Bypass = false;
		m_animCtrl.CharController.CheckSliding = true;
		m_animCtrl.EndJumping();
		m_animCtrl.FollowPath(true);

		m_animCtrl.TrajectoryVelocityY = 0;
		m_animCtrl.ResetInitialJumpPosition();
		m_animCtrl.DoingLedgePullUp = false;
		m_animCtrl.SetAnimFlag("Hang", false);
		m_animCtrl.SetAnimFlag("LedgeLand", false);
		if(m_animCtrl.m_canBackslide)
		{
			m_animCtrl.StopBackslideDelayTimer();
			// Decided to not clear the flag here
		}

		// this used to hang up transition in land_to_run with
		// drown_to_water_logged
		if (m_animCtrl.m_canSwim)
		{
			m_animCtrl.InterruptDrownDeath();
			m_animCtrl.SetAnimFlag("Tread", false);
		}

		if (m_animCtrl.m_usesWind 
			&& m_animCtrl.m_canHunkerDown)
		{
			// AI characters always leave hunker as it is; for the player it is only cleared when
			// the special input is no longer held.
			if (!m_animCtrl.InputProxy.IsAI() && !m_animCtrl.InputProxy.IsSpecialHeld())
			{
				m_animCtrl.SetAnimFlag("Hunker", false);
				m_animCtrl.IsHunkeringDown = false;
			}
			m_animCtrl.QueueLedgePullUpHunker = false;
		}

		m_animCtrl.CleanupLedge();
		m_animCtrl.ActiveSwimTrigger = null;

		// FurAlphaTimer is optional; characters without it skip the fur toggle.
		var fadeComp = m_animCtrl.GetComponent<FurAlphaTimer>();
		if (fadeComp != null)
		{
			fadeComp.ToggleFur(true);
		}
	}

	public override void OnAnimationEventFired(string paramName)
	{
		base.OnAnimationEventFired(paramName);

		switch (paramName)
		{
			case "EventPullUpAngle":
				m_animCtrl.DoingLedgePullUpAngleAdjust = true;
				break;
		}
	}
}
