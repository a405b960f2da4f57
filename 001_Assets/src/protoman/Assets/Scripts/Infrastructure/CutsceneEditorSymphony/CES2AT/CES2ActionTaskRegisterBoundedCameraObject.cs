using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adds the subject to, or removes it from, DynamicCamera's bounded objects. With a non-empty
/// curve, a temporary helper object is moved along m_boundingLerpCurve to blend the change.
/// </summary>
public class CES2ActionTaskRegisterBoundedCameraObject : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.RegisterBoundedCameraObject;
	}

	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_camera_bounded.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Camera ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.RegisterBoundedCameraObject );
	}
	
	public override void AddReferences( CES2Object theObject, ref List< CESReferenceObject > referenceList ) {
		m_boundToCameraSpace = theObject.ValidateCESMapping( "m_boundToCameraSpace", m_boundToCameraSpace );
		if ( m_boundToCameraSpace ) {
			referenceList.Add( new CESReferenceObject( m_boundToCameraSpace, CESObjectType.Action ) );
		}
	}

	public GameObject		m_boundToCameraSpace;
	public AnimationCurve 	m_boundingLerpCurve;
	public bool				m_registerBoundedObject = false;
	
	private GameObject 		m_theSubject = null;
	private Transform		m_lerpTarget = null;
	private Timer			m_lerpTimer = null;
	private DynamicCamera 	m_dynamicCamera = null;
	
	public override void Init(CES2Action parent) {
		base.Init(parent);

		if ( m_parent.m_subjectType == CESSubjectType.Other ) {
			m_theSubject = m_boundToCameraSpace;
		} else {
			m_theSubject = PlayerManager.GetPlayer( m_parent.m_subjectType );
		}

		CameraManager cameraManager = Game.Acquire< CameraManager >();
		ZoneCamera camera = cameraManager.MasterCamera;
		m_dynamicCamera = camera.GetComponent< DynamicCamera >();
	}

	public override void DoUpdate() {
		DebugTools.BeginProfile("CES2ActionTaskRegisterBoundedCameraObject.DoUpdate");
		
		base.DoUpdate();
		
		if ( m_dynamicCamera == null ) {
			Logging.LogError( "DynamicCamera was null" );
			m_parent.ActionCompleted = true;
			return;
		}		
		
		// only perform the lerping if the lerpTimer is running
		if ( m_lerpTimer.IsTiming() ) {
			// evaluate the lerp curve to walk along the curve
			float delta = m_boundingLerpCurve.Evaluate( m_lerpTimer.GetElapsed() );
			if ( m_registerBoundedObject ) {
				// When registering, the helper moves from the camera look-at point toward the
				// subject. A curve value of 0 gives the look-at point and 1 gives the subject
				// position.
				Vector3 lerpTargetPos = Vector3.Lerp( m_dynamicCamera.LookatDynamic, m_theSubject.transform.position, delta );
				m_lerpTarget.position = lerpTargetPos;
			} else {
				// When removing, the helper moves the other way, from the subject back toward the
				// look-at point.
				Vector3 lerpTargetPos = Vector3.Lerp( m_theSubject.transform.position, m_dynamicCamera.LookatDynamic, delta );
				m_lerpTarget.position = lerpTargetPos;
			}

			// if the lerpTimer is at least as long as the curve has time, we're done and move to the next state
			if ( m_lerpTimer.IsRunElapsed( m_boundingLerpCurve[ m_boundingLerpCurve.length - 1 ].time ) ) {
				m_lerpTimer.StopTiming();
				// The helper is unbound before the subject is bound, and destroyed only after it
				// has been unbound.
				m_dynamicCamera.RemoveBoundedObject( m_lerpTarget.gameObject );
				if (m_registerBoundedObject) {
					m_dynamicCamera.AddBoundedObject( m_theSubject );
				}				
				
				Object.Destroy( m_lerpTarget.gameObject );
				m_parent.ActionCompleted = true;
			}
		}		
		
		DebugTools.EndProfile();
	}
	
	public override void DoWork() {
		// With no subject the action completes without touching the camera.
		if ( m_theSubject == null ) {
			m_parent.ActionCompleted = true;
			return;
		}
		
		if ( m_dynamicCamera == null ) {
			Logging.LogError( "DynamicCamera was null" );
			m_parent.ActionCompleted = true;
			return;
		}
		
		DebugTools.BeginProfile("CES2ActionTaskRegisterBoundedCameraObject.DoWork");
		
		// perform curve-driven lerping over to the location of the object being bound to the camera space
		if ( ( m_boundingLerpCurve != null ) && ( m_boundingLerpCurve.keys.Length > 0 ) ) {					
			// setup our timer for the lerp
			m_lerpTimer = new Timer();
			// The elapsed time is used as curve time, so the curve's x axis is in seconds. A last
			// key at 1.5 gives a 1.5 second blend.
			m_lerpTimer.StartTiming();
			
			GamestateManager gamestateManager = Game.AcquireComponent< GamestateManager >();
			GameObject container = gamestateManager.DynamicObjectsContainer;
			
			// create the temporary GameObject to be the target of the lerp
			GameObject newGameObject = new GameObject( "Camera Bound Temp Object ( created by CES Action " + m_parent.m_name + ": " + m_parent.System.name + " )" );
			m_lerpTarget = newGameObject.transform;
			// Parented under the dynamic objects container. DoUpdate destroys it when the blend
			// ends.
			m_lerpTarget.parent = container.transform;
			// Starts at the current look-at point so binding it causes no jump.
			m_lerpTarget.transform.position = m_dynamicCamera.LookatDynamic;
			
			// bind the helper object to the camera, overrides position single pursuit of this particular object
			m_dynamicCamera.AddBoundedObject( newGameObject );
			if ( m_registerBoundedObject == false ) {
				// When removing, the subject is dropped now and the helper stands in for it during
				// the blend.
				m_dynamicCamera.RemoveBoundedObject( m_theSubject );
			} 				
		} else {
			// not doing any blending, just register or remove objects with DynamicCamera
			if ( m_registerBoundedObject ) {
				m_dynamicCamera.AddBoundedObject( m_theSubject );
			} else {
				m_dynamicCamera.RemoveBoundedObject( m_theSubject );
			}
			// Without a usable curve the change is immediate and the action completes in this
			// call.
			m_parent.ActionCompleted = true;	
		}	
		
		DebugTools.EndProfile();
	}
}
