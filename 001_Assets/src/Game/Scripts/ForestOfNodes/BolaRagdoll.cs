/*
 * Waits m_waitTime seconds after Start. It then fades all child lights and the tint alpha of all
 * child skinned meshes linearly over m_fadeTime seconds. Finally it destroys m_reparentable's
 * object and this object.
 */
using UnityEngine;

public class BolaRagdoll : MonoBehaviour
{
	public Light m_mainLight;
    public Renderer m_mainRenderer;
	public float m_waitTime = 10.0f, m_fadeTime = 10.0f;
	private float m_initIntensity, m_initAlpha;

	public Rigidbody m_reparentable;
	
	private Timer m_waitTimer = new Timer();
	private Timer m_fadeTimer = new Timer();
	
	private Light[] m_lights;
	private SkinnedMeshRenderer[] m_renderers;

	void Start()
	{
		m_lights = GetComponentsInChildren<Light>();
		m_renderers = GetComponentsInChildren<SkinnedMeshRenderer>();

		if(m_mainLight != null)
		{
			m_initIntensity = m_mainLight.intensity;
		}

		if(m_mainRenderer != null)
		{
			m_initAlpha = m_mainRenderer.material.GetColor("_TintColor").a;
		}

		m_waitTimer.StartTiming();
	}

	void Update()
	{
		if(m_waitTimer.IsTiming() == true && m_waitTimer.HasElapsed(m_waitTime))
		{
			m_waitTimer.StopTiming();
			m_fadeTimer.StartTiming();
		}

		if(m_fadeTimer.IsTiming() == true)
		{
			// perc rises from 0 to 1. For example, with m_fadeTime 10 and 4 s elapsed, perc is 0.4
			// and every light is at 60% of the initial intensity.
			float perc = m_fadeTimer.GetElapsed() / m_fadeTime;

			for(int i = 0; i < m_lights.Length; i++)
			{
				// Every light scales from the main light's initial intensity, not its own.
				m_lights[i].intensity = m_initIntensity * (1.0f - perc);
			}

			for(int i = 0; i < m_renderers.Length; i++)
			{
				SkinnedMeshRenderer curRend = m_renderers[i];

                Color compColor = curRend.material.GetColor("_TintColor");
                // Every renderer fades from the main renderer's initial alpha.
                compColor.a = (1.0f - perc) * m_initAlpha;
                curRend.material.SetColor("_TintColor", compColor);
			}

			if(m_fadeTimer.IsRunElapsed(m_fadeTime) == true)
			{
				m_fadeTimer.StopTiming();

				// One out of all prefabs must be left behind to leave behind properties
				if(m_reparentable != null)
				{
					Destroy(m_reparentable.gameObject);
				}
				
				Destroy(gameObject);
			}
		}
	}



}
