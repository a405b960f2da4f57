/*
 * Checks whether a given insight id is among the unlocked insight ids reported by the
 * SaveLoadManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class CES2ConditionTaskInsightUnlocked : CESConditionTask
{
    public string m_insightId = null;

    private SaveLoadManager m_slm;

    
    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.InsightUnlocked;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_insight.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.InsightUnlocked);
    }


    public override void CheckConditions()
    {
        // The manager is acquired lazily and cached; while acquisition fails, the condition is
        // false and the next check tries again.
        if (m_slm == null)
        {
            m_slm = Game.AcquireComponent<SaveLoadManager>();
        }
        if (m_slm == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }

        List<string> unlockedInsights = m_slm.GetUnlockedInsightIds();
        // List.Contains uses string equality, so the id must match exactly, including case.
        m_parent.ConditionSatisfied = unlockedInsights.Contains(m_insightId);
    }
}
