using UnityEngine;

/// <summary>
/// Triggers when the girl consumes m_objectConsumed, or anything at all when it is null.
/// </summary>
public class CES2EventTaskConsumption : CESEventTask
{
	public GameObject m_objectConsumed;

	private ConsumableBehavior m_theSubject;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.Consumption;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_consume.png";
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.Consumption);
	}

	public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
	{
		m_objectConsumed = theObject.ValidateCESMapping("m_objectConsumed", m_objectConsumed);
		if(m_objectConsumed)
		{
			referenceList.Add(new CESReferenceObject(m_objectConsumed, CESObjectType.Event));
		}
	}

	/// <summary>
	/// Initialize the task, setting the reference to the event and listening for consumption events.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);

		// Only the girl is watched; the parent's subject type is not consulted.
		GameObject thePlayer = PlayerManager.GetPlayer(ActorType.Girl);
		if (thePlayer)
		{
			m_theSubject = thePlayer.GetComponent<ConsumableBehavior>();
		}

		if (m_theSubject)
		{
			m_theSubject.ObjectConsumed += OnConsumption;
		}
	}

	/// <summary>
	/// Terminate this instance of the Task.
	/// </summary>
	public override void Term()
	{
		if (m_theSubject)
		{
			m_theSubject.ObjectConsumed -= OnConsumption;
		}
	}

	private void OnConsumption(ConsumableBehavior consumer, InteractionArgs args)
	{
		if(m_parent.IsSystemActive && m_parent.IsActivated)
		{
			if(consumer == m_theSubject)
			{
				// A null m_objectConsumed matches every consumption.
				if(args.m_object == m_objectConsumed || m_objectConsumed == null)
				{
					m_parent.EventTriggered = true;
				}
			}
		}
	}
}
