/*
 * Box-shaped trigger that calls Activate on its linked timeline object when a collider enters and
 * the base handling has not marked the actor as skipped.
 */
using UnityEngine;

public class CinematicTimelineTrigger : TriggerBase
{

    public CinematicTimelineObject m_timelineObject;

    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.3f, 0.1f, 0.45f, 0.4f);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (m_skippedActor)
            return;

        if (m_timelineObject != null)
        {
            m_timelineObject.Activate();
        }
    }
}
