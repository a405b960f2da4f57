/*
 * Fades a renderer's alpha in and out over time and can push the result to child faders. TriggerOn
 * activates the object and starts the fade-in timer. TriggerOff starts the fade-out timer, which
 * wins if both are running; when alpha reaches 0 it deactivates the object, and also child faders
 * when m_alphaChildren is set. Each Update derives m_alpha from the running timer or a sine wave
 * and maps it through m_alphaCurve. It then either toggles the renderer against a cutoff or writes
 * the alpha into every cached material.
 */
using UnityEngine;

public class AlphaFade : MonoBehaviour 
{
	public float m_alpha = 1.0f;
	public bool m_alphaChildren = false;
	public AnimationCurve m_alphaCurve;
	public bool m_binaryAlpha = false;
	public float m_binaryAlphaCutoff = 0.5f;
	public bool m_SinWave = false;
	public float m_SinSpeed = 1.0f;
	public bool m_startFadeOnAwake = false;
	
	Timer m_timerOn = new Timer();
	public float m_fadeInTime = 0.25f;
	public float m_fadeOutTime = 0.25f;
	Timer m_timerOff = new Timer();

	Material[] m_materials;
	AlphaFade[] m_alphaFadeComponents;

//------------------------------------------------------------------------
	void Awake()
	{
		// Applies the serialized starting alpha to the renderer before any timer runs.
		Setup();
		
		if(renderer)
		{
			m_materials = renderer.materials;
		}
		
		if(m_alphaChildren)
		{
			// GetComponentsInChildren includes this component itself, which is why Update skips it
			// when pushing alpha to children.
			m_alphaFadeComponents = GetComponentsInChildren<AlphaFade>();
		}
		
		if(m_startFadeOnAwake)
		{
			TriggerOn();
		}
	}
//------------------------------------------------------------------------
	void Setup()
	{
			if(renderer)
			{
				if(m_binaryAlpha)
				{
					if(m_alpha >= m_binaryAlphaCutoff)
						renderer.enabled = true;
					else
						renderer.enabled = false;			
				}
				else
				{
					Color c = renderer.material.color;
					c.a = m_alpha;
					renderer.material.color = c;
				}
			}		
	}
//------------------------------------------------------------------------
	void Update () 
	{	
		// Going Off should override the Going On
		if(m_timerOn.IsTiming() && m_timerOff.IsTiming())
		{
			m_timerOn.StopTiming();
		}
		
		// this needs to turn off the renderer since if alpha is 0 then we shouldn't render, this is an optimization
		if(renderer)
		{
			// Uses m_alpha as it stood before this frame's timers update it.
			if(Mathf.Approximately(m_alpha, 0))
				renderer.enabled = false;
			else
				renderer.enabled = true;
		}
		
		if(m_timerOn.IsTiming())
		{
			// Linear fade-in: with m_fadeInTime 0.25 and 0.1 s elapsed, alpha is 0.4; the clamp
			// holds it at 1 once elapsed time passes the fade length.
			m_alpha = Mathf.Lerp(0.0f, 1.0f, Mathf.Clamp(m_timerOn.GetElapsed() / m_fadeInTime, 0.0f, 1.0f));
			
			if(Mathf.Approximately(m_alpha, 1.0f))
			{
				m_alpha = 1.0f;
				m_timerOn.StopTiming();
			}
		}
		else if(m_timerOff.IsTiming())
		{
			m_alpha = Mathf.Lerp(1.0f, 0.0f, Mathf.Clamp(m_timerOff.GetElapsed() / m_fadeOutTime, 0.0f, 1.0f));
			
			if(Mathf.Approximately(m_alpha, 0.0f))
			{
				m_alpha = 0.0f;
				m_timerOff.StopTiming();
				gameObject.SetActive(false);
				DisableChildren();
			}
		}
		
		if(m_SinWave)
		{
			// When enabled, the sine wave replaces whatever the timers produced and swings alpha
			// between 0 and 1.
			m_alpha = Mathf.Clamp((1.0f + Mathf.Sin(Time.time * m_SinSpeed)) * 0.5f, 0.0f, 1.0f);
		}
		
		float blendedAlpha = Mathf.Clamp(m_alphaCurve.Evaluate(m_alpha), 0.0f, 1.0f);
		
		if(renderer)
		{
			if(m_binaryAlpha)
			{
				if(blendedAlpha >= m_binaryAlphaCutoff)
					renderer.enabled = true;
				else
					renderer.enabled = false;			
			}
			else
			{
				for (int i = 0; i < m_materials.Length; i++)
				{
					Color c = m_materials[i].color;
					c.a = blendedAlpha;
					m_materials[i].color = c;
				}
			}
		}
		
		if(!m_alphaChildren)
		{
			return;
		}
		
		for( int i=0; i < m_alphaFadeComponents.Length; ++i )
		{
			if(m_alphaFadeComponents[i] == this)
				continue;
			// Children receive the curve-mapped alpha as their raw alpha, which their own Update
			// then maps through their own curve.
			m_alphaFadeComponents[i].m_alpha = blendedAlpha;
		}

	}
//------------------------------------------------------------------------
	public void TriggerOn()
	{
		gameObject.SetActive(true);
		EnableChildren();
		
		m_timerOn.StartTiming();
	}
//------------------------------------------------------------------------
	public void TriggerOff()
	{
		m_timerOff.StartTiming();
	}
//------------------------------------------------------------------------
	void EnableChildren()
	{
		if(m_alphaChildren)
		{
			for( int i = 0; i < m_alphaFadeComponents.Length; ++i )
			{
				m_alphaFadeComponents[i].gameObject.SetActive( true );	
			}
		}
	}
//------------------------------------------------------------------------
	void DisableChildren()
	{
		if(m_alphaChildren)
		{
			for( int i = 0; i < m_alphaFadeComponents.Length; ++i )
			{
				m_alphaFadeComponents[i].gameObject.SetActive( false );	
			}
		}
	}
}
