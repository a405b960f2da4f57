/*
 * Blends the global fog color toward a configured color when the event starts, and back to the
 * color captured at Start when it stops, over m_LerpTime seconds.
 */
using UnityEngine;

public class FogAffector : ObjectEventListener 
{
	[SerializeField]
	private Color m_fogColor = Color.white;
	
	[SerializeField]
	private float m_LerpTime = 1.0f;
	
	private Timer m_timer = new Timer();
	
	// cache these values when we're OnEventStart() / OnEventStop()
	Color lerpToColor = Color.white;
	Color originalFogColor = Color.white;
	
	// Use this for initialization
	void Start () 
	{
		originalFogColor = RenderSettings.fogColor;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!m_timer.IsTiming())
		{
			return;
		}
		
		if(Mathf.Approximately(m_LerpTime, 0))
		{
			RenderSettings.fogColor = lerpToColor;
			
			m_timer.StopTiming();
			return;
		}
		
		if(m_timer.GetElapsed() >= m_LerpTime)
		{
			RenderSettings.fogColor = lerpToColor;
			
			m_timer.StopTiming();
			return;
		}
		
		float ratio = Mathf.Clamp(m_timer.GetElapsed() / m_LerpTime, 0.0f, 1.0f);
		// Each frame blends from the current fog color rather than the start color, so the change
		// eases out; once elapsed time reaches m_LerpTime the target is set exactly.
		RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, lerpToColor, ratio);
	}

	public override void OnEventStart()
	{
		Logging.Log("START", false);
		lerpToColor = m_fogColor;
		
		m_timer.StartTiming();
	}
	public override void OnEventStop()
	{
		Logging.Log("END", false);
		lerpToColor = originalFogColor;
		
		m_timer.StartTiming();
	}
}
