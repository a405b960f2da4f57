/*
 * Blends this object's Light color and intensity toward configured values when the event starts,
 * and back to the values cached at Start when it stops. Both events only set the target and
 * restart the shared timer, so a stop during a start blend turns around from wherever the light
 * currently is.
 */
using UnityEngine;

public class LightAffector : ObjectEventListener 
{
	
	Light m_Light;
	
	[SerializeField]
	private Color m_Color = Color.white;
	
	[SerializeField]
	private float m_Intensity = 0.5f;
	
	[SerializeField]
	private float m_LerpTime = 1.0f;
	
	private Timer m_timer = new Timer();
	
	// cache these values when we're OnEventStart() / OnEventStop()
	Color lerpToColor = Color.white;
	float lerpToIntensity = 0.5f;
	
	// original light values, restored on OnEventStop()
	Color m_OriginalColor = Color.white;
	float m_OriginalIntensity = 0.5f;
	
	// Use this for initialization
	void Start () 
	{
		m_Light = gameObject.GetComponent<Light>();
		if(m_Light)
		{
			m_OriginalColor = m_Light.color;
			m_OriginalIntensity = m_Light.intensity;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!m_timer.IsTiming())
		{
			return;
		}
		
		if(!m_Light)
		{
			return;
		}
		
		if(Mathf.Approximately(m_LerpTime, 0))
		{
			m_Light.color = lerpToColor;
			m_Light.intensity = lerpToIntensity;
			
			m_timer.StopTiming();
			return;
		}
		
		if(m_timer.GetElapsed() >= m_LerpTime)
		{
			m_Light.color = lerpToColor;
			m_Light.intensity = lerpToIntensity;
			
			m_timer.StopTiming();
			return;
		}
		
		// Example: with m_LerpTime 1 and 0.25 s elapsed, the light closes a quarter of its
		// remaining gap this frame; at 1 s the target is snapped.
		float ratio = Mathf.Clamp(m_timer.GetElapsed() / m_LerpTime, 0.0f, 1.0f);
		m_Light.color = Color.Lerp(m_Light.color, lerpToColor, ratio);
		m_Light.intensity = Mathf.Lerp(m_Light.intensity, lerpToIntensity, ratio);
	}

	public override void OnEventStart()
	{
		lerpToColor = m_Color;
		lerpToIntensity = m_Intensity;
		
		m_timer.StartTiming();
	}
	public override void OnEventStop()
	{
		lerpToColor = m_OriginalColor;
		lerpToIntensity = m_OriginalIntensity;
		
		m_timer.StartTiming();
	}
}
