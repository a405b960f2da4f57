/*
 * Triggers the parent CES2Event on a health change that is large enough and of the chosen damage
 * type. Init resolves the watched PlayerHealth, either the assigned one or the player's, and
 * subscribes to HealthChangeOccurred. Term calls the base first and then unsubscribes from that
 * same component.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2EventTaskHealth : CESEventTask
{
    public PlayerHealth m_otherHealthSubject;

    /// <summary>
    /// Lower bound for args.m_damage, compared with &gt;=, so zero accepts any change whose damage
    /// is not negative.
    /// </summary>
    public float m_minPercentChange;

    public DamageType m_damageType;

    private PlayerHealth m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.HealthChange;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_health.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.HealthChange);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherHealthSubject = theObject.ValidateCESMapping<PlayerHealth>("m_otherHealthSubject", m_otherHealthSubject);
        if ((bool)m_otherHealthSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherHealthSubject.gameObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        if (m_parent.m_subjectType == CESSubjectType.None)
        {
            m_theSubject = m_otherHealthSubject;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if ((bool)player)
            {
                m_theSubject = player.GetComponent<PlayerHealth>();
            }
        }
        if ((bool)m_theSubject)
        {
            m_theSubject.HealthChangeOccurred += OnHealthChange;
        }
    }

    public override void Term()
    {
        base.Term();
        if ((bool)m_theSubject)
        {
            m_theSubject.HealthChangeOccurred -= OnHealthChange;
        }
    }

    private void OnHealthChange(PlayerHealth health, HealthArgs args)
    {
        // With a threshold of 10 and DamageType.ALL, a change carrying m_damage 10 of any type
        // triggers, while 9.5 does not. Any other m_damageType requires an exact match on
        // args.m_type.
        if (m_parent.IsSystemActive && m_parent.IsActivated && health == m_theSubject && args.m_damage >= m_minPercentChange && (m_damageType == DamageType.ALL || args.m_type == m_damageType))
        {
            m_parent.EventTriggered = true;
        }
    }
}
