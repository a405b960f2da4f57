/*
 * Blends the camera from one camera setup to another along a curve. TransitionTo records the new
 * target, switches the dynamic and locked camera components to calculating values only, and starts
 * a timer. Each frame, Update computes both poses and interpolates position, rotation, field of
 * view and depth-of-field settings by the curve value, then calls Cleanup once finished. Cleanup
 * hands control back to the camera component the finished setup uses, restores depth-of-field
 * focus and fires the one-shot finished callback. Reset runs at Start and on zone activation and
 * rebuilds both setups as dynamic from the DynamicCamera's current values.
 */
using UnityEngine;

public class CameraTransitionController : MonoBehaviour
{
	public delegate void TransitionFinishedHandler();

	/// <summary>
	/// This is a one-shot callback: OnComplete invokes it and then clears it, so subscribers must
	/// add themselves again for each transition.
	/// </summary>
	public TransitionFinishedHandler TransitionFinishedOccurred;
	public Camera m_camera;
	public Vector3 m_shakePositionOffset;
	public Vector3 m_shakeRotationOffset;
	/// <summary>
	/// These hold the shake offsets applied last frame, which are subtracted before the new ones
	/// are added so that shake does not accumulate.
	/// </summary>
	private Vector3 m_shakePositionOffsetPrev;
	private Vector3 m_shakeRotationOffsetPrev;
	
	private AnimationCurve m_curve;
	private MIVIRO.CameraInfo m_cameraFrom;
	private MIVIRO.CameraInfo m_cameraTo;
	private Transform m_focalTarget;
	private bool m_cancelled = false;
	private Timer m_transitionTimer = new Timer();
	private float m_maxTime = 1.0f;
	private Transform m_mainTransform;

	private DynamicCamera m_dynCamera;
	private LockedCamera m_lockedCamera;
	private Camera m_mainCamera;
	private DepthOfField34[] m_dofs;
	private AspectRatio m_aspectRatio;
	private Transform m_girlTransform;

	public void Start()
	{
		Reset();
	}

	private void OnEnable()
	{
		GameEventManager.Instance.Subscribe(OnZoneActivated, GameEvent.ZoneActivated);
	}
	
	private void OnDisable()
	{
		GameEventManager.Instance.Unsubscribe(OnZoneActivated, GameEvent.ZoneActivated);
	}

	public void TransitionTo(MIVIRO.CameraInfo info, AnimationCurve curve)
	{
		//Detect double cameras.
		if(m_cameraTo.m_state == CameraState.Dynamic && info.m_state == CameraState.Dynamic)
		{
			OnComplete();
			Logging.LogWarning("Double camera restore detected");
			return;
		}

		// The previous target becomes the starting setup, so a new transition begins from the
		// setup the last one was heading to.
		m_cameraFrom = m_cameraTo;
		
		m_cameraTo = info;
		m_curve = curve;
		m_maxTime = 1.0f;
		// The duration is the time of the curve's last key, for example 1.5 for keys at 0 and 1.5.
		// An empty curve keeps 1 second.
		if(m_curve.length > 0) {
			m_maxTime = m_curve.keys[m_curve.length-1].time;
		}

		m_dofs = new DepthOfField34[] { 
			m_camera.GetComponent<DepthOfField34>(),
			m_camera.GetComponentInChildren<DepthOfField34>(),
		};

		m_mainTransform = m_camera.transform;

		// A running transition is stopped and cleaned up as if its target had been reached, which
		// also fires and clears the callback before the new blend starts.
		if(m_transitionTimer.IsTiming()) {
			
			// Stop any running transition if we want to start a new one
			m_transitionTimer.StopTiming();
			
			// Complete the previous transition
			MIVIRO.CameraInfo prevInfo = m_cameraFrom;
			
			Cleanup(prevInfo);
		}
		
		m_transitionTimer.StartTiming();
		
		m_dynCamera = m_camera.GetComponent<DynamicCamera>();
		// Both camera components are set to CalculateValuesOnly for the blend. Cleanup turns it
		// off only for the component that matches the finished setup's state.
		m_dynCamera.CalculateValuesOnly = true;

		m_lockedCamera = m_camera.GetComponent<LockedCamera>();
		
		// The locked-to-target easing state is seeded so the from pose continues from the locked
		// camera's current locks and the to pose starts from the camera's present position.
		if(m_cameraFrom.m_state == CameraState.LockedToTarget) {
			m_cameraFrom.m_prevPositionLock = m_lockedCamera.PositionLock;
			m_cameraFrom.m_prevLookatLock = m_lockedCamera.LookatLock;
		}

		if(m_cameraTo.m_state == CameraState.LockedToTarget) {
			m_cameraTo.m_prevLookatLock = m_cameraTo.m_lookat.position;
			m_cameraTo.m_prevPositionLock = m_mainTransform.position;
		}

		if(m_cameraTo.m_state == CameraState.LockedToPosition) {
			m_lockedCamera.LockCamera = m_cameraTo.m_transform;
		}

		m_lockedCamera.CalculateValuesOnly = true;

		m_girlTransform = Game.AcquireComponent<GamestateManager>().GetPlayer(ActorType.Girl).transform;

		if((Object)m_cameraTo.m_focusTarget == null) {
			m_cameraTo.m_focusTarget = m_girlTransform;
		}

		if((Object)m_cameraFrom.m_focusTarget == null) {
			m_cameraFrom.m_focusTarget = m_girlTransform;
		}

		// When either setup focuses on something other than the girl, a temporary FocusOnMe object
		// becomes the focus of both depth-of-field components. Update moves it between the two
		// targets, and Cleanup destroys it.
		if(m_cameraFrom.m_focusTarget != m_girlTransform || m_cameraTo.m_focusTarget != m_girlTransform) {
			GameObject obj = new GameObject("FocusOnMe");
			m_focalTarget = obj.transform;
			m_focalTarget.parent = m_dofs[0].transform;
			m_focalTarget.position = m_dofs[0].objectFocus.position;
			m_dofs[0].objectFocus = m_focalTarget;
			m_dofs[1].objectFocus = m_focalTarget;
		}
		else {
			info.m_focusTarget = m_girlTransform;
		}

		if(info.m_lerpSpeed <= 0) {
			info.m_lerpSpeed = m_lockedCamera.m_lerpSpeed;
		}
		
		// The starting pose is captured so that a from setup without its own transform blends from
		// where the camera is now.
		m_cameraFrom.m_initPosition = m_mainTransform.position;
		m_cameraFrom.m_initRotation = m_mainTransform.rotation;
	}

	public void Update()
	{
		if(m_cancelled) {
			return;
		}

		if(m_transitionTimer.IsTiming()) {

			float time = 1.0f;
			if(m_curve != null) {
				if(m_curve.length > 0) {
					// The curve is sampled at the elapsed seconds. Example: a linear curve from
					// (0,0) to (2,1) gives 0.25 after 0.5 seconds. With no curve the blend is 1
					// and the transition ends this frame.
					time = Mathf.Clamp01(m_curve.Evaluate(m_transitionTimer.GetElapsed()));
				}
			}

			Vector3 fromPos = m_cameraFrom.m_transform ? m_cameraFrom.m_transform.position : m_cameraFrom.m_initPosition;
			Quaternion fromRot = m_cameraFrom.m_transform ? m_cameraFrom.m_transform.rotation : m_cameraFrom.m_initRotation;

			// A locked-to-target pose eases its look point and its position toward the target plus
			// offsets, keeping the eased values in the setup for the next frame. If the look
			// target is gone, the timer stops without Cleanup.
			if(m_cameraFrom.m_state == CameraState.LockedToTarget) {
				if(!m_cameraFrom.m_lookat) {
					m_transitionTimer.StopTiming();
					return;
				}
				Vector3 lookatTarget = m_cameraFrom.m_lookat.position + m_cameraFrom.m_offsetLookat;
				Vector3 prev = Vector3.Lerp(m_cameraFrom.m_prevLookatLock, lookatTarget, Time.deltaTime * m_cameraFrom.m_lerpSpeed);
				m_cameraFrom.m_prevLookatLock = prev;
				
				Vector3 posTarget = m_cameraFrom.m_offsetPosition + lookatTarget;
				prev = Vector3.Lerp(m_cameraFrom.m_prevPositionLock, posTarget, Time.deltaTime * m_cameraFrom.m_lerpSpeed);
				m_cameraFrom.m_prevPositionLock = prev;
				
				fromPos = prev;
				fromRot = Quaternion.LookRotation(m_cameraFrom.m_prevLookatLock - prev);
			}
			else if(m_cameraFrom.m_state == CameraState.Dynamic) {

				fromPos = m_dynCamera.PositionDynamic;
				fromRot = m_dynCamera.RotationDynamic;
			}

			// Convert fovs from the common one we use 
			if(m_cameraFrom.m_fov == 0) {

				m_cameraFrom.m_fov = m_aspectRatio.ConvertFov(m_camera.fieldOfView);
			}
				
			if(m_cameraFrom.m_focalSize == 0) {
				m_cameraFrom.m_focalSize = 0.01f;
			}

			Vector3 toPos = m_cameraTo.m_transform ? m_cameraTo.m_transform.position : m_cameraTo.m_initPosition;
			Quaternion toRot = m_cameraTo.m_transform ? m_cameraTo.m_transform.rotation : m_cameraTo.m_initRotation;

			if(m_cameraTo.m_state == CameraState.LockedToTarget) {			
				Vector3 lookatTarget = m_cameraTo.m_lookat.position + m_cameraTo.m_offsetLookat;
				Vector3 prev = Vector3.Lerp(m_cameraTo.m_prevLookatLock, lookatTarget, Time.deltaTime * m_cameraTo.m_lerpSpeed);
				m_cameraTo.m_prevLookatLock = prev;
				
				Vector3 posTarget = m_cameraTo.m_offsetPosition + lookatTarget;
				prev = Vector3.Lerp(m_cameraTo.m_prevPositionLock, posTarget, Time.deltaTime * m_cameraTo.m_lerpSpeed);
				m_cameraTo.m_prevPositionLock = prev;
				
				toPos = prev;
				toRot = Quaternion.LookRotation(m_cameraTo.m_prevLookatLock - prev);
			}
			else if(m_cameraTo.m_state == CameraState.Dynamic) {

				toPos = m_dynCamera.PositionDynamic;
				toRot = m_dynCamera.RotationDynamic;

				// A dynamic target refreshes its fov every frame, so the blend follows the
				// DynamicCamera's fov as it changes.
				m_cameraTo.m_fov = m_aspectRatio.ConvertFov(m_dynCamera.DynamicFov);
			}

			if(m_cameraTo.m_fov == 0) {

				m_cameraTo.m_fov = m_aspectRatio.ConvertFov(m_camera.fieldOfView);
			}

			m_mainTransform.position = Vector3.Lerp(fromPos, toPos, time);
			m_mainTransform.rotation = Quaternion.Lerp(fromRot, toRot, time);
			
			if(m_aspectRatio == null) {
				Logging.LogError("Cannot set adjusted fov, can't find AspectRatio component");
			}
			else {
				float fov = Mathf.Lerp(m_cameraFrom.m_fov, m_cameraTo.m_fov, time);
				m_aspectRatio.AdjustFovRaw(fov);
			}

			for(int i = 0; i < m_dofs.Length; i++) {
				DepthOfField34 dof = m_dofs[i];
				if(dof == null) {
					continue;
				}
				
				// A null focus target logs an error and breaks the loop, which skips the aperture
				// and focal settings for this component and any later ones.
				if(m_cameraFrom.m_focusTarget != m_girlTransform || m_cameraTo.m_focusTarget != m_girlTransform) {
					if(m_focalTarget != null) {

						if(m_cameraFrom.m_focusTarget == null) {
							Logging.LogError("CameraFrom focus target is null.");
							break;
						}

						if(m_cameraTo.m_focusTarget == null) {
							Logging.LogError("CameraTo focus target is null.  Should the camera be focusing on a new target?");
							break;
						}

						m_focalTarget.position = Vector3.Lerp(m_cameraFrom.m_focusTarget.position, m_cameraTo.m_focusTarget.position, time);
					}
				}
				
				// Each depth-of-field value blends only when both setups give a positive value;
				// otherwise the component keeps its current setting.
				if(m_cameraFrom.m_aperture > 0 && m_cameraTo.m_aperture > 0) {
					dof.smoothness = DepthOfField34.ApertureToSmoothness(Mathf.Lerp(m_cameraFrom.m_aperture, m_cameraTo.m_aperture, time));
				}
				
				if(m_cameraFrom.m_focalSize > 0 && m_cameraTo.m_focalSize > 0) {
					dof.focalSize = Mathf.Lerp(m_cameraFrom.m_focalSize, m_cameraTo.m_focalSize, time);
				}

				if(m_cameraFrom.m_focalLength > 0 && m_cameraTo.m_focalLength > 0) {
					dof.focalZDistance = Mathf.Lerp(m_cameraFrom.m_focalLength, m_cameraTo.m_focalLength, time);
				}
			}
			
			// The transition ends when the curve's duration has elapsed or the blend reaches 1,
			// whichever comes first.
			if(m_transitionTimer.IsRunElapsed(m_maxTime) || time >= 1.0f) {
				// the transition is complete
				m_transitionTimer.StopTiming();
				MIVIRO.CameraInfo newActive = m_cameraTo;
				
				Cleanup(newActive);
			}
			
			// While the dynamic camera only calculates values, this controller applies the public
			// shake offsets itself, replacing last frame's offset with the new one.
			if(m_dynCamera.CalculateValuesOnly) {
				m_mainTransform.position += -m_shakePositionOffsetPrev + m_shakePositionOffset;
				m_mainTransform.Rotate(-m_shakeRotationOffsetPrev);
				m_mainTransform.Rotate(m_shakeRotationOffset);
				m_shakePositionOffsetPrev = m_shakePositionOffset;
				m_shakeRotationOffsetPrev = m_shakeRotationOffset;
			}

		}
	}

	private void Cleanup(MIVIRO.CameraInfo complete)
	{
		if(complete.m_state == CameraState.Dynamic) {

			m_dynCamera.CalculateValuesOnly = false;
		}
		else {
			// For a locked setup, the locked camera receives the finished target, offsets and lerp
			// speed before it resumes.
			m_lockedCamera.LockTarget = complete.m_lookat != null ? complete.m_lookat.gameObject : null;
			m_lockedCamera.OffsetLookat = complete.m_offsetLookat;
			m_lockedCamera.OffsetPosition = complete.m_offsetPosition;
			m_lockedCamera.m_lerpSpeed = complete.m_lerpSpeed;
			m_lockedCamera.CalculateValuesOnly = false;
		}
		
		if(m_focalTarget != null) {
			
			GameObject activeCamera = CameraManager.Instance.ActiveCameraObject;
			DepthOfField34 dof = activeCamera.GetComponent<DepthOfField34>();
			dof.objectFocus = complete.m_focusTarget;

			Destroy(m_focalTarget.gameObject);
		}
		
		OnComplete();
	}
	
	private void OnComplete()
	{
		if (TransitionFinishedOccurred != null)
		{
			TransitionFinishedOccurred();
			TransitionFinishedOccurred = null;
		}
	}

	public void OnZoneActivated(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		Reset();
	}
	
	public bool Cancelled { set { m_cancelled = value; } }
		
	public void Reset()
	{
		m_dynCamera = GetComponent<DynamicCamera>();
		m_aspectRatio = m_dynCamera.GetComponentInChildren<AspectRatio>() as AspectRatio;
		// A transition that is still running is forced to finish as dynamic and focused on the
		// girl, so its callback still fires.
		if(m_transitionTimer.IsTiming()) {
			m_transitionTimer.StopTiming();
			m_cameraTo.m_state = CameraState.Dynamic;
			m_cameraTo.m_focusTarget = m_girlTransform;
			Cleanup(m_cameraTo);
		}
		m_transitionTimer.StopTiming();

		// Both setups start as dynamic with the DynamicCamera's fov, focal size, focal length and
		// aperture, so the next TransitionTo blends from the dynamic view.
		m_cameraTo = new MIVIRO.CameraInfo();
		m_cameraTo.m_fov = m_aspectRatio.ConvertFov(m_dynCamera.DynamicFov);
		m_cameraTo.m_focalSize = m_dynCamera.FocalSizeDynamic;
		m_cameraTo.m_focalLength = m_dynCamera.FocalLengthDynamic;
		m_cameraTo.m_aperture = m_dynCamera.ApertureDynamic;
		m_cameraTo.m_state = CameraState.Dynamic;
		
		m_cameraFrom = new MIVIRO.CameraInfo();
		m_cameraFrom.m_fov = m_aspectRatio.ConvertFov(m_dynCamera.DynamicFov);
		m_cameraFrom.m_focalSize = m_dynCamera.FocalSizeDynamic;
		m_cameraFrom.m_focalLength = m_dynCamera.FocalLengthDynamic;
		m_cameraFrom.m_aperture = m_dynCamera.ApertureDynamic;
		m_cameraFrom.m_state = CameraState.Dynamic;
		
		m_camera = transform.camera;

		Cancelled = false;
	}
}
