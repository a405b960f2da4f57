/*
 * Hangs from a ledge behind the character, turning it around to face the ledge. On top of the base
 * hang entry it starts a reach, turns off wind drift and resets the cumulative turn. Each
 * "EventGrabRotation" animation event toggles DoingReverseLedgeTurn. Because entry resets the
 * flag, the first event starts the turn and the second ends it, fires an Initiate dangle event
 * marked true and resumes path following. Leaving the transition stops the turn, restores wind
 * drift and flips the facing direction.
 */
using UnityEngine;

public class CharacterReverseLedgeHangState : CharacterLedgeHangState
{
    public CharacterReverseLedgeHangState(GameObject obj) : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_animCtrl.SetAnimFlag("Reach", false);
        m_animCtrl.SetAnimFlag("Hang", false);
       
        m_animCtrl.CharController.Bypass = true;

        m_animCtrl.StartLedgeReach();
        m_animCtrl.DoingLedgeReach = true;
        m_animCtrl.AllowWindDrift = false;
        m_animCtrl.DoingReverseLedgeTurn = false;
        m_animCtrl.OverrideSpeed = -1f;
        m_animCtrl.ResetCumulativeTurn();
    }

	public override void OnEnter()
	{
		base.OnEnter();
        m_animCtrl.TurnIsCurrentAnimationState = true;
    }

	public override bool OnUpdate()
	{
		base.OnUpdate();

        if (m_animCtrl.DoingReverseLedgeTurn)
        {
            m_animCtrl.TurnAxis = m_animCtrl.transform.up;
            m_animCtrl.TurnAroundCapsuleCenter = false;
            // While turning, each update rotates about the character's up axis by
            // m_reverseGrabTurnPct, rather than around the capsule center.
            m_animCtrl.Turn(m_animCtrl.m_reverseGrabTurnPct, true, true, false);
        }
        return true;
	}

    public override void OnExitTransition()
    {
        base.OnExitTransition();
        m_animCtrl.DoingReverseLedgeTurn = false;
        m_animCtrl.AllowWindDrift = true;
        // Facing is flipped on exit because the character now faces the other way.
        m_animCtrl.ToggleFacingDirection();
    }

    public override void OnAnimationEventFired(string paramName)
    {
        base.OnAnimationEventFired(paramName);

        switch (paramName)
        {
            case "EventGrabRotation":
                m_animCtrl.DoingReverseLedgeTurn = !m_animCtrl.DoingReverseLedgeTurn;

                if (!m_animCtrl.DoingReverseLedgeTurn)
                {
                    m_animCtrl.FollowPath(true);

					if(m_animCtrl.StartedDangling != null && m_animCtrl.ActiveLedgeTrigger != null)
					{
						var ledge = m_animCtrl.ActiveLedgeTrigger.gameObject;
						m_animCtrl.StartedDangling(m_animCtrl, 
							new LedgeDangleArgs(ledge, LedgeDangleEventType.Initiate, true));
                        GameEventManager.Instance.FireEvent(GameEvent.HangOnLedge, m_animCtrl.gameObject,
														new LedgeDangleArgs(ledge, LedgeDangleEventType.Initiate, true));
					}
                }
                break;
        }
    }
}
