/*
 * Sets its parent event's triggered flag when a chosen AI subject starts or stops being stunned.
 * Init picks the subject, which is either the mapped m_otherStunnedSubject or the BaseAI on the
 * player for the parent's subject type. It then subscribes to the global game event stream for any
 * source, and Term unsubscribes. OnGameEvent keeps only Stun events that carry StunnedArgs and
 * passes them to OnStunEvent, which does the subject and phase checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2EventTaskStunned : CESEventTask
{
	public BaseAI	m_otherStunnedSubject;
	BaseAI			m_theSubject;
    /// <summary>
    /// True matches the start of a stun and false its end, compared with args.m_started.
    /// </summary>
    public bool     m_onStunStart = true;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.Stunned;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_stunned.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
            CES2Event.GetTaskTypeName(EventTaskType.Stunned);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherStunnedSubject = theObject.ValidateCESMapping<BaseAI>("m_otherStunnedSubject", m_otherStunnedSubject);
        if (m_otherStunnedSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherStunnedSubject.gameObject, CESObjectType.Event));
        }
    }

	public override void Init(CES2Event parent)
	{
		base.Init(parent);

		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theSubject = m_otherStunnedSubject;
		}
		else
		{
			// If no player object exists for this subject type, m_theSubject stays null and
			// OnStunEvent never fires.
			GameObject playerObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (playerObj)
			{
				m_theSubject = playerObj.GetComponent<BaseAI>();
			}
		}

		GameEventManager.Instance.Subscribe(OnGameEvent, EventSourceType.Any);
	}

	void OnStunEvent(GameObject obj, StunnedArgs args)
	{
		if (m_theSubject != null && obj == m_theSubject.gameObject && m_onStunStart == args.m_started)
		{
			m_parent.EventTriggered = true;
		}
	}

	void OnGameEvent(GameEvent evt, GameObject obj, GameEventArgs args)
	{
		switch(evt)
		{
		case GameEvent.Stun:
			if (args is StunnedArgs)
			{
				OnStunEvent(obj, (args as StunnedArgs));
			}
			break;
		}
	}

    public override void Term()
    {
		GameEventManager.Instance.Unsubscribe(OnGameEvent);
    }
}
