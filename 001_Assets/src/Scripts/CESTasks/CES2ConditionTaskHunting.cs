/*
 * Checks whether a subject is in stealth mode and writes the result to the parent condition. Init
 * resolves the subject's Hunting component, from the inspector for the Other type or from the
 * matching player otherwise. CheckConditions reads StealthMode from the FoxAnimController on that
 * same GameObject.
 */
using System.Collections.Generic;
using UnityEngine;


public class CES2ConditionTaskHunting : CESConditionTask
{
    public Hunting m_otherHunter;
    /// <summary>
    /// Expected StealthMode value; false makes the condition hold while the subject is not in
    /// stealth.
    /// </summary>
    public bool m_isHunting = true;

    private Hunting m_theSubject;


    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.Hunting;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_hunting.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Hunting);
    }


    // adds any reference objects that need to be moved around by CES or exported
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        //hunter
        m_otherHunter = theObject.ValidateCESMapping<Hunting>("m_otherHunter", m_otherHunter);
        if (m_otherHunter)
        {
            referenceList.Add(new CESReferenceObject(m_otherHunter.gameObject, CESObjectType.Condition));
        }
    }

    public override void Init(CES2Condition parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherHunter;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player)
            {
                m_theSubject = player.GetComponent<Hunting>();
            }
        }
    }

    public override void CheckConditions()
    {
        // A subject is required because the animation controller is found through it.
        if (m_theSubject == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }

        // The animation controller is looked up on every check; if the Hunting object has none,
        // the condition is false.
        FoxAnimController foxAnimCtrl = m_theSubject.GetComponent<FoxAnimController>();
        if (foxAnimCtrl == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }

        m_parent.ConditionSatisfied = (foxAnimCtrl.StealthMode == m_isHunting);
    }
}
