/*
 * Compares a subject's PlayerHealth CurrentPct with a fixed value, using the parent condition's
 * comparison type. Init takes the inspector component when the subject type is Other, and
 * otherwise the PlayerHealth on the matching player. CheckConditions reports false while no
 * subject was found.
 */
using System.Collections.Generic;
using UnityEngine;


public class CES2ConditionTaskHealth : CESConditionTask
{
    public PlayerHealth m_otherHealthSubject;
    /// <summary>
    /// Value compared directly against CurrentPct, so it must use the same scale as that property.
    /// </summary>
    public float m_healthComparePct;

    private PlayerHealth m_theSubject;


    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.Health;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_health.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Health);
    }


    // adds any reference objects that need to be moved around by CES or exported
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        //health
        m_otherHealthSubject = theObject.ValidateCESMapping<PlayerHealth>("m_otherHealthSubject", m_otherHealthSubject);
        if (m_otherHealthSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherHealthSubject.gameObject, CESObjectType.Condition));
        }
    }

    public override void Init (CES2Condition parent)
    {
		base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherHealthSubject;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player != null)
            {
                m_theSubject = player.GetComponent<PlayerHealth>();
            }
        }
	}

    public override void CheckConditions()
    {
        if (m_theSubject == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }

        // GreaterThan and LessThan are strict: with m_healthComparePct 50, GreaterThan is false at
        // exactly 50 and true at 50.5.
        switch (m_parent.m_varCompType)
        {
            case ComparisonType.Equals:
                m_parent.ConditionSatisfied = (m_theSubject.CurrentPct == m_healthComparePct);
                break;
            case ComparisonType.GreaterThan:
                m_parent.ConditionSatisfied = (m_theSubject.CurrentPct > m_healthComparePct);
                break;
            case ComparisonType.LessThan:
                m_parent.ConditionSatisfied = (m_theSubject.CurrentPct < m_healthComparePct);
                break;
        }
    }
}
