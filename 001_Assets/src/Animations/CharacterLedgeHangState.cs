/*
 * Holds the character hanging from a ledge. Entering clears the jump, hang and drop flags, stops
 * path following, bypasses the character controller and drops any pushback or earlier ledge-drop
 * record. Entry then marks the character as dangling and reports an Initiate dangle event. Each
 * settled update keeps the character on the hang target. Once the hang animation has passed
 * m_hangPullUpThreshold and pull-up or jump input arrives, it sets PullUp.
 * CharacterReverseLedgeHangState builds on this state.
 */
using UnityEngine;

public class CharacterLedgeHangState : CharacterAnimState
{
    public CharacterLedgeHangState(GameObject obj) : base(obj)
	{

	}

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_animCtrl.SetAnimFlag("Jump", false);
        m_animCtrl.SetAnimFlag("Hang", false);
        m_animCtrl.SetAnimFlag("Drop", false);

        m_animCtrl.FollowPath(false);
        m_animCtrl.CharController.Bypass = true;
		m_animCtrl.CharController.OverrideGravity = -1;

		m_animCtrl.IsSwimStunned = false;
        m_animCtrl.LedgePushBack = false;
        m_animCtrl.FallWasFromPushBack = false;
		m_animCtrl.PreviousLedgeDrop = null;
    }

	public override void OnEnter()
	{
		base.OnEnter();
		m_animCtrl.IsDangling = true;

		// The event is only sent when a StartedDangling listener exists and a ledge trigger is
		// active. It goes both to that callback and to the global event manager.
		if(m_animCtrl.StartedDangling != null && m_animCtrl.ActiveLedgeTrigger != null)
		{
			var ledge = m_animCtrl.ActiveLedgeTrigger.gameObject;
			m_animCtrl.StartedDangling(m_animCtrl, new LedgeDangleArgs(ledge, LedgeDangleEventType.Initiate));
            GameEventManager.Instance.FireEvent(GameEvent.HangOnLedge, m_animCtrl.gameObject,
										new LedgeDangleArgs(ledge, LedgeDangleEventType.Initiate));
		}
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		// While inside a swim trigger, swim rotation is forced off so the hanging pose does not
		// tilt.
		if (m_animCtrl.m_canSwim && m_animCtrl.ActiveSwimTrigger != null)
		{
			m_animCtrl.ForceNonSwimRotation();
		}

		if (!m_inTransition)
		{
			m_animCtrl.MatchHangReachTarget();

			if (m_animCtrl.AllowPullUp)
			{
				if (m_animCtrl.CanPullUp() || m_animCtrl.CanJump())
				{
                    // A threshold of 0.5 means pull-up or jump input is ignored for the first half
                    // of the hang animation.
                    if (m_animCtrl.CurrentStateElapsedPct > m_animCtrl.m_hangPullUpThreshold)
					{
						m_animCtrl.SetAnimFlag("PullUp", true);

						// I don't know why this needs a dangle guarantee, but it does...
						m_animCtrl.StartLedgeDangling();

						// Starting and then ending a dangle closes the ledge state as a dangle
						// would. The Start and Finish events are then sent back to back, so
						// listeners see a full dangle.
						m_animCtrl.EndLedgeHangOrDangle();

						if (m_animCtrl.StartedDangling != null && m_animCtrl.ActiveLedgeTrigger != null)
						{
							var ledge = m_animCtrl.ActiveLedgeTrigger.gameObject;
							m_animCtrl.StartedDangling(m_animCtrl, new LedgeDangleArgs(ledge, LedgeDangleEventType.Start));
                            GameEventManager.Instance.FireEvent(GameEvent.HangOnLedge, m_animCtrl.gameObject,
															new LedgeDangleArgs(ledge, LedgeDangleEventType.Start));
							// Send events for "finish" also so we don't leak dialog or whatever
							// Neither beginning nor end make sense, but Dangle State never 
							// gets tranisitioned to...?
							m_animCtrl.StartedDangling(m_animCtrl, new LedgeDangleArgs(ledge, LedgeDangleEventType.Finish));
                            GameEventManager.Instance.FireEvent(GameEvent.HangOnLedge, m_animCtrl.gameObject,
															new LedgeDangleArgs(ledge, LedgeDangleEventType.Finish));
						}
					}
				}
			}
		}
		return true;
	}

    public override void OnExitTransition()
    {
        base.OnExitTransition();
        m_animCtrl.CorrectLedgeDirectionMismatch();
    }
}
