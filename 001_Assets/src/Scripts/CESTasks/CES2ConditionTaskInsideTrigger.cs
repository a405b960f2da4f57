/*
 * Checks whether a subject GameObject is inside a TriggerBase, asking the trigger via
 * IsObjectInside each time the condition is checked. Init stores the subject: the inspector
 * GameObject for the Other type, or the player GameObject from PlayerManager otherwise.
 * AddReferences validates and lists both the subject and the trigger.
 */
using System.Collections.Generic;
using UnityEngine;


public class CES2ConditionTaskInsideTrigger : CESConditionTask
{
    public GameObject m_otherTriggerSubject;
    public TriggerBase m_trigger;
    /// <summary>
    /// Expected result of IsObjectInside; false makes the condition hold while the subject is
    /// outside.
    /// </summary>
    public bool m_insideTrigger = true;

    private GameObject m_theSubject;


    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.InsideTrigger;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_trigger.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.InsideTrigger);
    }


    // adds any reference objects that need to be moved around by CES or exported
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        //other subject
        m_otherTriggerSubject = theObject.ValidateCESMapping<GameObject>("m_otherTriggerSubject", m_otherTriggerSubject);
        if (m_otherTriggerSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherTriggerSubject.gameObject, CESObjectType.Condition));
        }

        //trigger
        m_trigger = theObject.ValidateCESMapping<TriggerBase>("m_trigger", m_trigger);
        if (m_trigger)
        {
            referenceList.Add(new CESReferenceObject(m_trigger.gameObject, CESObjectType.Condition));
        }
    }

    public override void Init(CES2Condition parent)
    {
        base.Init(parent);
        
        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherTriggerSubject;
        }
        else
        {
            // The player GameObject is stored as returned, possibly null, and CheckConditions
            // treats null as unsatisfied.
            m_theSubject = PlayerManager.GetPlayer(m_parent.m_subjectType);
        }
    }

    public override void CheckConditions()
    {
        // False is the default result, kept when either the subject or the trigger is missing.
        m_parent.ConditionSatisfied = false;
        if (m_theSubject != null && m_trigger != null)
        {
            m_parent.ConditionSatisfied = (m_trigger.IsObjectInside(m_theSubject) == m_insideTrigger);
        }
    }
}
