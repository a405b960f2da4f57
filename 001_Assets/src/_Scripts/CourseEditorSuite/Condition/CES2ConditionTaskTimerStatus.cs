using UnityEngine;

/// <summary>
/// Checks the status of a countdown/up timer
/// </summary>
public class CES2ConditionTaskTimerStatus : CESConditionTask
{
    //Task specific logic data
    public string m_timerName;
    public int m_timerIdx;
    public bool m_timerCheckElapsed = false;
    public float m_timerDuration;
    
    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.TimerStatus;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_stopwatch.png";
    }

    public override bool HasExtraText()
    {
        return true;
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.TimerStatus);
	}
    
    public override string GetExtraText()
    {
        // Shows the elapsed time of the named timer, as formatted by the system.
        return m_parent.System.GetTimerElapsedString(m_timerName);
    }

    public override void CheckConditions()
    {
        // With m_timerCheckElapsed set, the named timer is tested against m_timerDuration.
        // Otherwise only whether it is currently timing matters. m_timerIdx is not read here.
        if (m_timerCheckElapsed)
            m_parent.ConditionSatisfied = m_parent.System.IsTimerElapsed(m_timerName, m_timerDuration);
        else
            m_parent.ConditionSatisfied = m_parent.System.IsTiming(m_timerName);
    }
}
