/*
 * Turns enforcement of the dynamic camera's X and Y extents on or off, then completes at once.
 * Init caches the DynamicCamera from the active camera object, and DoWork copies both flags onto
 * it. When both flags are off, it also fires CameraExtentsReached once for the girl and once for
 * the companion, with zero vectors and both flags false.
 */
using UnityEngine;

public class CES2ActionTaskCameraExtents : CESActionTask
{

	public bool m_enforceXExtents = true;
	public bool m_enforceYExtents = true;
	
	private DynamicCamera m_dynamicCamera;
	
	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.CameraExtents;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_camera_extents.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Camera) + "/" +
			CES2Action.GetTaskTypeName(ActionTaskType.CameraExtents);
	}
	public override void Init(CES2Action parent)
	{
		base.Init(parent);

		CameraManager cameraManager = Game.Acquire<CameraManager>();
		GameObject camera = cameraManager.ActiveCameraObject;
		
		m_dynamicCamera = camera.GetComponent<DynamicCamera>();
	}
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskCameraExtents.DoWork");

		if(m_dynamicCamera == null) {
			Logging.LogError("DynamicCamera was null");
			m_parent.ActionCompleted = true;
			return;
		}

		m_dynamicCamera.m_enforceXExtents = m_enforceXExtents;
		m_dynamicCamera.m_enforceYExtents = m_enforceYExtents;
		
		// Super Primitive way of maintaining the baseline camera extents
		if(!m_enforceXExtents && !m_enforceYExtents) {
			// Both events name the camera object as sender.
			GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, m_dynamicCamera.gameObject,
				new PlayerExtentsArgs(PlayerManager.GetPlayer(ActorType.Girl), new Vector2(0, 0), new Vector2(0, 0), false, false));
			GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, m_dynamicCamera.gameObject,
				new PlayerExtentsArgs(PlayerManager.GetPlayer(ActorType.Companion), new Vector2(0, 0), new Vector2(0, 0), false, false));
		}
		
		// The action completes in this call whether or not the events were fired.
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
