using UnityEngine;

// A full-screen texture over the view of its camera, with an alpha: the death
// fade and the overlays of the level scripts. Fade plays an alpha curve by itself.
public class CameraOverlay : MonoBehaviour
{
	public Texture m_overlay = null;

	float m_alpha = 0.0f;
	Rect m_screenRect;

	AnimationCurve m_fadeCurve = null;
	Timer m_fadeTimer = new Timer();
	float m_fadeTime = 0.0f;
	bool m_restoreInputOnEnd = false;

	public float Alpha
	{
		get { return m_alpha; }
		set { m_alpha = value; }
	}

	public Texture Overlay
	{
		get { return m_overlay; }
		set { m_overlay = value; }
	}

	void Awake()
	{
		ResetDimensions();
	}

	// Plays the alpha curve to its last key; restoreInput gives the players their
	// input back at the end (a script that waited for input had taken it)
	public void Fade(AnimationCurve curve, bool restoreInput)
	{
		m_fadeCurve = curve;
		m_fadeTime = curve.keys.Length > 0 ? curve.keys[curve.keys.Length - 1].time : 0.0f;
		m_restoreInputOnEnd = restoreInput;
		m_alpha = curve.Evaluate(0.0f);
		m_fadeTimer.StartTiming();
	}

	void Update()
	{
		if (!m_fadeTimer.IsTiming())
		{
			return;
		}

		m_alpha = m_fadeCurve.Evaluate(m_fadeTimer.GetElapsed());

		if (m_fadeTimer.IsRunElapsed(m_fadeTime))
		{
			m_fadeTimer.StopTiming();
			m_alpha = m_fadeCurve.Evaluate(m_fadeTime);
			if (m_restoreInputOnEnd)
			{
				InputSystem.SetPlayerInputIgnored(false);
			}
		}
	}

	// Hides the overlay and stops its fade
	public void Reset()
	{
		m_fadeTimer.StopTiming();
		m_alpha = 0.0f;
	}

	// The screen size changed
	public void ResetDimensions()
	{
		m_screenRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
	}

	void OnGUI()
	{
		if (m_overlay == null || m_alpha <= 0.0f)
		{
			return;
		}

		Color color = GUI.color;
		GUI.color = new Color(color.r, color.g, color.b, Mathf.Clamp01(m_alpha));
		GUI.DrawTexture(m_screenRect, m_overlay);
		GUI.color = color;
	}
}
