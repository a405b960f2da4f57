/*
 * Sequence action task that tells AudioController to stop the music with a fade-out, and completes
 * in the same call.
 */
using UnityEngine;

public class CES2ActionTaskStopMusic : CESActionTask
{
	public float m_fadeoutDuration = 3.0f;		// Duration of fade out

	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.StopMusic; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_stopmusic.png"; }

	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Audio) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.StopMusic); }

	#endregion

	// perform deferred action work
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskStopMusic.DoWork");

		// Completion is set right after this call, so the action does not wait out the fade, which
		// is 3 seconds by default.
		AudioController.StopMusic(m_fadeoutDuration);
		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
