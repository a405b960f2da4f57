using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades a character's fur shells in and out (they are hidden while swimming and shown again once out of the water).
/// </summary>
public class FurAlphaTimer : MonoBehaviour
{
	public List<Renderer> m_furRenderers = new List<Renderer>();

	public float m_fadeDuration = 0.5f;

	private float m_alpha = 1f;
	private bool m_furOn = true;

	private void Update()
	{
		float target = m_furOn ? 1f : 0f;
		if (m_alpha == target)
		{
			return;
		}

		float step = m_fadeDuration > 0f ? Time.deltaTime / m_fadeDuration : 1f;
		m_alpha = Mathf.MoveTowards(m_alpha, target, step);
		ApplyAlpha();
	}

	/// <summary>
	/// Starts fading the fur in (on) or out.
	/// </summary>
	public void ToggleFur(bool on)
	{
		m_furOn = on;
		if (on)
		{
			foreach (Renderer rend in m_furRenderers)
			{
				if (rend != null)
				{
					rend.enabled = true;
				}
			}
		}
	}

	private void ApplyAlpha()
	{
		foreach (Renderer rend in m_furRenderers)
		{
			if (rend == null)
			{
				continue;
			}

			if (rend.sharedMaterial != null)
			{
				Color color = rend.material.color;
				color.a = m_alpha;
				rend.material.color = color;
			}

			// fully faded out fur is not drawn at all
			rend.enabled = m_alpha > 0f;
		}
	}
}
