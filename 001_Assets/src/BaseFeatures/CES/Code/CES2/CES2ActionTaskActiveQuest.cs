/*
 * Sets or clears the QuestSystem's active quest in a single DoWork call, and marks the action
 * complete when the change is made.
 */
using System;

[Serializable]
public class CES2ActionTaskActiveQuest : CESActionTask 
{
  public string m_questName = null;
  public int m_questIdx = 0;
  public bool m_clearQuest = false;

	public override ActionTaskType GetTaskType() { return ActionTaskType.SetActiveQuest; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_quest.png"; }

	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
			CES2Action.GetTaskTypeName(ActionTaskType.SetActiveQuest);
	}

  public override void DoWork()
  {
    DebugTools.BeginProfile("CES2ActionTaskActiveQuest.DoWork");

    // Clearing uses neither m_questName nor m_questIdx.
    if (m_clearQuest)
    {
      Singleton<QuestSystem>.Instance.ClearActiveQuest();
      m_parent.ActionCompleted = true;
    }
    else
    {
      // The quest is looked up by name, but its UniqueID becomes the active ID. When no quest
      // matches, the action stays incomplete.
      QuestItem newQuest = Singleton<QuestSystem>.Instance.FindQuest(m_questName);
      if (newQuest != null)
      {
        Singleton<QuestSystem>.Instance.ActiveQuestID = newQuest.UniqueID;
        m_parent.ActionCompleted = true;
      }
    }
    
    DebugTools.EndProfile();
  }
}
