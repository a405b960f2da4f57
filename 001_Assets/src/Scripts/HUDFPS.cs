/*
 * Measures frame rate and allocated memory, drawing them as an overlay when the game state
 * manager's FPS counter flag is set; the frame rate is also measured when the perf_reportFramerate
 * console variable is above zero. Update averages per-frame rates over m_updateInterval seconds,
 * tracks the lowest and highest averages, logs the current rate while the data logger is logging,
 * and creates or destroys a MonoBehaviourProxy to match the overlay setting. Drawing happens only
 * through OnGUIProxy. Start must run before Update, because it sets the timing baseline and the
 * console variables that Update reads.
 */
using UnityEngine;


using System;


public class HUDFPS : MonoBehaviour, IMonoBehaviourProxy {
	public float m_updateInterval = 0.5f;
	public float m_xScreenOffset = 0.0f;
	public float m_yScreenOffset = 0.0f;

	private float  m_accum   = 0.0f; // FPS accumulated over the interval
	private int    m_frames  = 0; //Frames drawn over the interval
	private float  m_timeleft; // Left time for current interval
	public float m_fps;
	public float m_memory;

	private float m_fpsLo = float.PositiveInfinity;
	private float m_fpsHi = float.NegativeInfinity;
	private float m_memoryLo = float.PositiveInfinity;
	private float m_memoryHi = float.NegativeInfinity;

	private Rect m_fpsRect = new Rect (10, 10, 500, 25);
	private Rect m_fpsLoRect = new Rect (10, 35, 200, 25);
	private Rect m_fpsHiRect = new Rect (10, 60, 200, 25);
	private Rect m_frameRect = new Rect (10, 85, 200, 25);

	private Timer m_reportTimer = new Timer();

	void Start() {
		m_timeleft = m_updateInterval;
		mPreviousUpdateTime = Time.realtimeSinceStartup;

		m_reportFrameRate = new ConsoleVariable("perf_reportFramerate", 0);
		m_reportTimer.StartTiming();

		m_showFrameCount = new ConsoleVariable("showframecount", 0, VarFlag.Public);
		m_fpsConsoleCommand = new ConsoleCommand("fps:", "Framerate commands. (\"fps: help\" for help)", FpsConsoleCommandFn, DebugConsole.CommandFlag.Public);
	}

	bool ShowFPSCounter() {
		return GameObjectSingleton<GamestateManager>.HasInstance() && GamestateManager.Instance.ShowFPSCounter;
	}

	bool ShowUsingMemorySize() {
		return GameObjectSingleton<GamestateManager>.HasInstance() && GamestateManager.Instance.ShowFPSCounter;
	}

	void Update() {
		float now = Time.realtimeSinceStartup;
		float deltaTime = now - mPreviousUpdateTime;
		mPreviousUpdateTime = now;
		// A gap of over one second drops the frame, and since mPreviousUpdateTime was already
		// advanced, the next frame measures from now.
		if (deltaTime > 1.0f)
		{
			return; // ignore any data that spans one second or longer.  This is most likely a level load so it skews the data.
		}
		if (deltaTime <= 0.0f) {
			return; // ignore zero or negative deltaTimes.  we need something to base our framerate on.
		}

		bool showFrameRate = ShowFPSCounter() || m_reportFrameRate.Integer > 0;
		bool showMemory = ShowUsingMemorySize();
		// Turning the display off resets the extremes, so when it is turned back on, Low and High
		// restart from the first new average.
		if (!showFrameRate) {
			m_fpsLo = float.PositiveInfinity;
			m_fpsHi = float.NegativeInfinity;
		}
		if (!showMemory) {
			m_memoryLo = float.PositiveInfinity;
			m_memoryHi = float.NegativeInfinity;
		}

		// we basically don't even need to update any of the data collected if we aren't even going to show or report any information.
		if (!showFrameRate && !showMemory) {
			return;
		}

		m_timeleft -= deltaTime;
		// Sums instantaneous rates, not times: at a steady 0.02 s per frame each frame adds 50,
		// and after about 25 frames the 0.5 s interval runs out and m_fps becomes 1250 / 25 = 50.
		m_accum += 1.0f / deltaTime;
		m_frames++;

		if (m_timeleft <= 0.0) {
			m_timeleft = m_updateInterval;

			if (showFrameRate) {
				m_fps = m_accum / m_frames;
				m_accum = 0.0f;
				m_frames = 0;

				m_fpsLo = Mathf.Min(m_fpsLo, m_fps);
				m_fpsHi = Mathf.Max(m_fpsHi, m_fps);
			}

			if (showMemory) {
				m_memory = (float)Profiler.GetTotalAllocatedMemory() / 1048576f; // bytes -> megabytes
				m_memoryLo = Mathf.Min(m_memoryLo, m_memory);
				m_memoryHi = Mathf.Max(m_memoryHi, m_memory);
			}
		}

		// Log to datalogger at each update.
		if (DataLogger.Instance.IsLogging) {
			// Runs every measured frame, so between interval ends it logs the last computed
			// average again.
			var data = new JSONObject(JSONObject.Type.OBJECT);
			data.AddField("Rate", m_fps);
			DataLogger.Instance.Log("FPS", data, null);
		}

		// The proxy exists only while the overlay is wanted and is given this object through
		// SetObject; this class has no OnGUI of its own, so drawing depends on it.
		if (ShowFPSCounter() || ShowUsingMemorySize()) {
			if (m_monoBehaviourProxy == null) {
				m_monoBehaviourProxy = MonoBehaviourProxy.Create();
				m_monoBehaviourProxy.SetObject(this);
			}
		} else if (m_monoBehaviourProxy != null) {
			MonoBehaviourProxy.Destroy(m_monoBehaviourProxy);
		}
	}

	void DrawDebugGUI() {
		var fpsRect = m_fpsRect;
		if (ShowFPSCounter()) {
			GUI.color = GetFpsTextColor(m_fps);
			GUI.Label(fpsRect, string.Format("{0:F2} FPS, Low {1:F2} FPS, High {2:F2} FPS", m_fps, m_fpsLo, m_fpsHi));
			// Shifting the local copy puts the memory line at y 30 under the FPS line; without the
			// FPS line, memory takes the top slot at y 10.
			fpsRect.y += 20;

			if (m_showAdvancedMetrics) {
				GUI.color = GetFpsTextColor(m_fpsLo);
				GUI.Label(m_fpsLoRect, string.Format("Lo: {0:F2} FPS", m_fpsLo));
				GUI.color = GetFpsTextColor(m_fpsHi);
				GUI.Label(m_fpsHiRect, string.Format("Hi: {0:F2} FPS", m_fpsHi));
			}

			GUI.color = Color.white;
			if (m_showFrameCount.Integer > 0) {
				GUI.Label(m_frameRect, Time.frameCount.ToString());
			}
		}

		if (ShowUsingMemorySize()) {
			GUI.color = GetMemoryTextColor(m_memory);
			GUI.Label(fpsRect, string.Format("{0:F2} MB,  Low {1:F2} MB,  High {2:F2} MB", m_memory, m_memoryLo, m_memoryHi));
			fpsRect.y += 28;
		}
	}

	public void OnGUIProxy() {
		DrawDebugGUI();
	}

	private MonoBehaviourProxy m_monoBehaviourProxy = null;

	#region Console commands

	private ConsoleVariable m_reportFrameRate;
	private ConsoleVariable m_reportFrameRateInterval;
	private ConsoleVariable m_showFrameCount;
	private ConsoleCommand m_fpsConsoleCommand;
	private bool m_showAdvancedMetrics = false;

	private void FpsConsoleCommandFn(string command, string[] args) {
		// args[1] is the subcommand; with fewer than two entries only the help text is printed.
		if (args.Length < 2) {
			m_fpsConsoleCommand.LogToConsole("This is help for the fps: command.");
			m_fpsConsoleCommand.LogToConsole("Commands:");
			m_fpsConsoleCommand.LogToConsole("  fps: setadvancedmetricsenabled 0/1 ");
			return;
		}

		if (args[1].CompareTo("setadvancedmetricsenabled") == 0 && args.Length == 3) {
			// The number is clamped to 0 or 1, so "fps: setadvancedmetricsenabled 5" enables the
			// extra lines; any other argument count is ignored silently.
			m_showAdvancedMetrics = (Mathf.Clamp(StringUtils.StringToInteger(args[2], 0), 0, 1) == 1);
		}
	}

	#endregion Console commands

	#region Private

	private static Color GetFpsTextColor(float fps) {
		Color textColor;
		// For example, 45 FPS is yellow, 29.9 is red, and 60 or above is green.
		if (fps < 30) {
			textColor = Color.red;
		} else if (fps < 60) {
			textColor = Color.yellow;
		} else {
			textColor = Color.green;
		}
		return textColor;
	}

	private static Color GetMemoryTextColor(float memory) {
		// These values are somewhat arbitrary and may need to be tweaked for individual games.
		float maxMemory = 1024.0f; // BCM7425 has 1 Gb of RAM available for the application
		Color textColor;
		// With 1024 MB as the ceiling, red starts at 921.6 MB and yellow at 512 MB.
		if (memory >= maxMemory * 0.9f) {
			textColor = Color.red;
		} else if (memory >= maxMemory * 0.5f) {
			textColor = Color.yellow;
		} else {
			textColor = Color.green;
		}
		return textColor;
	}

	private float mPreviousUpdateTime = 0f;
	#endregion Private
}
