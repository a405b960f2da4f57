using UnityEngine;

/// <summary>
/// Always watches the girl's controller, whatever the parent's subject type.
/// </summary>
public class CES2EventTaskCommandIssued : CESEventTask
{
	private GirlAnimController		m_theSubject;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.CommandIssued;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_command.png";
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Event.GetTaskTypeName(EventTaskType.CommandIssued);
	}

	/// <summary>
	/// Initialize the task, setting the reference to the event and listening for issued commands.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);
		{
			GameObject thePlayer = PlayerManager.GetPlayer(ActorType.Girl);
			if(thePlayer)
			{
				m_theSubject = thePlayer.GetComponent<GirlAnimController>();
				if(m_theSubject)
				{
					m_theSubject.CommandIssued += CommandGiven;
				}
			}
		}
	}

	/// <summary>
	/// Terminates this instance of this Task.
	/// </summary>
	public override void Term()
	{
		if(m_theSubject)
		{
			m_theSubject.CommandIssued -= CommandGiven;
		}
	}

	/// <summary>
	/// Any command triggers the event; the issuer and args are not inspected.
	/// </summary>
	private void CommandGiven(GirlAnimController girlCtrl, GameEventArgs args)
	{
		if(m_parent.IsSystemActive && m_parent.IsActivated)
		{
			m_parent.EventTriggered = true;
		}
	}
}
