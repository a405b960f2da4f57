/*
 * Drives a blend between a list of data objects, such as day and night skyboxes, from a scalar
 * time taken from the zone's time of day, wrapped real time, a weather system value or wind
 * intensity. OnEnable has to run first: it collects the curve's flat keyframes, which bound the
 * segments, and records the curve's last key time. Each Update maps the time to a segment and
 * notifies the subclass through SetNextObject or SetPrevObject when the segment changes. It then
 * passes a blend amount to Blend. Reset does the same seeding at once and runs when a zone loads
 * or a time-of-day Reset event arrives.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Will use a curve to determine when to call a set of game object change events
/// During the change period, inform the last and next calls to set the blend amount
/// For example, SkyboxManager defines a skybox for day and a skybox for night
/// The curve determines when the skyboxes switch, the blend amount is [0,1]
/// </summary>
public abstract class MultistepKeyframeCurve<T> : UnityEngine.MonoBehaviour, IMultistepKeyframeGameObject<T>, IEnvironmentTimeSupport
{
    /// <summary>
    /// Overwritten with this in OnEnable, so every SetNextObject, SetPrevObject and Blend call made
    /// through it lands in the subclass's overrides.
    /// </summary>
    public IMultistepKeyframeGameObject<T> m_gameObject;

    /// <summary>
    /// The x axis is the time value from the chosen source; the y values at flat keys are the
    /// levels that the blend amount is normalised between.
    /// </summary>
    public UnityEngine.AnimationCurve m_transitionsCurve;
    /// <summary>
    /// When set, OnEnable copies that component's curve over this one's, so several components can
    /// share one timing curve.
    /// </summary>
    public MultistepKeyframeCurve<UnityEngine.Object> m_referenceCurveOverride;
    /// <summary>
    /// Indexed in parallel with m_transitionKeyframes: the object at index i belongs to the segment
    /// that starts at flat key i.
    /// </summary>
    public List<T> m_dataObjects;
    /// <summary>
    /// Segment index last applied by Update or Reset; Update compares against it to detect a
    /// segment change.
    /// </summary>
    private int m_currKeyframeIndex;
    /// <summary>
    /// Only keyframes whose in and out tangents are both zero; stays null until OnEnable builds it,
    /// which GetKeyframeIndex reports as an error.
    /// </summary>
    private List<UnityEngine.Keyframe> m_transitionKeyframes;
    public TransitionSource m_transitionSource = TransitionSource.EnvironmentTime;
	/// <summary>
	/// Only changes which keyframe count OnEnable expects, one more flat key than objects when
	/// looping and equal counts otherwise.
	/// </summary>
	public bool m_loop = true;
    /// <summary>
    /// Time of the curve's last key among all keys, not just the flat ones; it stays 0 until
    /// OnEnable runs.
    /// </summary>
    private float m_maxTime = 0;

    // Use this for initialization
    public virtual void Start()
    {
        
    }

    /// <summary>
    /// Acts only on load events. For EnvironmentTime it hooks the zone's time-of-day events and its
    /// own zone subscription, then reseeds for every source.
    /// </summary>
    public void HandleZoneEvent(ZoneEventArgs args)
    {
        if (args.IsLoaded)
        {
            if (m_transitionSource == TransitionSource.EnvironmentTime)
            {
                Zone zone = ZoneManager.Instance.ActiveZoneObject;
                if (zone == null)
                {
                    Logging.LogError(("No Zone found for object " + gameObject.name));
                    return;
                }
                EnvironmentManager env = zone.EnvironmentManager;
                if (env == null)
                {
                    Logging.LogError(("No EnvironmentManager found in zone for object " + gameObject.name));
                    return;
                }
                // Removing before adding keeps exactly one subscription when zones load
                // repeatedly; the same holds for the zone event below.
                env.TimeOfDayEventOccurred -= HandleResetEvent;
                env.TimeOfDayEventOccurred += HandleResetEvent;

                ZoneManager.Instance.ZoneEventOccurred -= HandleZoneEvent;
                ZoneManager.Instance.ZoneEventOccurred += HandleZoneEvent;
            }
            // Runs for every transition source, not only EnvironmentTime, so the blend is reseeded
            // whenever a zone finishes loading.
            Reset();
        }
    }

    public virtual void OnEnable()
    {
        m_gameObject = this;

        if (m_referenceCurveOverride != null)
        {
            m_transitionsCurve = m_referenceCurveOverride.m_transitionsCurve;
        }

        // Without data objects nothing is built, so m_transitionKeyframes stays null and m_maxTime
        // stays 0.
        if (m_dataObjects != null && m_dataObjects.Count > 0)
        {
            // get the curve associated with this envrionment transition
            if (m_transitionsCurve != null)
            {

                // keyframes with in/out tangents of zero are considered static states
                // the others are transitions
                UnityEngine.Keyframe[] keyframes = m_transitionsCurve.keys;
                m_transitionKeyframes = new List<UnityEngine.Keyframe>();
                for (int i = 0; i < keyframes.Length; i++)
                {
                    UnityEngine.Keyframe frame = keyframes[i];
                    // Exact zero comparison: a key with any nonzero tangent is treated as part of
                    // a transition and is not a segment boundary.
                    if (frame.inTangent == 0 && frame.outTangent == 0)
                    {
                        m_transitionKeyframes.Add(frame);
                    }
                }
				if (m_loop)
				{
					// For example, two looping objects need three flat keys. A mismatch is only
					// logged, and setup continues.
					if (m_dataObjects.Count + 1 != m_transitionKeyframes.Count)
					{
						Logging.LogError("Data Object count does not equal Transition KeyFrame count in " + gameObject.name + ".  Time based environment may not function as desired! (object count = " + m_dataObjects.Count + " keyframe count = " + m_transitionKeyframes.Count + ").  There should be one more flat keyframe than GameObjects.");
					}    
				}
				else if (m_dataObjects.Count != m_transitionKeyframes.Count)
				{
					Logging.LogError("Data Object count does not equal Transition KeyFrame count in " + gameObject.name + ".  Time based environment may not function as desired! (object count = " + m_dataObjects.Count + " keyframe count = " + m_transitionKeyframes.Count + ").  There should be the same number of flat keyframes as GameObjects.");
					
				}
                m_maxTime = m_transitionsCurve.keys[m_transitionsCurve.length - 1].time; 
            }
            else
            {
                Logging.LogError("Time transition curve is not setup.  Transition cycle will not be available.");
            }        
        }
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Each frame reads a time from the selected source, then finds the segment, fires change
        // notifications and blends; sources not listed leave the time at 0.
        float time = 0;
        // Nothing is blended until a zone exists.
        Zone zone = ZoneManager.Instance.ActiveZoneObject;
        if (zone == null)
        {
            // Do nothing until a Zone is registered.
            return;
        }

        switch (m_transitionSource)
        {
            case TransitionSource.EnvironmentTime:
                EnvironmentManager env = zone.EnvironmentManager;
                if (env == null)
                {
                    Logging.LogError("No EnvironmentManager found in zone");
                    return;
                }
                time = env.GetTimeOfDay();
                break;
            case TransitionSource.RealTime:
                // Wraps elapsed time into the curve's length; with a last key at 24 and Time.time
                // of 30 this gives 6.
                time = UnityEngine.Time.time % m_transitionsCurve.keys[m_transitionsCurve.length - 1].time;
                break;
            case TransitionSource.WeatherSystem: // each zone could have registered a weather manager for one or more environment managers
                if (zone.WeatherManager == null)
                {
                    return;
                }
                // This value is the absolute weather state minus 0.0001, as returned by
                // WeatherManager.GetWeatherSystemValue.
                time = zone.WeatherManager.GetWeatherSystemValue(gameObject);
                break;
            case TransitionSource.WindStrength:
                // The sign of wind intensity carries direction, so only the magnitude is used as
                // time.
                time = UnityEngine.Mathf.Abs(WeatherManager.WindIntensity);
                break;
            default:
                break;
        }

        int keyframeIndex = GetKeyframeIndex(time);
        // Wraps over the object count; with two objects, segment 1 is followed by 0.
        int nextkeyframe = (keyframeIndex + 1) % m_dataObjects.Count;
        // Moving one step forward, for example from 0 to 1 with three objects, calls SetNextObject
        // with the object after the new segment, data[2]. Any other change, such as moving from 1
        // back to 0, calls SetPrevObject with the object before the old segment, data[0].
        if(m_currKeyframeIndex != keyframeIndex)
        {
            int increment = (m_currKeyframeIndex + 1) % m_dataObjects.Count;
            int decrement = (m_currKeyframeIndex - 1 + m_dataObjects.Count) % m_dataObjects.Count;

            if (increment == keyframeIndex)
            {
                if(nextkeyframe < m_dataObjects.Count)
                {
                    m_gameObject.SetNextObject(m_dataObjects[nextkeyframe]);                    
                }                
            }
            else
            {
                m_gameObject.SetPrevObject(m_dataObjects[decrement]);
                
            }
            m_currKeyframeIndex = keyframeIndex;
            // Recomputed from the new index, giving the same value as the line above the change
            // check.
            nextkeyframe = (keyframeIndex + 1) % m_dataObjects.Count;
        }

        float start = m_transitionKeyframes[keyframeIndex].value;
        if (nextkeyframe < m_transitionKeyframes.Count)
        {
            // The multiplier is the reciprocal of the gap between this flat key's value and the
            // next. With values 0.2 and 0.6 it is 2.5, so a curve value of 0.4 gives (0.4 - 0.2) *
            // 2.5 = 0.5.
            float end = 1.0f / (m_transitionKeyframes[nextkeyframe].value - m_transitionKeyframes[keyframeIndex].value);
            // When the next segment wraps to index 0, the multiplier is the first flat key's value
            // itself rather than a reciprocal.
            if (nextkeyframe == 0)
            {
                end = m_transitionKeyframes[nextkeyframe].value;
            }
            float amount = (m_transitionsCurve.Evaluate(time) - start)*end;
            m_gameObject.Blend(amount);
        }
        else
        {
            // Reached when the next index has no flat key, which happens only when data objects
            // outnumber flat keys.
            m_gameObject.Blend(1f);
        }
    }

    public abstract void SetNextObject(T obj);
    public abstract void SetPrevObject(T obj);
    public abstract void Blend(float amount);

    /// <summary>
    /// Returns the index of the flat key just before the first one later than the input. With flat
    /// keys at 0, 6, 18 and 24, a time of 10 gives 1. A time of 24 or more, or one before the first
    /// key, gives the last index, 3.
    /// </summary>
    protected int GetKeyframeIndex(float timeOfDay)
    {
        if (m_transitionKeyframes == null)
        {
            Logging.LogError(gameObject.name + " does not have an initialized curve");
            return 0;
        }
        for (int i = 0; i < m_transitionKeyframes.Count; i++)
        {
            if (m_transitionKeyframes[i].time > timeOfDay)
            {
                // if time is greater than the first frame
                // then the time is in the last
                if (i == 0)
                {
                    return m_transitionKeyframes.Count - 1;
                }
                else
                {
                    //there are i + 1 keyframes, but the accompanying
                    //start is at i - 1
                    return i - 1;
                }
  
            }
        }
        return m_transitionKeyframes.Count - 1;
    }

    /// <summary>
    /// Seeds the objects and blend at once from the current time; only EnvironmentTime and RealTime
    /// are read here, so other sources use a time of 0.
    /// </summary>
    public void Reset()
    {
        float time = 0;
        switch (m_transitionSource)
        {
            case TransitionSource.EnvironmentTime:
                Zone zone = ZoneManager.Instance.ActiveZoneObject;
                if (zone == null)
                {
                    // Do nothing until a Zone is registered.
                    return;
                }
                EnvironmentManager env = zone.EnvironmentManager;
                if (env == null)
                {
                    Logging.LogError("No EnvironmentManager found in zone for " + gameObject.name);
                    return;
                }
                time = env.GetTimeOfDay();
                break;
            case TransitionSource.RealTime:
                time = UnityEngine.Time.time % m_transitionsCurve.keys[m_transitionsCurve.length - 1].time;
                break;
            default:
                break;
        }
        int keyframeIndex = GetKeyframeIndex(time);
        // The next index falls back to 0 when it would pass the object count; with two objects,
        // index 1 gives 2, which becomes 0.
        int nextkeyframe = keyframeIndex + 1 > m_transitionKeyframes.Count ? 0 : keyframeIndex+1;
        if (nextkeyframe >= m_dataObjects.Count)
        {
            nextkeyframe = 0;
        }
        // With looping, the last flat key index equals the object count. For example, two objects
        // have three keys, so a time at or past the last key gives index 2, and this check logs it
        // and returns.
        if(keyframeIndex >= m_dataObjects.Count || keyframeIndex < 0)
        {
            Logging.LogError(gameObject.name + " does not have enough GameObjects transitions (" + keyframeIndex + ")");
            return;
        }
        // The current segment's object is passed first and the following one second, so the last
        // SetNextObject call names the upcoming object.
        SetNextObject(m_dataObjects[keyframeIndex]);
        SetNextObject(m_dataObjects[nextkeyframe]);

        float start = m_transitionKeyframes[keyframeIndex].value;
        // Unlike Update, this uses the reciprocal even when the next index wraps to 0.
        float end = 1.0f / (m_transitionKeyframes[nextkeyframe].value - m_transitionKeyframes[keyframeIndex].value);

        float amount = (m_transitionsCurve.Evaluate(time) - start) * end;
        m_gameObject.Blend(amount);

        // Storing the index stops the next Update from treating this segment as a change.
        m_currKeyframeIndex = keyframeIndex;
        
    }

    /// <summary>
    /// Other time-of-day event types are ignored.
    /// </summary>
    public void HandleResetEvent(TimeOfDayEventArgs args)
    {
        if (args.TimeOfDay == TimeOfDayEventType.Reset)
        {
            Reset();
        }
    }

    /// <summary>
    /// Last key time of the curve, set in OnEnable; 0 before that or when there are no data
    /// objects.
    /// </summary>
    public float MaxTime
    {
        get
        {
            return m_maxTime;
        }
    }
}
