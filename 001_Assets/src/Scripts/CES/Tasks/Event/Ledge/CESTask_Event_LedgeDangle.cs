/*
 * Triggers the parent CES2Event when a chosen character dangles from a specific ledge with a
 * specific dangle type. Init resolves the character, either the assigned CharacterAnimBase or the
 * player's, and subscribes to its StartedDangling event. Term unsubscribes from the same
 * component. AddReferences registers both the character and the ledge as event references.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2EventTaskLedgeDangle : CESEventTask
{
    public CharacterAnimBase m_otherLedgeSubject;

    /// <summary>
    /// Compared by equality with args.m_ledge, so leaving it null matches only notifications whose
    /// ledge is also null.
    /// </summary>
    public GameObject m_ledge;

    /// <summary>
    /// Defaults to Start, so a newly added task reacts to the beginning of a dangle.
    /// </summary>
    public LedgeDangleEventType m_ledgeDangleType = LedgeDangleEventType.Start;

    private CharacterAnimBase m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.LedgeDangle;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_ledge.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Event.GetTaskTypeName(EventTaskType.LedgeDangle);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherLedgeSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherLedgeSubject", m_otherLedgeSubject);
        if ((bool)m_otherLedgeSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherLedgeSubject.gameObject, CESObjectType.Event));
        }
        m_ledge = theObject.ValidateCESMapping("m_ledge", m_ledge);
        if ((bool)m_ledge)
        {
            referenceList.Add(new CESReferenceObject(m_ledge, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        if (m_parent.m_subjectType == CESSubjectType.None)
        {
            m_theSubject = m_otherLedgeSubject;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if ((bool)player)
            {
                m_theSubject = player.GetComponent<CharacterAnimBase>();
            }
        }
        if ((bool)m_theSubject)
        {
            // Only StartedDangling is subscribed; the dangle type in its arguments is then
            // compared with m_ledgeDangleType.
            m_theSubject.StartedDangling += OnDangle;
        }
    }

    public override void Term()
    {
        if ((bool)m_theSubject)
        {
            m_theSubject.StartedDangling -= OnDangle;
        }
    }

    private void OnDangle(CharacterAnimBase animCtrl, LedgeDangleArgs args)
    {
        // The sender must be the resolved subject, so a shared handler on another character's
        // event could not trigger this task.
        if (m_parent.IsSystemActive && m_parent.IsActivated && m_theSubject == animCtrl && args.m_ledge == m_ledge && args.m_dangleType == m_ledgeDangleType)
        {
            m_parent.EventTriggered = true;
        }
    }
}
