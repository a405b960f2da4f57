/*
 * Animates the dynamic camera's locked position, look-at and rotation offsets from up to nine
 * curves, one per axis, all sampled at elapsed seconds. Init creates the timer and caches the
 * DynamicCamera. DoWork starts the timer and sets the run length to the latest final key time
 * among the curves. Each DoUpdate samples the curves, scales the three vectors and writes them
 * into the camera's m_offset locks until the run length has passed. m_waitForOffsetCompletion
 * decides whether the action completes at once or at the end of the run. m_lockOffset decides
 * whether the camera keeps overriding dynamic offsets after the run.
 */
using System.Linq;
using UnityEngine;

public class CES2ActionTaskCameraOffset : CESActionTask
{
	/// <summary>
	/// When false, DoWork completes the action at once, while DoUpdate keeps animating for as long
	/// as the timer runs.
	/// </summary>
	public bool m_waitForOffsetCompletion = true;
	/// <summary>
	/// When false, OverrideDynamicOffsets is cleared once the run ends.
	/// </summary>
	public bool m_lockOffset = true;
	
	public AnimationCurve m_offsetPositionX;
	public AnimationCurve m_offsetPositionY;
	public AnimationCurve m_offsetPositionZ;
	public AnimationCurve m_offsetRotationX;
	public AnimationCurve m_offsetRotationY;
	public AnimationCurve m_offsetRotationZ;
	public AnimationCurve m_offsetLookatX;
	public AnimationCurve m_offsetLookatY;
	public AnimationCurve m_offsetLookatZ;
	/// <summary>
	/// Used only when greater than zero; otherwise the scale defaults to 1.
	/// </summary>
	public float m_cameraOffsetScaleVal;
	/// <summary>
	/// A VariableDatabase name; when set, its float value replaces m_cameraOffsetScaleVal.
	/// </summary>
	public string m_cameraOffsetScaleVar;

	private Timer m_timer;
	private float m_totalTime;
	/// <summary>
	/// These vectors persist between frames: a group whose three curves are all null keeps its
	/// earlier value, which is zero by default.
	/// </summary>
	private Vector3 m_cameraOffsetPosition;
	private Vector3 m_cameraOffsetRotation;
	private Vector3 m_cameraOffsetLookat;
	
	private DynamicCamera m_dynamicCamera;
	
	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.OffsetCamera;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_camera_offset.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Camera) + "/" +
			CES2Action.GetTaskTypeName(ActionTaskType.OffsetCamera);
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);

		m_timer = new Timer();

		CameraManager cameraManager = Game.Acquire<CameraManager>();
		GameObject camera = cameraManager.ActiveCameraObject;
		
		m_dynamicCamera = camera.GetComponent<DynamicCamera>();
	}
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskCameraOffset.DoWork");

		m_timer.StartTiming();
		
		// For example, if position X ends at 2 s and look-at Y ends at 3.5 s, the run lasts 3.5 s.
		m_totalTime = GetMaxCurve();
		
		if(!m_waitForOffsetCompletion) {
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}
	
	private float GetMaxCurve()
	{
		float[] timeArr = new float[9];
		timeArr[0] = GetCurveTime(m_offsetPositionX);
		timeArr[1] = GetCurveTime(m_offsetPositionY);
		timeArr[2] = GetCurveTime(m_offsetPositionZ);
		timeArr[3] = GetCurveTime(m_offsetRotationX);
		timeArr[4] = GetCurveTime(m_offsetRotationY);
		timeArr[5] = GetCurveTime(m_offsetRotationZ);
		timeArr[6] = GetCurveTime(m_offsetLookatX);
		timeArr[7] = GetCurveTime(m_offsetLookatY);
		timeArr[8] = GetCurveTime(m_offsetLookatZ);
		
		// Null or keyless curves count as 0, so if every curve is empty the run length is 0.
		float maxVal = timeArr.Max();
		return maxVal; 
	}
	
	private float GetCurveTime(AnimationCurve c)
	{
		return (c == null || c.keys.Length == 0) ? 0f : c.keys[c.keys.Length-1].time;
	}
	
	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskCameraOffset.DoUpdate");

		if(m_timer != null && m_timer.IsTiming()) {
			float elapsed = m_timer.GetElapsed();
			
			// Within a group, an axis whose curve is null reads as 0.
			if(m_offsetPositionX != null || m_offsetPositionY != null || m_offsetPositionZ != null) {
				float x = m_offsetPositionX == null ? 0f : m_offsetPositionX.Evaluate(elapsed);
				float y = m_offsetPositionY == null ? 0f : m_offsetPositionY.Evaluate(elapsed);
				float z = m_offsetPositionZ == null ? 0f : m_offsetPositionZ.Evaluate(elapsed);
				m_cameraOffsetPosition = new Vector3(x, y, z);
			}
			
			if(m_offsetLookatX != null || m_offsetLookatY != null || m_offsetLookatZ != null) {
				float x = m_offsetLookatX == null ? 0f : m_offsetLookatX.Evaluate(elapsed);
				float y = m_offsetLookatY == null ? 0f : m_offsetLookatY.Evaluate(elapsed);
				float z = m_offsetLookatZ == null ? 0f : m_offsetLookatZ.Evaluate(elapsed);
				m_cameraOffsetLookat = new Vector3(x, y, z);
			}

			if(m_offsetRotationX != null || m_offsetRotationY != null || m_offsetRotationZ != null) {
				float x = m_offsetRotationX == null ? 0f : m_offsetRotationX.Evaluate(elapsed);
				float y = m_offsetRotationY == null ? 0f : m_offsetRotationY.Evaluate(elapsed);
				float z = m_offsetRotationZ == null ? 0f : m_offsetRotationZ.Evaluate(elapsed);
				m_cameraOffsetRotation = new Vector3(x, y, z);
			}
			
			//set offset scale value because a value of "0" for offsetScale is treated as a "false" that the offset hasnt been set yet
			float offsetScale = 1.0f;
			if(m_cameraOffsetScaleVal > 0.0f) {
				offsetScale = (float)m_cameraOffsetScaleVal;
			}
			// This check runs after the fixed value, so a fixed 2 combined with a variable holding
			// 0.5 gives a scale of 0.5.
			if(!string.IsNullOrEmpty(m_cameraOffsetScaleVar)) {
				VariableDatabase varDatabase = Game.Acquire<VariableDatabase>();
				if(varDatabase == null) {
					Logging.LogError("Error aquiring VariableDatabase");
				}
				else {
					offsetScale = varDatabase.GetFloatValue(m_cameraOffsetScaleVar);
				}
			}
			
			// This check runs after the curves have already been sampled for the frame.
			if(m_dynamicCamera == null) {
				Logging.LogError("Camera was null");
				m_parent.ActionCompleted = true;
				return;
			}

			
			// For example, a position of (1, 0, 0) with scale 2 is written as (2, 0, 0).
			m_dynamicCamera.m_offset.m_offsetPositionLock = m_cameraOffsetPosition * offsetScale;
			m_dynamicCamera.m_offset.m_offsetLookatLock = m_cameraOffsetLookat * offsetScale;
			m_dynamicCamera.m_offset.m_offsetRotationLock = m_cameraOffsetRotation * offsetScale;
			
			// The values for this frame are written before the elapsed check, so the final frame
			// still applies them.
			if(m_timer.IsRunElapsed(m_totalTime)) {
				m_timer.StopTiming();
				m_parent.ActionCompleted = true;
				
				if(!m_lockOffset) {					
					m_dynamicCamera.OverrideDynamicOffsets = false;
				}
			}
		}
		
		DebugTools.EndProfile();
	}
	
	public override bool UsesProgressBar()
	{
		// The progress bar is shown only while the action is waiting for completion and the run
		// length is positive.
		return m_parent.IsActivated && !m_parent.ActionCompleted && m_waitForOffsetCompletion && (m_totalTime > 0f);
	}
	
	public override float ProgressBarPct {
		get {
			if(m_timer != null) {
				return m_timer.GetElapsedPercentage(m_totalTime);
			}
			return 0f;
		}
	}
}
