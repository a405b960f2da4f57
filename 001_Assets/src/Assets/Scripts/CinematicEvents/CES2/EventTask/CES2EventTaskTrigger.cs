/*
 * Sets its parent event's triggered flag when a trigger volume reports an entry or exit by the
 * subject, optionally only in one direction. Init resolves the subject through RefreshSubject and
 * subscribes to the trigger's TriggerChanged; Term removes that handler. TriggerFired retries the
 * subject lookup when the subject is null. It then matches the subject, entry or exit and, if
 * enabled, the direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2EventTaskTrigger : CESEventTask
{
    public TriggerBase  m_trigger;
    /// <summary>
    /// True matches entering the trigger and false leaving it.
    /// </summary>
    public bool         m_onTriggerEntry = true;
    public Transform    m_otherTriggerSubject;
    /// <summary>
    /// When false, m_direction is ignored and either direction matches.
    /// </summary>
    public bool         m_considerDirection;
    public CurrentDirection m_direction;

    Transform           m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.Trigger;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_trigger.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" +
            CES2Event.GetTaskTypeName(EventTaskType.Trigger);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherTriggerSubject = theObject.ValidateCESMapping<Transform>("m_otherTriggerSubject", m_otherTriggerSubject);
        if (m_otherTriggerSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherTriggerSubject.gameObject, CESObjectType.Event));
        }

        m_trigger = theObject.ValidateCESMapping<TriggerBase>("m_trigger", m_trigger);
        if (m_trigger)
        {
            referenceList.Add(new CESReferenceObject(m_trigger.gameObject, CESObjectType.Event));
        }
    }

    /// <summary>
    /// Picks the subject transform: the mapped one for Other, otherwise the player's transform. If
    /// the player is not found it returns without touching m_theSubject, so any earlier value is
    /// kept.
    /// </summary>
    void RefreshSubject()
    {
		if (m_parent.m_subjectType == CESSubjectType.Other)
        {
			m_theSubject = m_otherTriggerSubject;
        }
        else
        {
            GameObject playerObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (playerObj == null)
            {
                return;
            }

            m_theSubject = playerObj.transform;
        }
    }

	public override void Init(CES2Event parent)
    {
        base.Init(parent);

		RefreshSubject();

        if (m_trigger)
        {
            m_trigger.TriggerChanged += new TriggerBase.TriggerHandler(TriggerFired);
        }
    }

    public override void Term()
    {
        base.Term();

        if (m_trigger)
        {
            m_trigger.TriggerChanged -= new TriggerBase.TriggerHandler(TriggerFired);
        }
    }

	void TriggerFired(TriggerBase theTrigger, TriggerArgs args)
    {
		if (m_parent.IsSystemActive && m_parent.IsActivated)
        {
			if (m_theSubject == null)
			{
				// Generally a respawned player
				RefreshSubject();
			}

			// A subject that is still null after the refresh accepts any triggering object; for
			// example, a player subject type with no player present fires for whatever enters.
			bool objectOK = (m_theSubject == null || (args.m_triggeringObj == m_theSubject));
            if (objectOK && args.m_entering == m_onTriggerEntry)
            {
                if (!m_considerDirection || m_direction == args.m_direction)
                {
                    m_parent.EventTriggered = true;
                }
            }
        }
    }
}
