using UnityEngine;

public class CES2EventTaskDialogCompletion : CESEventTask
{
	public int		m_conversationIndex;

	public int		m_conversationID;

	public int		m_dialogLineIdx;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.DialogCompletion;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_dialog.png";
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.DialogCompletion);
	}

	/// <summary>
	/// Initialize the task, setting the reference to the event and listening for finished dialog lines.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);

		// Term acquires the manager again, so unsubscription only works if Game.Acquire returns
		// this same instance.
		DialogManager m_theSubject = Game.Acquire<DialogManager>();
		if (m_theSubject != null)
		{
			m_theSubject.AudioClipFinished += OnDialogLineComplete;
		}
	}

	/// <summary>
	/// Terminate this instance of the Task.
	/// </summary>
	public override void Term()
	{
		DialogManager m_theSubject = Game.Acquire<DialogManager>();
		if (m_theSubject != null)
		{
			m_theSubject.AudioClipFinished -= OnDialogLineComplete;
		}
	}

	public void OnDialogLineComplete(DialogManager manager, DialogManager.AudioClipArgs args)
	{
		if(m_parent.IsSystemActive && m_parent.IsActivated)
		{
			// m_dialogLineIdx is one higher than the manager's line index. For example,
			// m_dialogLineIdx 3 matches args.m_dialogIdx 2 of conversation m_conversationID.
			if(args.m_conversationID == m_conversationID &&
				args.m_dialogIdx == (m_dialogLineIdx - 1))
			{
				m_parent.EventTriggered = true;
			}
		}
	}
}
