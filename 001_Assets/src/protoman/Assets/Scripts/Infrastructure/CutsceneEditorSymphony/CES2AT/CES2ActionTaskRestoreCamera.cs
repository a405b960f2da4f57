using UnityEngine;

/// <summary>
/// Transitions the active camera back to DynamicCamera's dynamic settings. The action completes
/// only when the transition controller reports the transition finished.
/// </summary>
public class CES2ActionTaskRestoreCamera : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.RestoreCamera;
	}

	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_camera_restore.png";
	}
	
	public static void ResetCameraRestore() {
		// Clears the static guard. If a restore ends without OnTransitionFinished and this is not
		// called, every later restore is skipped.
		m_isRestoring = false;
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Camera ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.RestoreCamera );
	}

	public AnimationCurve		m_cameraLerpCurve = null;
	private Transform			m_focalTarget = null;
	private bool				m_xextents;
	private bool				m_yextents;
	private DynamicCamera		m_dynamicCamera = null;
	private CameraTransitionController	m_transitionController;
	private AspectRatio		m_aspectRatio = null;
	
	private static bool			m_isRestoring = false; // used to avoid potential double restores executing (that would reset camera transitions with limits, like dog following)
	
	public override void Init(CES2Action parent) {
		base.Init(parent);
		
		// get the camera (just need it for the dynamics of the camera, for restoring to dynamic state)
		Camera theCamera = CameraManager.Instance.ActiveCamera;
		// Components come from the camera that is active at Init time, not at DoWork time.
		m_dynamicCamera = theCamera.GetComponent< DynamicCamera >();
		m_transitionController = theCamera.GetComponent< CameraTransitionController >();
		m_aspectRatio = theCamera.GetComponentInChildren< AspectRatio >();
	}
	
	public override void DoWork() {	
		DebugTools.BeginProfile("CES2ActionTaskRestoreCamera.DoWork");	
	
		// exit out of this task if a restore is already in progress
		if ( m_isRestoring ) {
			Logging.LogWarning( "Double camera restore detected. Ignoring" );
			m_parent.ActionCompleted = true;
			return;
		}
		
		// exit out of this task if there is no camera object to affect
		if ( m_dynamicCamera == null ) {
			Logging.LogError( "DynamicCamera was null" );
			m_parent.ActionCompleted = true;
			return;
		}
		
		// exit out of this task if there is no transition controller to use
		if ( m_transitionController == null ) {
			Logging.LogError( "CameraTransitionManager was null" );
			m_parent.ActionCompleted = true;
			return;
		}
		
		// Set only after the null checks, so an early exit never leaves the guard set.
		m_isRestoring = true;
		
		MIVIRO.CameraInfo newCameraInfo = new MIVIRO.CameraInfo();
		newCameraInfo.m_state		= CameraState.Dynamic;
		newCameraInfo.m_aperture	= m_dynamicCamera.ApertureDynamic;
		newCameraInfo.m_focalSize	= m_dynamicCamera.FocalSizeDynamic;
		newCameraInfo.m_focalLength	= m_dynamicCamera.FocalLengthDynamic;
		// HACK (or feature) Strictly speaking we should convert FOV to 16:9, but accuracy is not important
		// in the DynamicCamera context.  In reality, this is accounting for the 'zoom' of the current camera
		// vs. the zoom of the camera we are transitioning to.  So we must give it the 'equivalent' FOV based
		// on aspect ratio.
		newCameraInfo.m_fov			= m_aspectRatio.ConvertFov( m_dynamicCamera.DynamicFov );	
		
		// preserve extents state
		m_xextents = m_dynamicCamera.m_enforceXExtents;
		m_yextents = m_dynamicCamera.m_enforceYExtents;
		// Extents are disabled for the whole transition and restored from the saved values in
		// OnTransitionFinished.
		m_dynamicCamera.EnforceXExtents = false;
		m_dynamicCamera.EnforceYExtents = false;

		// Subscribed before TransitionTo so a transition that finishes immediately still reaches
		// the handler.
		m_transitionController.TransitionFinishedOccurred += OnTransitionFinished;
		
		m_transitionController.TransitionTo( newCameraInfo, m_cameraLerpCurve );
		
		DebugTools.EndProfile();
	}
	
	public void OnTransitionFinished() {
		// Unsubscribed first so later transitions on the same controller do not call back into
		// this task.
		m_transitionController.TransitionFinishedOccurred -= OnTransitionFinished;

		// restore the extent state of our Dynamic object 
		m_dynamicCamera.m_enforceXExtents = m_xextents;
		m_dynamicCamera.m_enforceYExtents = m_yextents;
		
		m_isRestoring = false;
		m_parent.ActionCompleted = true;
	}
}
