/*
 * Sets its parent event's triggered flag when a chosen cinematic timeline fires an event whose
 * parameter name equals m_cinematicEventParam. AddReferences resolves the timeline through the
 * owning object, Init subscribes to its CinematicEventFired and Term removes that handler.
 * Matching uses the name string only; m_cinematicEventParamID takes no part in the check.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2EventTaskTimelineEvent : CESEventTask
{
    public CinematicTimelineObject      m_cinematicTimeline;
    /// <summary>
    /// Compared with args.m_paramName by ordinary string equality, so case and spacing must match
    /// exactly, and a null here matches only a null name.
    /// </summary>
    public string                       m_cinematicEventParam;
    public int                          m_cinematicEventParamID;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.TimelineEvent;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_timeline.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
            CES2Event.GetTaskTypeName(EventTaskType.TimelineEvent);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_cinematicTimeline = theObject.ValidateCESMapping<CinematicTimelineObject>("m_cinematicTimeline", m_cinematicTimeline);
        if (m_cinematicTimeline)
        {
            referenceList.Add(new CESReferenceObject(m_cinematicTimeline.gameObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);

        // With no timeline nothing is subscribed and the task cannot trigger.
        if (m_cinematicTimeline != null)
        {
            m_cinematicTimeline.CinematicEventFired += new CinematicTimelineObject.CinematicEventHandler(OnEventFired);
        }
    }

    public override void Term()
    {
        if (m_cinematicTimeline)
        {
            m_cinematicTimeline.CinematicEventFired -= new CinematicTimelineObject.CinematicEventHandler(OnEventFired);
        }
    }

    void OnEventFired(CinematicTimelineObject timeline, CinematicEventArgs args)
    {
        if (m_parent.IsSystemActive && m_parent.IsActivated && timeline == m_cinematicTimeline &&
            args.m_paramName == m_cinematicEventParam)
        {
            m_parent.EventTriggered = true;
        }
    }
}
