/*
 * Starts a shake on the active camera's CameraShake component with the configured curve, then
 * completes in the same call. A missing camera manager or camera completes the action silently. A
 * missing CameraShake component logs an error first.
 */
using UnityEngine;

public class CES2ActionTaskCameraShake : CESActionTask
{
	public AnimationCurve m_cameraShakeCurve;
	
	
	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.ShakeCamera;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_camera_shake.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Camera) + "/" +
			CES2Action.GetTaskTypeName(ActionTaskType.ShakeCamera);
	}
	
	public override void DoWork()
	{
		CameraManager cameraManager = Game.Acquire<CameraManager>();
		if(cameraManager == null) {
			m_parent.ActionCompleted = true;
			return;
		}

		DebugTools.BeginProfile("CES2ActionTaskCameraShake.DoWork");

		GameObject camera = cameraManager.ActiveCameraObject;
		
		if(camera != null) {
			CameraShake shaker = camera.GetComponent<CameraShake>();
			if(shaker == null) {
				Logging.LogError("CameraShake script component is not attached to the active camera: " + camera.name);
				m_parent.ActionCompleted = true;
				return;
			}
			
			// The component runs the shake, so this action does not wait for it to finish.
			shaker.Shake(m_cameraShakeCurve);
		}
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
