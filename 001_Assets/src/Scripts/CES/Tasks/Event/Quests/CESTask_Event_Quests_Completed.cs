/*
 * Triggers the parent CES2Event when the QuestSystem singleton reports a completed quest whose
 * title equals m_questName. Init subscribes to QuestCompletionOccurred and Term unsubscribes, but
 * each step is skipped when no QuestSystem instance exists.
 */
using UnityEngine;

public class CES2EventTaskQuestComplete : CESEventTask
{
    public string m_questName;

    public int m_questIdx;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.QuestCompletion;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_quest.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.QuestCompletion);
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        // Without an instance at Init time, the task never subscribes and so never fires.
        if (Singleton<QuestSystem>.Instance != null)
        {
            Singleton<QuestSystem>.Instance.QuestCompletionOccurred += OnQuestCompleted;
        }
    }

    public override void Term()
    {
        if (Singleton<QuestSystem>.Instance != null)
        {
            Singleton<QuestSystem>.Instance.QuestCompletionOccurred -= OnQuestCompleted;
        }
    }

    private void OnQuestCompleted(QuestCompletionArgs args)
    {
        // This is an exact, case-sensitive string comparison of titles.
        if (m_parent.IsSystemActive && m_parent.IsActivated && args.m_questTitle == m_questName)
        {
            m_parent.EventTriggered = true;
        }
    }
}
