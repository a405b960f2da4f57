/*
 * Checks the quest system's current active quest, either for the absence of any quest or for a
 * quest whose title matches m_questName. It reads the QuestSystem singleton on every call and
 * needs no Init or scene references.
 */
using UnityEngine;

public class CES2ConditionTaskActiveQuest : CESConditionTask
{
	public string	m_questName;
	public int		m_questIdx;
	public bool		m_noQuest;
	
	//------------------------------------------------------------
    public CES2ConditionTaskActiveQuest()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.ActiveQuest;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_quest.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.ActiveQuest);
	}
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		QuestItem activeQuest = Singleton<QuestSystem>.Instance.ActiveQuest;
		
		// With m_noQuest set, the quest name is ignored and the condition holds only while no
		// quest is active.
		if ( m_noQuest )
		{
			m_parent.ConditionSatisfied = ( activeQuest == null );
			return;
		}
		
		if ( activeQuest != null )
		{
			// The match is an exact, case-sensitive string comparison on the quest's title.
			m_parent.ConditionSatisfied = ( activeQuest.m_title == m_questName );
		}
		else
		{
			m_parent.ConditionSatisfied = false;
		}
	}
}
