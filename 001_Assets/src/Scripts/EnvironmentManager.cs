/*
 * Keeps an in-game clock in hours that wraps at 24 to count days. Each frame it drains health from
 * every Health component at a rate read from a curve keyed to the hour. It compares the hour with
 * the previous frame's hour to raise Midnight, Sunrise, Noon or Sunset events through a delegate.
 * Reset jumps the clock and raises a Reset event.
 */
using UnityEngine;

public class EnvironmentManager : MonoBehaviour
{
    public bool m_autoTimePassage = true;
    public bool m_suspendTimeOfDayEffects = false;
    public bool m_showDebugTime;
    public float m_timeOfDay = 12f;
    public float m_secondsPerHour = 10f;
    /// <summary>
    /// Hour at the start of the current frame; an event fires when the clock crosses a threshold
    /// between this and m_timeOfDay.
    /// </summary>
    private float m_prevTimeOfDay = -1f;
    
    // number of days that have passed
    private int m_dayCount = 1;

    public AnimationCurve m_timeOfDayAttrition;
    public GUIStyle m_debugTextStyle;

    public float m_sunriseTime = 6f;
    public float m_sunsetTime = 18f;

    public GameObject m_orbitRoot;

    public float GetTimeOfDay()
    {
        return m_timeOfDay;
    }

    public int GetDayCount()
    {
        return m_dayCount;
    }

    public void SetDayCount(int day)
    {
        m_dayCount = day;
    }

    public bool SuspendTimeOfDayEffects
    {
        get
        {
            return m_suspendTimeOfDayEffects;
        }
        set
        {
            m_suspendTimeOfDayEffects = value;
        }
    }

    /// <summary>
    /// Defaults to adding one day, so setting only the hour also advances the day count.
    /// </summary>
    public void SetTimeOfDay(float time, int addDays = 1)
    {
        Reset(time, addDays);
    }

    public delegate void TimeOfDayEventHandler(TimeOfDayEventArgs args);
    public TimeOfDayEventHandler TimeOfDayEventOccurred;

    public void Start()
    {
        // Subscribing here makes the delegate non-null before Update invokes it without a check.
        TimeOfDayEventOccurred += LogTimeOfDayChange;
    }

    public void Update()
    {
        m_prevTimeOfDay = m_timeOfDay;

        if (m_autoTimePassage)
        {
            // Advances by real seconds divided by seconds per in-game hour: at 10 seconds per
            // hour, a 0.5 second frame adds 0.05 hours.
            m_timeOfDay = Mathf.Abs(m_timeOfDay + Time.deltaTime / m_secondsPerHour);
            if (m_timeOfDay >= 24f)
            {
                // Keeps the part past 24, so 24.03 becomes 0.03 and one day is counted.
                m_timeOfDay  = m_timeOfDay % 24f;
                m_dayCount++;
            }
        }
        
        if (m_timeOfDayAttrition != null)
        {
            Health[] entities = FindObjectsOfType(typeof(Health)) as Health[];

            // Damage is the curve's rate at this hour times the hours this frame spans, which
            // applies even when time passage is off; negative rates are clamped to zero.
            float dmg = m_timeOfDayAttrition.Evaluate(m_timeOfDay) * (Time.deltaTime / m_secondsPerHour);
            dmg = (dmg < 0)? 0 : dmg;
            foreach (Health entity in entities)
            {
                entity.ApplyDamage(dmg);
            }
        }

        // The else-if chain raises at most one event per frame; midnight is detected as a wrap
        // from above 23 to below 1.
        if (m_timeOfDay >= 0f && m_timeOfDay < 1f && m_prevTimeOfDay > 23f)
        {
            TimeOfDayEventOccurred(new TimeOfDayEventArgs(TimeOfDayEventType.Midnight));
        }
        else if (m_timeOfDay >= m_sunriseTime && m_prevTimeOfDay < m_sunriseTime)
        {
            TimeOfDayEventOccurred(new TimeOfDayEventArgs(TimeOfDayEventType.Sunrise));
        }
        else if (m_timeOfDay >= 12f && m_prevTimeOfDay < 12f)
        {
            TimeOfDayEventOccurred(new TimeOfDayEventArgs(TimeOfDayEventType.Noon));
        }
        else if (m_timeOfDay >= m_sunsetTime && m_prevTimeOfDay < m_sunsetTime)
        {
            TimeOfDayEventOccurred(new TimeOfDayEventArgs(TimeOfDayEventType.Sunset));
        }

        if (m_orbitRoot != null)
        {
            GameObject player = PlayerManager.GetPlayer(ActorType.Girl);
            if (player != null)
            {
                m_orbitRoot.transform.position = player.transform.position;
            }
        }
    }

    public bool IsDayTime
    {
        get
        {
            return (m_timeOfDay >= m_sunriseTime && m_timeOfDay < m_sunsetTime);
        }
    }

    public void Reset(float time, int addDays = 1)
    {
        m_timeOfDay     = time;
        // Matching the previous hour stops the jump itself from counting as a threshold crossing
        // on the next frame.
        m_prevTimeOfDay = time;
        m_dayCount      += addDays;

        // Covers calls made before Start has subscribed the logger.
        if (TimeOfDayEventOccurred != null)
        {
            TimeOfDayEventOccurred(new TimeOfDayEventArgs(TimeOfDayEventType.Reset));
        }
    }

    private void LogTimeOfDayChange(TimeOfDayEventArgs args)
    {
        Logging.Log("Time of Day Event: " + args.TimeOfDay, false);
    }
}
