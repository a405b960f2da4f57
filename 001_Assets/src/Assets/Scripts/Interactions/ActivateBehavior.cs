/*
 * Runs an activate interaction. Begin starts a timer and notifies ObjectActivated subscribers.
 * Update ends the interaction after the longer of the approach lerp and the animation, or, for
 * triggers active while interacting, when an interact-stop request arrives.
 */
using UnityEngine;




public class ActivateBehavior : PositionedInteractiveBehavior {
    public delegate void ActivationHandler(ActivateBehavior activator, InteractionArgs args);
    public ActivationHandler ObjectActivated;

    private Timer m_behaviorTimer;
    private float m_animDuration;

    protected override void Awake()
    {
        base.Awake();
        m_behaviorTimer = new Timer();
    }

    protected override void Update()
    {
        base.Update();

        // wait for lerping and animation to finish, then end
        float trigDuration = m_animDuration > 0 ? m_animDuration : m_animCtrl.CurrentAnimationDuration;
        // Example: a 0.5 s lerp, a trigger duration of 0 and a 1.2 s current animation give a 1.2
        // s delay before End.
        float delayTime = Mathf.Max(m_locationLerpTime, trigDuration);

        if (!m_interactiveTrigger.m_activeWhileInteracting  // dont stop toggling on/off
                && m_behaviorTimer.IsRunElapsed(delayTime))
        {
            m_behaviorTimer.StopTiming();
            End();
        }
        else if (m_interactiveTrigger.m_activeWhileInteracting
            && m_animCtrl.InputProxy.IsInteractStopRequested(true))
        {
            End();
        }
    }

    public override bool Begin(GameObject obj, InteractionTrigger trigger)
    {
        if (!base.Begin(obj, trigger))
        {
            return false;
        }

        // A trigger duration that isn't positive makes Update fall back to the current animation
        // length.
        m_animDuration = trigger.m_interactionDuration;
        m_behaviorTimer.StartTiming();

        if (ObjectActivated != null)
        {
            ObjectActivated(this, new InteractionArgs(m_interactiveObject, true));
        }

        Logging.Log("Begin Activate", false);
        return true;
    }

    public override void End()
    {
        base.End();
        EndInteraction();

        Logging.Log("End Activate", false);
    }
}
