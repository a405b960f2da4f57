using UnityEngine;

// A quest the level scripts name: its id and its title
public class QuestItem
{
	public string m_title;

	private int m_uniqueID;

	public QuestItem(int uniqueID, string title)
	{
		m_uniqueID = uniqueID;
		m_title = title;
	}

	public int UniqueID
	{
		get { return m_uniqueID; }
	}
}
