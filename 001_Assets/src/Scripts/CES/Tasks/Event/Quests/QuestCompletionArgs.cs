/// <summary>
/// Arguments of QuestSystem.QuestCompletionOccurred: the title of the quest that was completed.
/// </summary>
public class QuestCompletionArgs : GameEventArgs
{
	public string m_questTitle;

	public QuestCompletionArgs(string questTitle)
	{
		m_questTitle = questTitle;
	}
}
