/*
 * Sends a string notification to a chosen cinematic timeline object and completes in the same
 * call. The timeline reference is re-validated through the owning object when references are
 * gathered.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskNotifyTimeline : CESActionTask
{
    public CinematicTimelineObject  m_cinematicTimeline;
    public string                   m_cinematicNotifyParam;
    public int                      m_cinematicNotifyParamID = 0; 

    public override ActionTaskType GetTaskType() { return ActionTaskType.NotifyTimeline; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_timeline.png"; }
    public static string GetCategorizedType()
    {
        return (CES2Object.GetTaskCategoryName(CESTaskCategory.Cinematic) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.NotifyTimeline));
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        // The mapped result replaces the field, and only a non-null timeline is added to the
        // reference list.
        m_cinematicTimeline = theObject.ValidateCESMapping<CinematicTimelineObject>("m_cinematicTimeline", m_cinematicTimeline);
        if (m_cinematicTimeline)
        {
            referenceList.Add(new CESReferenceObject(m_cinematicTimeline.gameObject, CESObjectType.Action));
        }
    }
    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskNotifyTimeline.DoWork");

        // The point of this function is to send a notification to a designated
        // cinematic timeline object.
        if (m_cinematicTimeline != null)
        {
            // Completion is set only inside this check, so with no timeline assigned DoWork
            // returns without marking the action completed.
            m_cinematicTimeline.OnNotify(m_cinematicNotifyParam);
            m_parent.ActionCompleted = true;
        }
        DebugTools.EndProfile();
    }
}
