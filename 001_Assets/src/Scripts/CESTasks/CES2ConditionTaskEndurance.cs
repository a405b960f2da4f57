/*
 * Checks whether a subject's Endurance component is in a chosen EnduranceState and sets the parent
 * condition's ConditionSatisfied flag. Init picks the subject once: the inspector component for
 * the Other subject type, or otherwise the Endurance on the matching player. CheckConditions then
 * compares the subject's CurrentState for equality.
 */
using System.Collections.Generic;
using UnityEngine;


public class CES2ConditionTaskEndurance : CESConditionTask
{
    public Endurance m_otherEnduranceSubject;
    /// <summary>
    /// The state the subject must currently be in; the default is the enum's zero value.
    /// </summary>
    public EnduranceState m_enduranceLevel = 0;

    private Endurance m_theSubject;

    
    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.Endurance;
    }

    public override string GetTaskIconPath()
    {
		return "Assets/Gizmos/CES/ces_condition_endurance.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Endurance);
    }


    // adds any reference objects that need to be moved around by CES or exported
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        //endurance
        m_otherEnduranceSubject = theObject.ValidateCESMapping<Endurance>("m_otherEnduranceSubject", m_otherEnduranceSubject);
        if (m_otherEnduranceSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherEnduranceSubject.gameObject, CESObjectType.Condition));
        }
    }

    public override void Init(CES2Condition parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherEnduranceSubject;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player)
            {
                m_theSubject = player.GetComponent<Endurance>();
            }
        }
    }

    public override void CheckConditions()
    {
        // No subject makes the condition false, whether Init found no player or no Endurance
        // component.
        if (m_theSubject == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }

        m_parent.ConditionSatisfied = (m_theSubject.CurrentState == m_enduranceLevel);
    }
}
