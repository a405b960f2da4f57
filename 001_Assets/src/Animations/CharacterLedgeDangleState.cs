using UnityEngine;

/// <summary>
/// Hanging from a ledge. Each frame it chooses between pull-up, drop, and treading or drowning when
/// the ledge is underwater.
/// </summary>
public class CharacterLedgeDangleState : CharacterAnimState
{
    public CharacterLedgeDangleState(GameObject obj) : base(obj)
	{
	}

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

		m_animCtrl.StartLedgeDangling();
		m_animCtrl.CharController.CheckSliding = true;

		if (m_animCtrl.m_usesWind)
		{
			m_animCtrl.SetAnimFlag("Hunker", false);
			m_animCtrl.IsHunkeringDown = false;
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_animCtrl.IsDangling = true;

		// in case we enter here from fall_jump
		m_animCtrl.OnSwimTransition(false, 0f, true);

		if (m_animCtrl.m_canBackslide)
		{
			m_animCtrl.StopBackslideDelayTimer();
			m_animCtrl.SetAnimFlag("Backsliding", false);
		}

		if (m_animCtrl.m_usesGroundConditions)
		{
			// cancel out any weighting we have here. extra hands don't need to report in
			m_animCtrl.SetAnimFloat("GroundCondition", 0.0f);
		}

		// The global HangOnLedge event fires only when StartedDangling has subscribers and a ledge
		// is active.
		if (m_animCtrl.StartedDangling != null && m_animCtrl.ActiveLedgeTrigger != null)
		{
			var ledge = m_animCtrl.ActiveLedgeTrigger.gameObject;
			m_animCtrl.StartedDangling(m_animCtrl, new LedgeDangleArgs(ledge, LedgeDangleEventType.Start));
            GameEventManager.Instance.FireEvent(GameEvent.HangOnLedge, m_animCtrl.gameObject,
													new LedgeDangleArgs(ledge, LedgeDangleEventType.Start));
		}
	}

	public override bool OnUpdate()
	{
        base.OnUpdate();
		m_animCtrl.ResetJumpApex();

        // While blending, the active state runs pushback and an incoming state keeps the hands on
        // the hang target.
        if (m_inTransition)
        {
            if (m_isActive)
            {
                if (m_animCtrl.LedgePushBack)
                {
                    m_animCtrl.PushBackFromLedge();
                }
            }
            else
            {
                m_animCtrl.MatchHangReachTarget();
            }
        } else if (!m_inTransition)
		{
			m_animCtrl.CorrectLedgeDirectionMismatch();

			// Once Drop is set the hands stop tracking the ledge, so the drop is not held back.
			if(!m_animCtrl.GetAnimFlag("Drop"))
			{
				m_animCtrl.MatchHangReachTarget();
			}

			// do we want to set pull up here before checking for other conditions?
			// if they are active we're ending the dangle anyway so it shouldn't matter
			if (m_animCtrl.AllowPullUp && (m_animCtrl.CanPullUp() || m_animCtrl.CanJump()))
			{
				// Pull-up wins over drop when both inputs are present.
				m_animCtrl.SetAnimFlag("PullUp", true);
			}
			else if (m_animCtrl.CanDrop())
			{
				m_animCtrl.SetAnimFlag("Drop", true);
				m_animCtrl.SetAnimFlag("Hang", false);

				// Kept, together with the regrab ban timer, so the same ledge is not grabbed again
				// at once.
				m_animCtrl.PreviousLedgeDrop = m_animCtrl.ActiveLedgeTrigger;
				m_animCtrl.HangTargetObject = null;
				m_animCtrl.LedgePushBack = true;

				m_animCtrl.SetJumpVelocities();
				// Drop speed is scaled, e.g. vertical speed 4 with factor 0.5 gives 2.
				m_animCtrl.TrajectoryVelocityY = m_animCtrl.VerticalSpeed * m_animCtrl.m_ledgeDropDownFactor;
				m_animCtrl.StartLedgeRegrabBanTimer();

				m_animCtrl.CharController.Bypass = true;
				m_animCtrl.AllowReaching = false;
				m_animCtrl.Unparent();
			
				if(m_animCtrl.ActiveLedgeTrigger != null)
				{
					var ledge = m_animCtrl.ActiveLedgeTrigger.gameObject;
                    GameEventManager.Instance.FireEvent(GameEvent.HangOnLedge, m_animCtrl.gameObject,
													new LedgeDangleArgs(ledge, LedgeDangleEventType.Drop));
				}
			} else if (m_animCtrl.ActiveLedgeIsUnderWater)
			{
				m_animCtrl.AllowReaching = false;
				m_animCtrl.HangTargetObject = null;

				// If this is not a drown-only ledge, then we should get pushed
				// back and have a chance to swim out
				bool drownOnly = m_animCtrl.ActiveSwimOrDrownTrigger.m_drowningOnly;
				if(!drownOnly)
				{
					m_animCtrl.LedgePushBack = true;
				}

				m_animCtrl.SetAnimFlag(drownOnly ? "Drown" : "LedgeTread", true);
				m_animCtrl.Unparent();
			}
			// Make sure we don't aim back down after hitting a ledge
			else if (m_animCtrl.m_canSwim && m_animCtrl.ActiveSwimTrigger != null)
			{
				m_animCtrl.ForceNonSwimRotation();
			}
		}
		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();

		if (m_animCtrl.m_canBackslide)
		{
			m_animCtrl.StopBackslideDelayTimer();
			m_animCtrl.SetAnimFlag("Backsliding", false);
		}

		m_animCtrl.DoingLedgeReach = false;
		m_animCtrl.IsDangling = false;

		// Finish is sent only under the same conditions as Start, so listeners see matched pairs.
		if (m_animCtrl.StartedDangling != null && m_animCtrl.ActiveLedgeTrigger != null)
		{
			var ledge = m_animCtrl.ActiveLedgeTrigger.gameObject;
			m_animCtrl.StartedDangling(m_animCtrl, new LedgeDangleArgs(ledge, LedgeDangleEventType.Finish));
            GameEventManager.Instance.FireEvent(GameEvent.HangOnLedge, m_animCtrl.gameObject,
													new LedgeDangleArgs(ledge, LedgeDangleEventType.Finish));
		}
	}

	public override void OnExit()
	{
		base.OnExit();

		// Need this to happen after dangling, cause swimming is "inside" dangling...
		m_animCtrl.EndLedgeHangOrDangle();
	}
}
