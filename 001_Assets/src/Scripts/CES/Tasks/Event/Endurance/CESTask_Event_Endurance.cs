/*
 * Sets the parent CES2Event's trigger flag when an Endurance component reports a chosen
 * EnduranceState. Init picks the watched component: the assigned m_otherEnduranceSubject when the
 * parent has no subject type, otherwise the Endurance on the matching player. It then subscribes
 * to that component's EnduranceEventOccurred, and Term unsubscribes from the same one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2EventTaskEndurance : CESEventTask
{
    public Endurance m_otherEnduranceSubject;

    public EnduranceState m_enduranceLevel;

    /// <summary>
    /// The Endurance actually subscribed to; Term relies on it to remove the same handler.
    /// </summary>
    private Endurance m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.Endurance;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_endurance.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.Endurance);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherEnduranceSubject = theObject.ValidateCESMapping<Endurance>("m_otherEnduranceSubject", m_otherEnduranceSubject);
        if ((bool)m_otherEnduranceSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherEnduranceSubject.gameObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        if (m_parent.m_subjectType == CESSubjectType.None)
        {
            m_theSubject = m_otherEnduranceSubject;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if ((bool)player)
            {
                // If the player has no Endurance component, this stays null and the check below
                // skips the subscription.
                m_theSubject = player.GetComponent<Endurance>();
            }
        }
        if ((bool)m_theSubject)
        {
            m_theSubject.EnduranceEventOccurred += EnduranceEventFired;
        }
    }

    public override void Term()
    {
        if ((bool)m_theSubject)
        {
            m_theSubject.EnduranceEventOccurred -= EnduranceEventFired;
        }
    }

    private void EnduranceEventFired(Endurance endurance, EnduranceEventArgs args)
    {
        // Only an exact state match triggers; a change to any other EnduranceState is ignored even
        // while the parent is active.
        if (m_parent.IsSystemActive && m_parent.IsActivated && endurance == m_theSubject && args.m_state == m_enduranceLevel)
        {
            m_parent.EventTriggered = true;
        }
    }
}
