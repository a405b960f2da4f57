/*
 * Animates top and bottom letterbox bars in and out, using a fade curve for their alpha and a
 * shrink curve for their height. Reset lays the bars out from the orthographic camera and sets the
 * run time to the later of the two curves' last keys. Show flips the showing state and runs the
 * shared timer, and Update evaluates both curves from that timer. Showing sets cinematic mode and
 * pushes VSync; hiding pops VSync and clears cinematic mode once the bars finish hiding.
 */
using UnityEngine;

public class Letterbox : MonoBehaviour
{
	// Variables changeable through editor
	public float m_heightPercentage = 0.2f;
	public Texture m_texture = null;
	public GameObject m_top = null;
	public GameObject m_bottom = null;
	public AnimationCurve m_fadeCurve = null;
	public AnimationCurve m_shrinkCurve = null;
	public Camera m_orthoCamera = null;
	public bool m_defaultOn = false;
	public bool m_showDebugButtons = false;
	
	Timer m_showTimer = new Timer();
	/// <summary>
	/// Starts true; Start sets it false unless m_defaultOn is set.
	/// </summary>
	bool m_showing = true;
	/// <summary>
	/// Length in seconds of one show or hide animation, set by Reset; it stays 0 if Reset finds no
	/// ortho camera.
	/// </summary>
	float m_runTime = 0;

	ConsoleVariable m_hideLetterbox = null;

	void Awake()
	{
		m_hideLetterbox = new ConsoleVariable("hideLetterbox");
	}
	
	void Start()
	{
		Reset();
		// When off by default, the bars snap to zero alpha and zero height without running the
		// timer.
		if (!m_defaultOn)
		{
			if (m_fadeCurve != null && m_fadeCurve.keys.Length > 0)
			{
				SetAlpha(m_top, 0.0f);
				SetAlpha(m_bottom, 0.0f);
			}
			if (m_shrinkCurve != null && m_shrinkCurve.keys.Length > 0)
			{
				SetHeight(0.0f);
			}
			m_showing = false;
		}
	}

	void Update()
	{
		if (!m_showTimer.IsTiming()) return;
		if (m_showTimer.IsRunElapsed(m_runTime))
		{
			m_showTimer.StopTiming();
			// Cinematic mode is cleared only after a hide finishes, while a show sets it at once
			// in Show.
			if (!m_showing) GameObjectSingleton<GamestateManager>.Instance.CinematicMode = false;
		}

		// Hiding plays the curves forward from 0 to m_runTime and showing plays them backward, so
		// curve time 0 holds the fully shown value.
		float timeIndex = m_showTimer.GetElapsed();
		// Animate in reverse if showing.
		if (m_showing) timeIndex = m_runTime - timeIndex;
		if (m_fadeCurve != null && m_fadeCurve.keys.Length > 0)
		{
			float value = m_fadeCurve.Evaluate(timeIndex);
			SetAlpha(m_top, value);
			SetAlpha(m_bottom, value);
		}
		if (m_shrinkCurve != null && m_shrinkCurve.keys.Length > 0)
		{
			float value = m_shrinkCurve.Evaluate(timeIndex);
			SetHeight(value);
		}
	}

	void SetAlpha(GameObject g, float a)
	{
		// A positive hideLetterbox console value forces the bars invisible.
		if (m_hideLetterbox.Integer > 0) a = 0.0f;

		Material m = g.renderer.material;
		if (m.HasProperty("_Color"))
		{
			Color c = m.color;
			m.color = new Color(c.r, c.g, c.b, a);
		}
		else if (m.HasProperty("_TintColor"))
		{	// For particles.
			Color c = m.GetColor("_TintColor");
			m.SetColor("_TintColor", new Color(c.r, c.g, c.b, a));
		}

		// A bar whose alpha is exactly 0 is deactivated, and it is reactivated when alpha becomes
		// nonzero.
		bool enable = a != 0.0f;
		if (g.activeSelf != enable) g.SetActive(enable);
	}

	void SetHeight(float percentage)
	{
		float height = m_orthoCamera.orthographicSize;
		float width = m_orthoCamera.aspect * height;

		// Top
		m_top.transform.localPosition = new Vector3(-width, height, 20.0f);
		// Each bar is orthographicSize × m_heightPercentage × percentage thick. With size 5, 0.2
		// and 1 that is 1 unit, and the bottom bar sits at -5 + 1 = -4.
		m_top.transform.localScale = new Vector3(width * 2.0f, height * m_heightPercentage * percentage, 1.0f);

		// Bottom
		m_bottom.transform.localPosition = new Vector3(-width, -height + height * m_heightPercentage * percentage, 20.0f);
		m_bottom.transform.localScale = new Vector3(width * 2.0f, height * m_heightPercentage * percentage, 1.0f);
	}

	public void Show(bool on)
	{
		if (on)
		{
			GameObjectSingleton<GamestateManager>.Instance.CinematicMode = true;
			RenderManager.Instance.PushVSync();
		}
		else
		{
			RenderManager.Instance.PopVSync();
		}

		if (Application.isEditor && !Application.isPlaying)
		{
			SetHeight(on ? 1 : 0);
			return;
		}

        if (m_showing == on) return;
		if (on)
		{
			// If currently showing then there is nothing to do.
			if (m_showing && m_showTimer.IsRunElapsed(m_runTime)) return;
		}
		else
		{
			// If currently hiding then there is nothing to do.
			if (!m_showing && m_showTimer.IsRunElapsed(m_runTime))
			{
				GameObjectSingleton<GamestateManager>.Instance.CinematicMode = false;
				return;
			}
		}
		m_showing = on;
		// Example: with m_runTime 1.0, reversing a hide that is 0.3 s in sets elapsed to 0.7.
		// Update's showing index is then 1.0 - 0.7 = 0.3, so the animation resumes backward from
		// the same curve point.
		if (m_showTimer.IsTiming() && !m_showTimer.IsRunElapsed(m_runTime)) m_showTimer.SetElapsed(m_runTime - m_showTimer.GetElapsed());
		// Only an idle or finished timer is restarted from zero.
		if (!m_showTimer.IsTiming() || m_showTimer.IsRunElapsed(m_runTime)) m_showTimer.StartTiming();
	}
	
	public void Reset()
	{
		if (m_orthoCamera == null)
		{
			Debug.LogError("Ortho camera is null. Letterbox will not work.");
			return;
		}
		float height = m_orthoCamera.orthographicSize;
		float width = m_orthoCamera.aspect * height;

		// Example: with orthographic size 5 and aspect 16/9, width is about 8.89, maxWidth is 5
		// and maxHeight about 8.89. maxWidth sets the bars' vertical placement and thickness, and
		// maxHeight sets their horizontal span.
		float maxAspect = 0.5625f;
		float maxWidth = width * maxAspect;
		float maxHeight = height * (1.0f / maxAspect);

		// Top
		m_top.transform.localPosition = new Vector3(-maxHeight, maxWidth, 20.0f);
		m_top.transform.localScale = new Vector3(maxHeight * 2.0f, maxWidth * m_heightPercentage, 1.0f);

		// Bottom
		m_bottom.transform.localPosition = new Vector3(-maxHeight, -maxWidth + maxWidth * m_heightPercentage, 20.0f);
		m_bottom.transform.localScale = new Vector3(maxHeight * 2.0f, maxWidth * m_heightPercentage, 1.0f);

		// Example: a fade curve ending at 0.5 s and a shrink curve ending at 0.8 s give a run time
		// of 0.8. A missing or empty curve counts as 0.
		float fadeTime = m_fadeCurve == null || m_fadeCurve.keys.Length == 0 ? 0.0f : m_fadeCurve.keys[m_fadeCurve.keys.Length - 1].time;
		float shrinkTime = m_shrinkCurve == null || m_shrinkCurve.keys.Length == 0 ? 0.0f : m_shrinkCurve.keys[m_shrinkCurve.keys.Length - 1].time;
		m_runTime = fadeTime > shrinkTime ? fadeTime : shrinkTime;
	}
}
