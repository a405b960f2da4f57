/*
 * Sets the alpha of every material on this object's own renderers from a curve each frame. The
 * curve's input is the active zone's time of day, its weather system value, or the absolute wind
 * intensity, chosen by m_transitionSource. Renderers and their materials are cached once in Awake,
 * and the alpha starts at the curve's value at 0.
 */
using UnityEngine;
using System.Collections.Generic;


//Mainly made for used with weather effects currently
public class AlphaBlendObject : MonoBehaviour
{
	public AnimationCurve m_strengthToAlphaCurve;
	public TransitionSource m_transitionSource;
	public bool m_debug = false;

	private float m_prevAlpha;

	private struct CachedRenderer
	{
		public Renderer m_renderer;
		public Material[] m_materials;
		public CachedRenderer(Renderer renderer, Material[] mats)
		{
			m_renderer = renderer;
			m_materials = mats;
		}
		
	}

	private List<CachedRenderer> m_rendererList = new List<CachedRenderer>();

	void Awake()
	{
		m_rendererList.Clear();
		Renderer[] rends = GetComponents<Renderer>();
		foreach(Renderer ren in rends)
		{
			// Reading materials gives each renderer its own material instances, so the cached
			// arrays are the ones that SetAlpha later changes.
			m_rendererList.Add(new CachedRenderer(ren, ren.materials));
		}

		//Set the alpha on awake
		if(m_strengthToAlphaCurve != null)
		{
			float alpha = m_strengthToAlphaCurve.Evaluate(0);
			SetAlpha(alpha);
		}
	}

	/// <summary>
	/// Only the alpha channel changes, on _Color and on _TintColor, for each material that has
	/// those properties; the other color channels stay as they are.
	/// </summary>
	void SetAlpha(float val)
	{
		for(int i = 0; i < m_rendererList.Count; i++)
		{
			for(int mats = 0; mats < m_rendererList[i].m_materials.Length; mats++)
			{
				if(m_rendererList[i].m_materials[mats].HasProperty("_Color"))
				{
					Color mainCol = m_rendererList[i].m_materials[mats].color;
					mainCol.a = val;
					m_rendererList[i].m_materials[mats].color = mainCol;
				}
				if(m_rendererList[i].m_materials[mats].HasProperty("_TintColor"))
				{
					Color tintColor = m_rendererList[i].m_materials[mats].GetColor("_TintColor");
					tintColor.a = val;
					m_rendererList[i].m_materials[mats].SetColor("_TintColor", tintColor);
				}
		   }
		}
	}

	public void Update()
	{
		if(m_strengthToAlphaCurve == null)
		{
			Logging.LogError("No alpha curve found to convert");
			return;
		}
		
		float value = 0;

		Zone z = ZoneManager.Instance.ActiveZoneObject;
		// Without an active zone, the alpha keeps its previous value for this frame.
		if(z == null)
			return;
		switch(m_transitionSource)
		{
		case TransitionSource.EnvironmentTime:
			{
				EnvironmentManager envManager = z.EnvironmentManager;
				if(envManager == null)
				{
					Logging.LogError("No EnvironmentManager found in zone");
					return;
				}
				// With no EnvironmentManager the frame is skipped after the error is logged, so
				// the alpha is not reset.
				value = envManager.GetTimeOfDay();
			}
			break;
		case TransitionSource.WeatherSystem:
			{
				if(z.WeatherManager == null)
					return;
				value = z.WeatherManager.GetWeatherSystemValue(gameObject);
			}
			break;

		case TransitionSource.WindStrength:
			{
				value = Mathf.Abs(WeatherManager.WindIntensity);
			}
			break;
		}
		
		float alpha = m_strengthToAlphaCurve.Evaluate(value);
		m_prevAlpha = alpha;
		SetAlpha(alpha);
	}
}
