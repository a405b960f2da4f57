/*
 * Runs a timed weather transition on a weather pattern object. Init finds the WeatherManager on
 * the pattern or, failing that, on its parent, which switches on parent mode. DoWork starts the
 * timer and pulls the first subscribed values. Each DoUpdate then refreshes subscriptions, reads
 * the curves at the elapsed fraction, scales the weather value by the intensity's magnitude and
 * pushes it to the manager, adds wind and audio to WeatherManager's static accumulators, and
 * completes the action once the change length has run. Two small types pair subscription names
 * with a delegate or with a publisher id and update method.
 */
using UnityEngine;

public class CES2ActionTaskWeatherEffect : CESActionTask 
{
	public GameObject m_weatherPattern = null; // Now we point it directly at the prefab.
    public AnimationCurve m_weatherChange = null; 
    public AnimationCurve m_weatherWindChange = null;
    public float m_weatherChangeLength;
	/// <summary>
	/// The default curve stays at zero from 0 to 1, so unless edited it adds nothing to audio
	/// intensity.
	/// </summary>
	public AnimationCurve m_audioIntensity = new AnimationCurve( new Keyframe(0f, 0f), new Keyframe(1f, 0f) );
	
	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.WeatherEffect;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_weather.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.WeatherEffect);
	}
	
	Timer m_timer;
	WeatherManager m_weatherManager;
	bool	m_parentMode = false; // in this mode, the object script is on the PARENT of the weather_pattern gameObject rather than the pattern itself
	/// <summary>
	/// Runtime intensity that subscribers write through UpdateIntensity; m_originalIntensity is
	/// passed as its base value.
	/// </summary>
	private float m_intensity = 1;
	public float m_originalIntensity = 1;

    public override void MapSubscriptions()
    {
		// Exposes intensity to publishers under this label so they can drive UpdateIntensity.
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Intensity [-1...1]", UpdateIntensity));
    }

    public void UpdateIntensity(float theValue, PublisherUpdateMethod method)
    {
		m_parent.UpdateSubscriptionValue(ref m_intensity, m_originalIntensity, theValue, method);
		// Clamped after the subscription update, so 1.4 becomes 1; the sign is later dropped by
		// Mathf.Abs in DoUpdate.
		m_intensity = Mathf.Clamp(m_intensity, -1, 1);
    }
	
	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		// Created before the null check, so DoUpdate and ProgressBarPct still have a timer when
		// the pattern is missing.
		m_timer = new Timer();
		
		if( m_weatherPattern == null )
		{
			Logging.LogWarning("WeatherPattern GameObject was null in " + m_parent.m_name + " (" + m_parent.System.name + ")");
			return;
		}
		
		m_weatherManager = m_weatherPattern.GetComponent<WeatherManager>();
		
		// Fallback to the parent: the pattern is then treated as one system of the parent's
		// manager.
		if( m_weatherManager == null && m_weatherPattern.transform.parent != null )
		{
			m_weatherManager = m_weatherPattern.transform.parent.GetComponent<WeatherManager>();
			m_parentMode = true;
		}
		
		if( m_weatherManager == null )
		{
			Logging.LogError("WeatherManager was null");
		}
	}
	
	public override void DoWork ()
	{
		DebugTools.BeginProfile("CES2ActionTaskWeatherEffect.DoWork");

		if( m_weatherPattern == null )
		{
			Logging.LogError("WeatherPattern GameObject was null in " + m_parent.m_name + " (" + m_parent.System.name + ")");
			m_parent.ActionCompleted = true;
		}
		
		m_timer.StartTiming();
		
		// Pulls subscription values now so the first update already uses them.
		m_parent.UpdateSubscriptions();
		
		DebugTools.EndProfile();
	}
	
	public override void DoUpdate ()
	{
		DebugTools.BeginProfile("CES2ActionTaskWeatherEffect.DoUpdate");
		
		base.DoUpdate();
		
		m_parent.UpdateSubscriptions();
		
		if( m_timer.IsTiming() )
		{
			// Clamped so the curves are read only over 0 to 1, even after the change length has
			// passed.
			float elapsedPercent = Mathf.Clamp01( m_timer.GetElapsedPercentage(m_weatherChangeLength) );				
				
			if( m_weatherPattern != null && m_weatherChange != null )
			{
				// Example: curve gives 0.8 halfway through and intensity is -0.5, so value is 0.8
				// × 0.5 = 0.4.
				float value = Mathf.Clamp01( m_weatherChange.Evaluate(elapsedPercent) ) * Mathf.Abs(m_intensity);
				
				WeatherManager weatherManager = m_weatherPattern.GetComponent<WeatherManager>();
				
				// Outside parent mode the value goes to each system of the pattern's own manager;
				// in parent mode only this pattern is set.
				if( m_parentMode == false )
				{
					if( m_weatherManager != null )
					{
						for( int i = 0; i < m_weatherManager.WeatherStates.Length; ++i )
						{
							GameObject system = weatherManager.WeatherSystems[i];
							m_weatherManager.SetWeatherSystemValue(system,  value);
						}
					}
					else
					{
						Logging.LogError("WeatherManager was null");
					}
				}
				else
				{
					if( m_weatherManager != null )
					{
						m_weatherManager.SetWeatherSystemValue(m_weatherPattern, value);
					}
					else
					{
						Logging.LogError("WeatherManager was null");
					}
				}
			}
			
			if( m_weatherWindChange != null )
			{
                WeatherManager.AccumulateWindIntensity(m_weatherWindChange.Evaluate(elapsedPercent));
				// Audio is accumulated only when a wind curve is set.
				WeatherManager.AccumulateAudioIntensity(m_audioIntensity.Evaluate(elapsedPercent));
			}
			
			if( m_timer.IsRunElapsed(m_weatherChangeLength) == true )
			{
				// Stopping the timer makes later updates skip the curve work.
				m_timer.StopTiming();
				
				m_parent.ActionCompleted = true;
			}
		}
		
		DebugTools.EndProfile();
	}
	
	public override bool UsesProgressBar ()
    {
        // Shown only while the action is active and unfinished and has a positive length.
        return m_parent.IsActivated && !m_parent.ActionCompleted && m_weatherChangeLength > 0.0f;
    }
	
	public override float ProgressBarPct 
	{
	    get 
		{
	        if( m_timer != null )
			{
				// Unlike DoUpdate, this percentage is not clamped.
				return m_timer.GetElapsedPercentage( m_weatherChangeLength );
			}
	        else
	            return 0;
	    }
	}
		
}

/// <summary>
/// Pairs a subscribable variable name with the delegate that receives its updates.
/// </summary>
public struct SubscriptionPackage2
{
	public string				m_variableName;
	public CES2Action.SubscriptionDelegate m_updateFn;

	public SubscriptionPackage2(string v, CES2Action.SubscriptionDelegate fn)
	{
		m_variableName = v;
		m_updateFn     = fn; 
	}
};

/// <summary>
/// Serializable link from a variable name to a publisher id and the update method to apply.
/// </summary>
[System.Serializable]
public class SubscriptionPairing
{
	public string  				m_variableName;
	public int					m_publisherId;
	public PublisherUpdateMethod m_updateMethod;

	public SubscriptionPairing(string v, int id, PublisherUpdateMethod m)
	{
		m_variableName = v;
		m_publisherId  = id; 
		m_updateMethod = m;
	}
}
