using System;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif


public class CES2EventTaskDigging: CESEventTask
{
	/// <summary>
	/// Type of digging event to listen for.
	/// </summary>
	public DiggingEvent		m_diggingEventType;

	public MorphGroup		m_digMorpher;

	/// <summary>
	/// Specific subject identified as the fox, the companion player.
	/// </summary>
	private FoxAnimController		m_theSubject;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		// there's no real logical connection. Used a free enum marker.
		return EventTaskType.LedgeDangle;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_dig.png";
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.Digging);
	}

	/// <summary>
	/// Adds references to the specified task. Currently object referencing employed to remap object links on serialization by CESListForEventTask
	/// </summary>
	/// <param name="theObject">Object holding the reference mappings.</param>
	/// <param name="referenceList">List the references are added to.</param>
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_digMorpher = theObject.ValidateCESMapping<MorphGroup>("m_digMorpher", m_digMorpher);
		if(m_digMorpher)
		{
			referenceList.Add(new CESReferenceObject(m_digMorpher.gameObject, CESObjectType.Event));
		}
	}

	/// <summary>
	/// Initialize the task, setting the reference to the Event and listening for dig events.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);

		// Only the fox listens for dig events
		GameObject thePlayer = PlayerManager.GetPlayer(ActorType.Companion);
		if (thePlayer)
		{
			m_theSubject = thePlayer.GetComponent<FoxAnimController>();
		}

		if (m_theSubject)
		{
			m_theSubject.DiggingHappened += OnDig;
		}
	}

	/// <summary>
	/// Terminate this instance of the Task.
	/// </summary>
	public override void Term()
	{
		if (m_theSubject)
		{
			m_theSubject.DiggingHappened -= OnDig;
		}
	}

	private void OnDig(FoxAnimController animCtrl, DiggingArgs args)
	{
		if(m_parent.IsSystemActive && m_parent.IsActivated)
		{
			// Check if this is on the right fox and dig type
			if ((m_theSubject == animCtrl) && (args.m_type == m_diggingEventType))
			{
				// If completed, check if the morpher is the right one.
				if(args.m_type != DiggingEvent.Completed || args.m_morpher == m_digMorpher)
				{
					m_parent.EventTriggered = true;
				}
			}
		}
	}
}
