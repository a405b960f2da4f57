using UnityEngine;

/// <summary>
/// Checks time of day
/// </summary>
public class CES2ConditionTaskTimeOfDay : CESConditionTask
{
    //Task specific logic data
    public bool m_dayTime = true;

    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.TimeOfDay;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_timeofday.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.TimeOfDay);
	}
    
    public override void CheckConditions()
    {
        Zone activeZone = ZoneManager.Instance.ActiveZoneObject;
        // With no active zone the result is left as it was from the previous check. A missing
        // EnvironmentManager instead forces false.
        if (activeZone == null){
            Logging.LogError("No active zone for EnvironmentManager found");
            return;
        }
        EnvironmentManager environmentMgr = activeZone.EnvironmentManager;
        if(environmentMgr == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }
        // Satisfied when IsDayTime matches m_dayTime, so setting m_dayTime to false asks for
        // night.
        m_parent.ConditionSatisfied = (environmentMgr.IsDayTime == m_dayTime);
    }
}
