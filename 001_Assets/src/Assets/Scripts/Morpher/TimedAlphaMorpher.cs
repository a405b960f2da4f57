using System;
using UnityEngine;

/// <summary>
/// Fades the renderers of an object (and its children) in and out over time by the alpha of their material color,
/// and reports the end of each fade.
/// </summary>
public class TimedAlphaMorpher : Morpher
{
	public float m_Percentage = 1f;

	public float m_fadeInDuration = 1f;

	public float m_fadeOutDuration = 1f;

	public Action<TimedAlphaMorpher, FadeArgs> FadeComplete;

	private bool m_fading;
	private bool m_fadingIn;

	public bool FadingOut
	{
		get { return m_fading && !m_fadingIn; }
	}

	private void Start()
	{
		ApplyAlpha();
	}

	private void Update()
	{
		if (!m_fading)
		{
			return;
		}

		float duration = m_fadingIn ? m_fadeInDuration : m_fadeOutDuration;
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		m_Percentage = Mathf.Clamp01(m_Percentage + (m_fadingIn ? step : -step));
		ApplyAlpha();

		if ((m_fadingIn && m_Percentage >= 1f) || (!m_fadingIn && m_Percentage <= 0f))
		{
			m_fading = false;
			if (FadeComplete != null)
			{
				FadeComplete(this, new FadeArgs(m_fadingIn, true));
			}
		}
	}

	public void FadeIn()
	{
		StartFade(true);
	}

	public void FadeOut()
	{
		StartFade(false);
	}

	/// <summary>
	/// Stops any fade and hides the object.
	/// </summary>
	public void Reset()
	{
		m_fading = false;
		m_Percentage = 0f;
		ApplyAlpha();
	}

	/// <summary>
	/// Sets the alpha at once, stopping any fade.
	/// </summary>
	public override void SetSliderValue(float value)
	{
		m_fading = false;
		m_Percentage = Mathf.Clamp01(value);
		ApplyAlpha();
	}

	private void StartFade(bool fadeIn)
	{
		if (m_fading && m_fadingIn != fadeIn && FadeComplete != null)
		{
			// the fade the other way is cut short
			FadeComplete(this, new FadeArgs(m_fadingIn, false));
		}

		m_fadingIn = fadeIn;
		m_fading = true;
	}

	private void ApplyAlpha()
	{
		foreach (Renderer rend in GetComponentsInChildren<Renderer>(true))
		{
			if (rend.sharedMaterial == null)
			{
				continue;
			}
			Color color = rend.material.color;
			color.a = m_Percentage;
			rend.material.color = color;
		}
	}
}
