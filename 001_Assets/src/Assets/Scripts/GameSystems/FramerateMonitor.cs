using UnityEngine;

//---------------------------------
// Measures the frame rate. On the title screen of a machine whose
// performance was never tested, a rate below MIN_ACCEPTABLE_TITLE_FPS
// asks the player (through UIManager and ErrorHandler) to switch to the
// performance settings; ErrorHandler then saves PERFORMANCE_TESTED.
// In play, a rate below MIN_ACCEPTABLE_FPS raises the performance warning.
//---------------------------------
public class FramerateMonitor : GameSystem
{
	public const string PERFORMANCE_TESTED = "PERFORMANCE_TESTED";

	// Below this on the title screen the performance preset is offered
	public const float MIN_ACCEPTABLE_TITLE_FPS = 30.0f;
	// Below this the resolution is lowered too
	public const float MIN_ACCEPTABLE_TITLE_FPS_2 = 20.0f;
	// Below this in play the performance warning is raised
	public const float MIN_ACCEPTABLE_FPS = 20.0f;

	// The length of one measure, in real seconds
	public const float SAMPLE_DURATION = 5.0f;

	private static bool s_performanceTested = false;

	private bool  m_settingsLoaded = false;
	private bool  m_titleChecked = false;
	private bool  m_performanceWarned = false;
	private bool  m_sampling = false;
	private bool  m_sampleOnTitle = false;
	private int   m_sampleFrames = 0;
	private float m_sampleStart = 0.0f;

	public static bool PerformanceTested
	{
		get { return s_performanceTested; }
		set { s_performanceTested = value; }
	}

	public override void OnLoadSettings(GamestateSerializer ser)
	{
		if (ser != null && ser.HasKey(PERFORMANCE_TESTED))
		{
			PerformanceTested = ser.LoadBool(PERFORMANCE_TESTED);
		}
		m_settingsLoaded = true;
	}

	public override void OnUpdate()
	{
		bool onTitle;
		if (!ShouldSample(out onTitle))
		{
			m_sampling = false;
			return;
		}

		if (!m_sampling || m_sampleOnTitle != onTitle)
		{
			m_sampling = true;
			m_sampleOnTitle = onTitle;
			m_sampleFrames = 0;
			m_sampleStart = Time.realtimeSinceStartup;
			return;
		}

		++m_sampleFrames;
		float elapsed = Time.realtimeSinceStartup - m_sampleStart;
		if (elapsed < SAMPLE_DURATION)
		{
			return;
		}

		float rate = m_sampleFrames / elapsed;
		m_sampling = false;

		if (onTitle)
		{
			m_titleChecked = true;
			if (rate < MIN_ACCEPTABLE_TITLE_FPS)
			{
				Logging.Log("[FramerateMonitor] - title screen frame rate " + rate.ToString("N2") + " is inadequate");
				SystemNotifier.Instance.Notify((uint)SystemNotifier.TitleNotification.InadequateFramerate, 0, new InadequateFramerateArgs(true, rate));
			}
		}
		else if (rate < MIN_ACCEPTABLE_FPS)
		{
			m_performanceWarned = true;
			Logging.Log("[FramerateMonitor] - frame rate " + rate.ToString("N2") + " is low");
			SystemNotifier.Instance.Notify((uint)SystemNotifier.TitleNotification.PerformanceWarning, 0, null);
		}
	}

	bool ShouldSample(out bool onTitle)
	{
		onTitle = false;
		if (!GamestateManager.HasInstance())
		{
			return false;
		}

		GamestateManager.Gamestate state = GamestateManager.Instance.GetGamestate();
		if (ZoneManager.Instance.InDefaultZone)
		{
			onTitle = true;
			return state == GamestateManager.Gamestate.Paused && m_settingsLoaded && !PerformanceTested && !m_titleChecked;
		}

		return state == GamestateManager.Gamestate.Playing && !m_performanceWarned;
	}
}
