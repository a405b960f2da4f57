/*
 * Sequence action task that deactivates a CinematicTimelineObject and finishes at once.
 * AddReferences resolves and registers the timeline. DoWork calls Deactivate and marks the parent
 * action completed in the same call.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskStopTimeline : CESActionTask
{
	public CinematicTimelineObject m_cinematicTimeline;		// Timeline to stop

	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.StopTimeline; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_timeline_stop.png"; }

	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Cinematic) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.StopTimeline); }

	#endregion

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// The result replaces the serialized field, and only a non-null timeline is added to the
		// reference list.
		m_cinematicTimeline = theObject.ValidateCESMapping<CinematicTimelineObject>("m_cinematicTimeline", m_cinematicTimeline);
		if(m_cinematicTimeline) referenceList.Add(new CESReferenceObject(m_cinematicTimeline.gameObject, CESObjectType.Action));
	}

	// Perform deferred action work
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskStopTimeline.DoWork");

		// stop the timeline
		if(m_cinematicTimeline != null)
		{
			m_cinematicTimeline.Deactivate();
			// Completion is set only when a timeline is present; with none, the action stays
			// uncompleted.
			m_parent.ActionCompleted = true;
		}

		DebugTools.EndProfile();
	}
}
