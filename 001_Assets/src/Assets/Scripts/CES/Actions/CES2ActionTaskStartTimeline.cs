/*
 * Sequence action task that activates a CinematicTimelineObject and finishes at once.
 * AddReferences resolves and registers the timeline. DoWork calls Activate and marks the parent
 * action completed without waiting for the timeline to play out.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskStartTimeline : CESActionTask
{
	public CinematicTimelineObject m_cinematicTimeline;		// Timeline to start

	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.StartTimeline; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_timeline_start.png"; }

	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Cinematic) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.StartTimeline); }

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
		DebugTools.BeginProfile("CES2ActionTaskStartTimeline.DoWork");

		// start the timeline
		if(m_cinematicTimeline != null)
		{
			m_cinematicTimeline.Activate();
			// Completion is set only when a timeline is present; with none, the action stays
			// uncompleted.
			m_parent.ActionCompleted = true;
		}

		DebugTools.EndProfile();
	}
}
