/*
 * Sets its parent event's triggered flag when a subject's animation controller switches into or
 * out of swimming. Init resolves the subject from either the mapped m_otherSwimmingSubject or the
 * player's CharacterAnimBase and hooks SwimTransitionOccurred; Term removes the same handler. The
 * handler fires only while the parent is system-active and activated, the sender is the subject,
 * and the new swimming state equals m_startSwimming.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2EventTaskSwimming : CESEventTask
{
    public CharacterAnimBase    m_otherSwimmingSubject;
    /// <summary>
    /// False, the default, matches leaving the water; true matches entering it.
    /// </summary>
    public bool                 m_startSwimming = false;

    CharacterAnimBase           m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.Swimming;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_swimming.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
            CES2Event.GetTaskTypeName(EventTaskType.Swimming);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherSwimmingSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherSwimmingSubject", m_otherSwimmingSubject);
        if (m_otherSwimmingSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherSwimmingSubject.gameObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherSwimmingSubject;
        }
        else
        {
            GameObject playerObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (playerObj)
            {
                m_theSubject = playerObj.GetComponent<CharacterAnimBase>();
            }
        }

        // Without a subject nothing is subscribed and this task can never trigger.
        if (m_theSubject != null)
        {
            m_theSubject.SwimTransitionOccurred += new CharacterAnimBase.SwimTransitionHandler(OnSwimTransition);
        }
    }

    public override void Term()
    {
        if (m_theSubject)
        {
            // Removing a newly built delegate still detaches the one added in Init, because C#
            // delegate equality compares target and method.
            m_theSubject.SwimTransitionOccurred -= new CharacterAnimBase.SwimTransitionHandler(OnSwimTransition);
        }
    }

    void OnSwimTransition(CharacterAnimBase animCtrl, SwimTransitionArgs args)
    {
        if (m_parent.IsSystemActive && m_parent.IsActivated && animCtrl == m_theSubject &&
            args.m_isSwimming == m_startSwimming)
        {
            m_parent.EventTriggered = true;
        }
    }
}
