/*
 * Unlocks an insight by id. When the unlock call reports success, it shows the insight's icon and
 * plays the unlock sound, unless capture mode is on or m_showIcon is off. The action completes
 * after a single DoWork whether or not anything was unlocked.
 */
using UnityEngine;

public class CES2ActionTaskInsightUnlock : CESActionTask
{
    public string m_insightId;
    public bool m_showIcon = true;


    public override ActionTaskType GetTaskType() { return ActionTaskType.InsightUnlock; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_insight.png"; }
    public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.InsightUnlock); }

    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskInsightUnlock.DoWork");

        SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();

        // A null or empty id only logs an error; the action still completes.
        if (!string.IsNullOrEmpty(m_insightId))
        {
            if (slm.InsightUnlocked(m_insightId, false, false))
            {
                if (!GamestateManager.Instance.CaptureMode && m_showIcon)
                {
                    UIManager uiMgr = Game.AcquireComponent<UIManager>();
                    if (uiMgr != null)
                    {
                        uiMgr.ShowInsightIcon(m_insightId, false, false);
                    }

                    AudioController.Play("Sfx_Insight_Unlocked");
                }
            }
        }
        else
        {
            Logging.LogError("Can't unlock blank Insight ID");
        }

        m_parent.ActionCompleted = true;

        DebugTools.EndProfile();
    }
}
