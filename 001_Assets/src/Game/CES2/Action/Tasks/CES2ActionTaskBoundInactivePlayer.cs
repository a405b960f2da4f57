/*
 * Adds one player, girl or companion, to the dynamic camera's bounded objects or removes it,
 * optionally easing the change. The easing uses a temporary target that moves between the camera's
 * dynamic look-at point and the player. Init caches the DynamicCamera from the active camera.
 * DoWork compares the requested flags with the camera's m_boundGirlPlayer and
 * m_boundCompanionPlayer to pick the player and the direction, and switches immediately when the
 * curve has no keys. Otherwise it spawns a bounded helper at the look-at point, and DoUpdate moves
 * it along the curve until the last key's time, then unbounds and destroys it.
 */
using System;
using UnityEngine;

public class CES2ActionTaskBoundInactivePlayer : CESActionTask
{
	public bool m_boundGirlToCamera = true;
	public bool m_boundCompanionToCamera = true;
	public AnimationCurve m_boundingLerpCurve;
	/// <summary>
	/// DoWork overwrites this with the chosen player's flag, so the serialized value is not what
	/// decides the direction.
	/// </summary>
	public bool m_registerBoundedObject;
	
	private GameObject m_theSubject;
	/// <summary>
	/// Transform of the temporary helper that DoWork creates and DoUpdate moves and then destroys.
	/// </summary>
	private Transform m_lerpTarget;
	private Timer m_lerpTimer;
	private DynamicCamera m_dynamicCamera;
	
	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.BoundInactivePlayer;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_camera_ignore.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Camera) + "/" +
			CES2Action.GetTaskTypeName(ActionTaskType.BoundInactivePlayer);
	}
	public override void Init(CES2Action parent)
	{
		base.Init(parent);

		CameraManager cameraManager = Game.Acquire<CameraManager>();
		Camera camera = cameraManager.ActiveCamera;
		
		m_dynamicCamera = camera.GetComponent<DynamicCamera>();
	}
	
	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskBoundInactivePlayer.DoUpdate");

		base.DoUpdate();

		if(m_dynamicCamera == null) {
			Logging.LogError("DyanmicCamera was null");
			m_parent.ActionCompleted = true;
			return;
		}

		// m_lerpTimer is created in DoWork only when the curve has keys.
		if(m_lerpTimer.IsTiming())
		{
			
			// The curve is sampled at raw elapsed seconds, not at a fraction, and its output is
			// the blend factor: 0 is the start point and 1 is the end point.
			float lerpT = m_boundingLerpCurve.Evaluate(m_lerpTimer.GetElapsed());

			if(m_registerBoundedObject) {
				// if registering an object return to lookat init
				Vector3 lookatTargetPosition = Vector3.Lerp(m_dynamicCamera.LookatDynamic, m_theSubject.transform.position, lerpT);
				m_lerpTarget.position = lookatTargetPosition;
			}
			else {
				// if releasing an object move to lookat dyanmic
				Vector3 lookatTargetPosition = Vector3.Lerp(m_theSubject.transform.position, m_dynamicCamera.LookatDynamic, lerpT);
				m_lerpTarget.position = lookatTargetPosition;
			}
			
			// The last key's time ends the run; with keys at 0 and 1.5 s, the helper is removed
			// after 1.5 s.
			if(m_lerpTimer.IsRunElapsed(m_boundingLerpCurve[m_boundingLerpCurve.length - 1].time)) {
				m_lerpTimer.StopTiming();
				
				// The helper is unbounded before it is destroyed; when registering, the player
				// takes its place in the same frame.
				m_dynamicCamera.RemoveBoundedObject(m_lerpTarget.gameObject);
				if(m_registerBoundedObject) {
					m_dynamicCamera.AddBoundedObject(m_theSubject);
				}

				UnityEngine.Object.Destroy(m_lerpTarget.gameObject);
				
				m_parent.ActionCompleted = true;
			}
		}
		
		DebugTools.EndProfile();
	}
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskBoundInactivePlayer.DoWork");

		if(m_dynamicCamera == null) {
			Logging.LogError("DyanmicCamera was null");
			m_parent.ActionCompleted = true;
			return;
		}
		
		// Ensure that we don't clash with our own bounding requests
		if(m_boundGirlToCamera != m_dynamicCamera.m_boundGirlPlayer && m_boundCompanionToCamera != m_dynamicCamera.m_boundCompanionPlayer) {
			Logging.LogError("ERROR: Cannot change both player bounding attributes simultaneously");
			m_parent.ActionCompleted = true;
			return;
		}
		else if(m_boundGirlToCamera != m_dynamicCamera.m_boundGirlPlayer) {
			// The choice is written into the parent's subject type, which the lookup below then
			// reads.
			m_parent.m_subjectType = CESSubjectType.Girl;
			m_registerBoundedObject = m_boundGirlToCamera;
		}
		else if(m_boundCompanionToCamera != m_dynamicCamera.m_boundCompanionPlayer) {
			m_parent.m_subjectType = CESSubjectType.Companion;
			m_registerBoundedObject = m_boundCompanionToCamera;
		}
		else { 
			// nothing to do
			m_parent.ActionCompleted = true;
			return;
		}
		
		// Do the actual toggling
		if(m_parent.m_subjectType == CESSubjectType.Girl || m_parent.m_subjectType == CESSubjectType.Companion) {
			m_theSubject = PlayerManager.GetPlayer(m_parent.m_subjectType);
		}
		else {
			Logging.LogError("Invalid subject for BoundInactivePlayer");
			m_parent.ActionCompleted = true;
		}
		if(m_boundingLerpCurve != null && m_boundingLerpCurve.keys.Length > 0) {
			m_lerpTimer = new Timer();
			m_lerpTimer.StartTiming();
			
			
			GamestateManager gameManager = Game.AcquireComponent<GamestateManager>();
			GameObject parent = gameManager.DynamicObjectsContainer;
			
			// The name carries the action and system names so the helper can be traced in the
			// hierarchy.
			GameObject lerpTargetObj = new GameObject("Camera Bound Temp Object ( created by CES Action " + m_parent.m_name + ": " + m_parent.System.name + " )");
			m_lerpTarget = lerpTargetObj.transform;
			m_lerpTarget.parent = parent.transform;
			// Starting at the look-at point means the first frame matches the camera's current
			// framing.
			m_lerpTarget.transform.position = m_dynamicCamera.LookatDynamic;
			
			m_dynamicCamera.AddBoundedObject(lerpTargetObj);
			// When releasing, the player is unbounded right away and the helper carries the
			// framing back toward the look-at point.
			if(!m_registerBoundedObject) {
				m_dynamicCamera.RemoveBoundedObject(m_theSubject);
			}
		}
		else {
			if(m_registerBoundedObject) {
				m_dynamicCamera.AddBoundedObject(m_theSubject);
			}
			else {
				m_dynamicCamera.RemoveBoundedObject(m_theSubject);
			}
			m_parent.ActionCompleted = true;
		}

		DebugTools.EndProfile();
	}
}
