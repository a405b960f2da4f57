/*
 * Shows a texture on one of two GUI camera overlays at full alpha, then fades its alpha along a
 * curve sampled at elapsed seconds. Init finds the overlay and takes the run length from the
 * curve's last key. DoWork sets the texture and starts the fade. If m_waitForInput is set,
 * DoUpdate starts the fade instead, on a Jump or Special press from the master input device. With
 * m_completeOnFadeStart, the action completes as the fade begins and the overlay's own Fade runs
 * it; otherwise it completes when the run length elapses.
 */
using System;
using UnityEngine;

public class CES2ActionTaskCameraOverlay : CESActionTask
{

	public AnimationCurve m_camerafadeCurve;
	public Texture m_overlayTexture;
	public bool m_waitForInput = false;
	public bool m_showPressAToContinue = false;
	public bool m_completeOnFadeStart = false;
	public bool m_useSecondOverlay = false;
	
	private float m_prevTimescale;
	private Timer m_lerpTimer = new Timer();
	private float m_maxTime;
	
	private CameraOverlay m_overlay;
	
	private UIManager m_uiManager;
	
	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.OverlayCamera;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_camera_overlay.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Camera) + "/" +
			CES2Action.GetTaskTypeName(ActionTaskType.OverlayCamera);
	}


	public override void Init(CES2Action parent)
	{
		base.Init(parent);

		// The run length is zero when the curve is null or has no keys.
		m_maxTime = (m_camerafadeCurve != null && m_camerafadeCurve.keys.Length > 0) ? m_camerafadeCurve.keys[m_camerafadeCurve.keys.Length-1].time : 0f;

		CameraManager cameraManager = Game.Acquire<CameraManager>();
		GameObject camera = cameraManager.ActiveCameraObject;
		
		GUICamera gui = camera.GetComponentInChildren<GUICamera>();
		// m_useSecondOverlay selects OverlayCES2; otherwise OverlayCES is used.
		m_overlay = m_useSecondOverlay ? gui.OverlayCES2 : gui.OverlayCES;

		m_uiManager = Game.AcquireComponent<UIManager>();
	}

	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskCameraOverlay.DoUpdate");

		base.DoUpdate();
		
		if(m_overlay == null) {
			Logging.LogError("Overlay was null");
			m_parent.ActionCompleted = true;
			return;
		}
		
		if(m_waitForInput) {
			InputDevice input = InputSystem.MasterInputDevice;
			if(input != null && (input.GetActionDown(InputAction.Action.Jump) || input.GetActionDown(InputAction.Action.Special))) {
				// Only the first press starts the timer; later presses while it runs are ignored.
				if(!m_lerpTimer.IsTiming()) {
					if(m_showPressAToContinue) {
						m_uiManager.DisplayInputInit(false, true);
					}

					m_lerpTimer.StartTiming();

					if(m_completeOnFadeStart) {
						m_overlay.Fade(m_camerafadeCurve, true);
						// Re-enables player input here because the action ends before the timed
						// path below runs.
						InputSystem.SetPlayerInputIgnored(false);
						m_parent.ActionCompleted = true;
						return;
					}
				}
			}
		}

		if(m_lerpTimer.IsTiming())
		{
			// The curve value is written directly as alpha, so a curve from 1 to 0 fades the
			// overlay out.
			float lerpT = m_camerafadeCurve.Evaluate(m_lerpTimer.GetElapsed());
			m_overlay.Alpha = lerpT;
			
			if(m_lerpTimer.IsRunElapsed(m_maxTime)) {
				m_lerpTimer.StopTiming();
				
				if(!m_completeOnFadeStart) {
					if(m_waitForInput) {
						// Player input is restored only when the action was waiting for input.
						InputSystem.SetPlayerInputIgnored(false);
					}
					m_parent.ActionCompleted = true;
				}
			}
		}

		DebugTools.EndProfile();
	}
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskCameraOverlay.DoWork");

		m_overlay.Overlay = m_overlayTexture;
		m_overlay.Alpha = 1.0f;

		if(m_camerafadeCurve != null && m_camerafadeCurve.keys.Length > 0) {
			if(!m_waitForInput) {
				m_lerpTimer.StartTiming();
			}
			else if(m_showPressAToContinue) {
				// Player input is ignored only when the continue prompt is shown.
				InputSystem.SetPlayerInputIgnored(true);
				m_uiManager.DisplayInputInit(true, false);
			}
		}
		else {
			// With no fade curve, the overlay stays fully visible and the action completes at
			// once.
			m_overlay.Alpha = 1.0f;
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}
	
	
	public override bool UsesProgressBar()
	{
		// The progress bar is shown only while the action is active, not yet complete, and has a
		// positive run length.
		return m_parent.IsActivated && !m_parent.ActionCompleted && (m_maxTime > 0f);
	}
	
	public override float ProgressBarPct {
		get {
			if(m_lerpTimer != null) {
				return m_lerpTimer.GetElapsedPercentage(m_maxTime);
			}
			return 0f;
		}
	}
}
