/*
 * Turns a cause-and-effect system on when a non-skipped actor enters. If m_deactivateOnExit is
 * set, it marks the system completed by trigger exit and turns it off when a non-skipped actor
 * leaves.
 */
using UnityEngine;

//Only Advantage, easy inspector workflow
public class CauseAndEffectTrigger : TriggerBase
{
    public CauseAndEffectSystem m_ceSystem;
    public bool m_deactivateOnExit = true;

    private void Reset()
    {
        m_shape = TriggerBase.TriggerShape.Box;
        m_triggerColor = new Color(0.4f, 0f, 0.25f, 0.4f);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (m_skippedActor)
        {
            return;
        }

        if (m_ceSystem != null)
        {
            m_ceSystem.IsActive = true;
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (m_skippedActor)
        {
            return;
        }

        if (m_deactivateOnExit && m_ceSystem != null)
        {
            // The completion type is set first, so it is already in place when IsActive turns
            // false.
            m_ceSystem.CompletionType = CESCompletionType.TriggerExit;
            m_ceSystem.IsActive = false;
        }
    }
}
