/*
 * Registers a camera zoom task type with its icon and editor category. DoWork only marks the
 * parent action complete, and DoUpdate only calls the base implementation.
 */
using UnityEngine;

public class CES2ActionTaskCameraZoom : CESActionTask
{
	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.CameraZoom;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_camera_zoom.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Camera) + "/" +
			CES2Action.GetTaskTypeName(ActionTaskType.CameraZoom);
	}
	
	public override void DoUpdate()
	{
		base.DoUpdate();
	}

	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskCameraZoom.DoWork");

		// Completes on the first DoWork call, so the action never waits.
		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
