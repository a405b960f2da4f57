using UnityEngine;

/// <summary>
/// Changes Time.timeScale for m_timeScaleDuration seconds, with optional curved intro and outro,
/// then restores the value seen at DoWork.
/// </summary>
public class CES2ActionTaskTimeScale : CESActionTask 
{
	public float m_timeScaleValue = 1.0f;			// Time scale
	public float m_timeScaleDuration = 1.0f;		// Duration of slowdown
	public float m_timeScaleIntroDuration = 0.0f;	// Duration of time scale intro
	public float m_timeScaleOutroDuration = 0.0f;	// Duration of time scale outro
	public AnimationCurve m_timeScaleIntroCurve;	// Animation curve for time scale intro
	public AnimationCurve m_timeScaleOutroCurve;	// Animation curve for time scale outro

	private TimerReal m_mainTimer = null;
	private TimerReal m_transTimer = null;
	private float m_initialValue = 0.0f;
	private bool m_intro = true;	// managing state

	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.TimeScale; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_timescale.png"; }

	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.TimeScale); }

	#endregion

	public override void Init(CES2Action parent)
	{
		base.Init(parent);

		m_mainTimer = new TimerReal();
		m_transTimer = new TimerReal();
	}

	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskTimeScale.DoWork");

		// cache initial value
		m_initialValue = Time.timeScale;

		m_mainTimer.StartTiming();

		if(m_timeScaleIntroDuration > 0.0f)
		{
			m_transTimer.StartTiming();
			m_intro = true;
		}
		else
		{
			// With no intro, the target scale applies at once.
			Time.timeScale = m_timeScaleValue;
		}

		DebugTools.EndProfile();
	}
	
	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskTimeScale.DoUpdate");
		
		base.DoUpdate();
		
		// The end of the main timer takes priority and restores the initial scale exactly,
		// whatever the intro or outro had reached.
		if(m_mainTimer.IsRunElapsed(m_timeScaleDuration))
		{
			Time.timeScale = m_initialValue;
			m_mainTimer.StopTiming();
			m_parent.ActionCompleted = true;
		}
		// interpolate between state 1 and intro state
		else if (m_intro && m_transTimer.IsTiming())
		{
			// Elapsed time over duration gives the curve input. For example, 0.25 s into a 0.5 s
			// intro evaluates the curve at 0.5.
			float interp = m_timeScaleIntroCurve.Evaluate((m_transTimer.GetElapsed() / m_timeScaleIntroDuration));
			Time.timeScale = Mathf.Lerp(m_initialValue, m_timeScaleValue, interp);
			if(m_transTimer.IsRunElapsed(m_timeScaleIntroDuration))
			{
				Time.timeScale = m_timeScaleValue;
				m_transTimer.StopTiming();
			}
		}
		// once we cross the threshold to run from the outro state, restart timer
		// do not execute if we already have the transition timer running
		else if(m_timeScaleOutroDuration > 0.0f && !m_transTimer.IsTiming() && m_mainTimer.IsRunElapsed(m_timeScaleDuration - m_timeScaleOutroDuration))
		{
			// transition between mid state and outro state
			m_intro = false;
			m_transTimer.StartTiming();
		}
		// interpolate between mid and outro state
		else if(!m_intro && m_transTimer.IsTiming())
		{
			float interp = m_timeScaleOutroCurve.Evaluate((m_transTimer.GetElapsed() / m_timeScaleOutroDuration));
			// Eases from the target back to the initial scale, which is the reverse of the intro.
			Time.timeScale = Mathf.Lerp(m_timeScaleValue, m_initialValue, interp);
			if(m_transTimer.IsRunElapsed(m_timeScaleOutroDuration))
			{
				m_transTimer.StopTiming();
			}
		}
		
		DebugTools.EndProfile();
	}

	public override void OnInterrupt()
	{
		base.OnInterrupt();

		m_mainTimer.StopTiming();
		m_transTimer.StopTiming();

		// always revert timescale on interrupt
		Time.timeScale = m_initialValue;

		m_parent.ActionCompleted = true;
	}

	// Action uses progress bar
	public override bool UsesProgressBar() { return m_parent.IsActivated && !m_parent.ActionCompleted && m_timeScaleDuration > 0.0f; }
	public override float ProgressBarPct
	{
		get
		{
			if(m_mainTimer != null)
				return m_mainTimer.GetElapsedPercentage(m_timeScaleDuration);
			return 0.0f;
		}
	}
}
