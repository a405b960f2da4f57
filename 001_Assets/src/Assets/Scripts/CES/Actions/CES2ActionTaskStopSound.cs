/*
 * Sequence action task that stops one audio item by its id through AudioController.
 */
using UnityEngine;

public class CES2ActionTaskStopSound : CESActionTask
{
	public string m_audioItemId;		// Audio item id to stop

	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.StopSound; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_stopsound.png"; }
	
	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Audio) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.StopSound); }
	
	#endregion

	// perform deferred action work
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskStopSound.DoWork");

		AudioController.Stop(m_audioItemId);
		// The action is marked completed straight away, whatever the stop call did with the id.
		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
