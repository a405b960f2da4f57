using UnityEngine;

/// <summary>
/// While an event runs, blends the camera's Bloom lens flare settings from the values captured at
/// Start toward the serialized targets, and back when the event stops.
/// </summary>
public class BloomAffector : ObjectEventListener 
{
	[SerializeField]
	private bool m_transitionIn = true;				// True: change this value when triggered; False: change when done.	
	[SerializeField]
	private float m_duration = 1;	// Time in seconds to transit to the target post process settings
	
	[SerializeField]
	private bool m_transitionOut = true;			// True: change back to the original settings after being triggered
	[SerializeField]
	private float m_outroDuration = 1.0f;		// Time in seconds to transit back to the original post process settings
		
	[SerializeField]
	private Transform m_camera;						// Need this to grab a Bloom script and grab it's variables for lerping/setting.
	
	[SerializeField]
	private AnimationCurve m_transitionCurve;
	[SerializeField]
	private AnimationCurve m_transitionOutroCurve;
		
	
	[SerializeField]
	private float m_targetIntensity;				// Resultant Intensity of this object being triggered
	[SerializeField]
	private float m_targetThreshold;				// Resultant Threshold of this object being triggered
	[SerializeField]
	private float m_targetStretchWidth;			// Resultant Stretch Width of this object being triggered
	
	private float m_defaultLocalIntensity;			// Change these components back to the default when we're done with the transition(s)
	private float m_defaultThreshold;				// Change these components back to the default when we're done with the transition(s)
	private float m_defaultStretchWidth;			// Change these components back to the default when we're done with the transition(s)
	
	private Bloom m_bloom;
	private Timer m_timer = new Timer();			// Time window (m_duration) to transit the post process settings
	private Timer m_outroTimer = new Timer();		// Time window (m_outroDuration) to transit the post process settings

	// Use this for initialization
	void Start () 
	{
		if(!m_camera)
		{
			return;
		}
		
		m_bloom = m_camera.GetComponent<Bloom>();
		
		if(!m_bloom)
		{
			Logging.LogWarning("BloomAffector: camera does not contain a Bloom component!");
			return;
		}
		
		if(!m_transitionIn && !m_transitionOut)
		{
		}
		
		// Defaults are captured once at Start, so later changes made elsewhere to the Bloom
		// settings are not treated as defaults.
		m_defaultLocalIntensity = m_bloom.lensflareIntensity;
		m_defaultThreshold = m_bloom.lensflareThreshhold;
		m_defaultStretchWidth = m_bloom.hollyStretchWidth;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// With no camera or no Bloom component, this component does nothing.
		if(m_bloom == null)
		{
			return;
		}
	
		if(!m_timer.IsTiming() && !m_outroTimer.IsTiming())
		{
			return;
		}
		
		if(m_timer.IsTiming())
		{
			// A zero duration ends the timer without touching the settings.
			if(Mathf.Approximately(m_duration, 0))
			{
				m_timer.StopTiming();
				return;
			}
			
			if(m_timer.GetElapsed() >= m_duration)
			{
				m_timer.StopTiming();
				
				// Set back to base amount
				m_bloom.lensflareIntensity = m_defaultLocalIntensity;
				m_bloom.lensflareThreshhold = m_defaultThreshold;
				m_bloom.hollyStretchWidth = m_defaultStretchWidth;
				
				return;
			}
		
			// Example: with m_duration 2 and 0.5 seconds elapsed, the curve is sampled at 0.25. A
			// blend of 0 gives the defaults and 1 gives the full targets.
			float ratio = Mathf.Clamp(m_timer.GetElapsed() / m_duration, 0.0f, 1.0f);
			float blend = Mathf.Clamp(m_transitionCurve.Evaluate(ratio), 0.0f, 1.0f);
			m_bloom.lensflareIntensity = Mathf.Lerp(m_defaultLocalIntensity, m_targetIntensity, blend);
			m_bloom.lensflareThreshhold = Mathf.Lerp(m_defaultThreshold, m_targetThreshold, blend);
			m_bloom.hollyStretchWidth = Mathf.Lerp(m_defaultStretchWidth, m_targetStretchWidth, blend);
		}
		// The outro blends in the same default-to-target direction, so an outro curve value of 0
		// means the defaults and 1 means the targets.
		if(m_outroTimer.IsTiming())
		{
			if(Mathf.Approximately(m_outroDuration, 0))
			{
				m_outroTimer.StopTiming();
				return;
			}
			
			// When both timers run and the intro branch does not return early, the outro's values
			// are written last and win.
			if(m_outroTimer.GetElapsed() >= m_outroDuration)
			{
				m_outroTimer.StopTiming();
			
				// Set back to base amount
				m_bloom.lensflareIntensity = m_defaultLocalIntensity;
				m_bloom.lensflareThreshhold = m_defaultThreshold;
				m_bloom.hollyStretchWidth = m_defaultStretchWidth;
				
				return;
			}
		
			float ratio = Mathf.Clamp(m_outroTimer.GetElapsed() / m_outroDuration, 0.0f, 1.0f);
			float blend = Mathf.Clamp(m_transitionOutroCurve.Evaluate(ratio), 0.0f, 1.0f);
			m_bloom.lensflareIntensity = Mathf.Lerp(m_defaultLocalIntensity, m_targetIntensity, blend);
			m_bloom.lensflareThreshhold = Mathf.Lerp(m_defaultThreshold, m_targetThreshold, blend);
			m_bloom.hollyStretchWidth = Mathf.Lerp(m_defaultStretchWidth, m_targetStretchWidth, blend);		
		}
	}

	// ObjectEventListener overrides
	public override void OnEventStart()
	{
		if(m_transitionIn)
		{
			m_timer.StartTiming();
		}
	}
	public override void OnEventStop()
	{
		// Start the transition back to the default setting
		if(m_transitionOut)
		{
			m_outroTimer.StartTiming();
		}
	}
}
