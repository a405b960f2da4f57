/*
 * Checks whether a GameObject is active in the hierarchy, compares that with m_isEnabled and
 * writes the result to the parent condition.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskIsEnabled : CESConditionTask
{
    public GameObject m_enabledObject;
    public bool m_isEnabled = true;


    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.IsEnabled;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_power.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.IsEnabled);
    }


    // adds any reference objects that need to be moved around by CES or exported
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        //enabled object
        m_enabledObject = theObject.ValidateCESMapping<GameObject>("m_enabledObject", m_enabledObject);
        if (m_enabledObject)
        {
            referenceList.Add(new CESReferenceObject(m_enabledObject, CESObjectType.Condition));
        }
    }

    public override void CheckConditions()
    {
        // Without an object the condition is false whatever m_isEnabled says, even when
        // m_isEnabled is false.
        if (m_enabledObject == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }

        // activeInHierarchy is also false when a parent is inactive, so an object whose own active
        // flag is set can still count as disabled.
        m_parent.ConditionSatisfied = (m_enabledObject.activeInHierarchy == m_isEnabled);
    }
}
