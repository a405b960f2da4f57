/*
 * Sets its parent event's triggered flag when the absolute wind speed crosses m_windSpeedThreshold
 * in the configured direction, checked on each update. GetExtraText shows the signed wind speed
 * with one decimal.
 */
using UnityEngine;

public class CES2EventTaskWeatherEffect : CESEventTask
{
    public float        m_windSpeedThreshold = 1.0f;
    public bool         m_increasing = true;

    /// <summary>
    /// Holds the previous update's absolute speed and starts at 0. With increasing set and a
    /// threshold of 1.0, a wind already at 3.0 fires on the first update.
    /// </summary>
    float               m_lastWindSpeed;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.WeatherEffect;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_weather.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" +
            CES2Event.GetTaskTypeName(EventTaskType.WeatherEffect);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        // Once the flag is set, sampling stops, so m_lastWindSpeed keeps the value from the
        // triggering update.
        if (!m_parent.EventTriggered)
        {
            float curWindSpeed = Mathf.Abs(WeatherManager.WindSpeed);

            if (m_increasing)
            {
                // Needs a strict change from below to at-or-above. With threshold 1.0, last 0.8
                // and current 1.2 fires; last 1.0 and current 1.2 does not.
                if (m_lastWindSpeed < m_windSpeedThreshold && curWindSpeed >= m_windSpeedThreshold)
                {
                    m_parent.EventTriggered = true;
                }
            }
            else
            {
                if (m_lastWindSpeed > m_windSpeedThreshold && curWindSpeed <= m_windSpeedThreshold)
                {
                    m_parent.EventTriggered = true;
                }
            }

            m_lastWindSpeed = curWindSpeed;
        }
    }

    public override bool HasExtraText()
    {
        return true;
    }

    public override string GetExtraText()
    {
        return WeatherManager.WindSpeed.ToString("N1");
    }
}
