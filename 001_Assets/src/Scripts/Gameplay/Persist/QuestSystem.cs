using System;
using System.Collections.Generic;
using UnityEngine;

// The quest the player is on. A quest is known from the first time a level
// script names it (FindQuest); a script makes it active, and clearing the
// active quest completes it (QuestCompletionOccurred). The active quest is
// kept as committed on Commit and goes back to it on Revert (death).
public class QuestSystem
{
	public Action<QuestCompletionArgs> QuestCompletionOccurred;

	private List<QuestItem> m_quests = new List<QuestItem>();
	private int m_activeQuestID = -1;
	private int m_committedQuestID = -1;

	public static QuestSystem Instance
	{
		get { return Singleton<QuestSystem>.Instance; }
	}

	public int ActiveQuestID
	{
		get { return m_activeQuestID; }
		set { m_activeQuestID = value; }
	}

	// null when no quest is active
	public QuestItem ActiveQuest
	{
		get { return FindQuest(m_activeQuestID); }
	}

	public QuestItem FindQuest(string title)
	{
		if (string.IsNullOrEmpty(title))
		{
			return null;
		}

		for (int i = 0; i < m_quests.Count; ++i)
		{
			if (m_quests[i].m_title == title)
			{
				return m_quests[i];
			}
		}

		QuestItem quest = new QuestItem(m_quests.Count, title);
		m_quests.Add(quest);
		return quest;
	}

	private QuestItem FindQuest(int uniqueID)
	{
		for (int i = 0; i < m_quests.Count; ++i)
		{
			if (m_quests[i].UniqueID == uniqueID)
			{
				return m_quests[i];
			}
		}
		return null;
	}

	public void ClearActiveQuest()
	{
		QuestItem completed = ActiveQuest;
		m_activeQuestID = -1;

		if (completed != null && QuestCompletionOccurred != null)
		{
			QuestCompletionOccurred(new QuestCompletionArgs(completed.m_title));
		}
	}

	public void Commit()
	{
		m_committedQuestID = m_activeQuestID;
	}

	public void Revert()
	{
		m_activeQuestID = m_committedQuestID;
	}
}
