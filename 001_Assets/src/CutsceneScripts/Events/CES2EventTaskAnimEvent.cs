using System;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class CES2EventTaskAnimEvent: CESEventTask
{
	/// <summary>
	/// Optionally specify the other object that would fire this event.
	/// </summary>
	public BasicAnimation	m_otherAnimEventSubject;

	/// <summary>
	/// This should be the string the animation event will be parsed for. Not the eventual string from PlayMaker.
	/// </summary>
	public string			m_animationParameter;

	public int				m_animationParameterIdx;

	/// <summary>
	/// Specific subject identified as the girl, used when m_subjectType was "Other"
	/// </summary>
	private BasicAnimation			m_theSubject;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.AnimationEvent;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_anim.png";
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Event.GetTaskTypeName(EventTaskType.AnimationEvent);
	}

	/// <summary>
	/// Adds references to the specified task. Currently object referencing employed to remap object links on serialization by CESListForEventTask
	/// </summary>
	/// <param name="theObject">Object holding the reference mappings.</param>
	/// <param name="referenceList">List the references are added to.</param>
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherAnimEventSubject = theObject.ValidateCESMapping<BasicAnimation>("m_otherAnimEventSubject", m_otherAnimEventSubject);
		if(m_otherAnimEventSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherAnimEventSubject.gameObject, CESObjectType.Event));
		}
	}

	/// <summary>
	/// Initialize the task, setting the reference to the Event and listening for anim event.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);

		// Point to the girl unless it's the other subject that is specified.
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theSubject = m_otherAnimEventSubject;
		}
		else
		{
			GameObject thePlayer = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (thePlayer)
			{
				m_theSubject = thePlayer.GetComponent<BasicAnimation>();
			}
		}

		if (m_theSubject)
		{
			m_theSubject.AnimEventFired += EventFired;
		}
	}

	private void EventFired(BasicAnimation animatedObj, AnimEventArgs args)
	{
		if(m_parent.IsSystemActive && m_parent.IsActivated)
		{

			if(animatedObj == m_theSubject)
			{
				if (args.m_param == m_animationParameter)
				{
					m_parent.EventTriggered = true;
				}

			}
		}
	}
}
