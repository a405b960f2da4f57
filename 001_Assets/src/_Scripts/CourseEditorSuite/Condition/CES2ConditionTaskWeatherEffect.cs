using UnityEngine;

/// <summary>
/// Checks different characteristics of the wind
/// </summary>
public class CES2ConditionTaskWeatherEffect : CESConditionTask
{
    //Task specific logic data
    public bool m_considerDirection = false;
    public float m_windSpeedThreshold = 1f;
    public bool m_windForward = true;

    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.WeatherEffect;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_weather.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.WeatherEffect);
	}
    
    public override void CheckConditions()
    {
        if (m_considerDirection)
        {
            // Directional mode reads only the x component of the wind. Forward needs x at or above
            // the threshold, backward at or below its negative; with threshold 1, backward needs x
            // <= -1.
            m_parent.ConditionSatisfied = ((m_windForward && WeatherManager.WindVelocity.x >= m_windSpeedThreshold)
                                         || (!m_windForward && WeatherManager.WindVelocity.x <= -m_windSpeedThreshold));
        }
        else
        {
            // Otherwise the total wind speed is compared with direction ignored, and the threshold
            // is inclusive.
            m_parent.ConditionSatisfied = (WeatherManager.WindSpeed >= m_windSpeedThreshold);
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
