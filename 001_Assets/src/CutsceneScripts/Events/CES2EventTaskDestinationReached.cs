using UnityEngine;

/// <summary>
/// Triggers when the chosen AI reports arriving at its destination.
/// </summary>
public class CES2EventTaskDestinationReached : CESEventTask
{
	/// <summary>
	/// Optionally specify the other object that would fire this event.
	/// </summary>
	public BaseAI		m_otherDestinationObject;

	/// <summary>
	/// Specific subject identified as the girl, used when m_subjectType was "Other"
	/// </summary>
	private BaseAI	m_theSubject;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.DestinationReached;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_destination.png";
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Event.GetTaskTypeName(EventTaskType.DestinationReached);
	}

	/// <summary>
	/// Adds references to the specified task. Currently object referencing employed to remap object links on serialization by CESListForEventTask
	/// </summary>
	/// <param name="theObject">Object holding the reference mappings.</param>
	/// <param name="referenceList">List the references are added to.</param>
	public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
	{
		m_otherDestinationObject = theObject.ValidateCESMapping<BaseAI>("m_otherDestinationObject", m_otherDestinationObject);
		if(m_otherDestinationObject)
		{
			referenceList.Add(new CESReferenceObject(m_otherDestinationObject.gameObject, CESObjectType.Event));
		}
	}

	/// <summary>
	/// Initialize the task, setting the reference to the event and listening for destination events.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);

		// Point to the girl unless it's the other subject that is specified.
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theSubject = m_otherDestinationObject;
		}
		else
		{
			// A player subject without a BaseAI component leaves m_theSubject null.
			GameObject thePlayer = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (thePlayer)
			{
				m_theSubject = thePlayer.GetComponent<BaseAI>();
			}
		}

		// If no subject is resolved here, the task never listens and never triggers. Nothing
		// re-resolves it later.
		if (m_theSubject != null)
		{
			m_theSubject.DestinationReached += OnPointReached;
		}
	}

	/// <summary>
	/// Terminate this instance of the Task.
	/// </summary>
	public override void Term()
	{
		// The Unity bool check skips unsubscribing from a subject that has already been destroyed.
		if (m_theSubject)
		{
			m_theSubject.DestinationReached -= OnPointReached;
		}
	}

	private void OnPointReached(BaseAI aiObject, DestinationArgs args)
	{
		if(m_parent.IsSystemActive && m_parent.IsActivated)
		{
			// Only arrival reports count; reports with m_arriving false are ignored.
			if(aiObject == m_theSubject && args.m_arriving)
			{
				m_parent.EventTriggered = true;
			}
		}
	}
}
