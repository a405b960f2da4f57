/*
 * Checks whether a subject character is dangling from a ledge, optionally a specific one. Init
 * resolves the subject's CharacterAnimBase, from the inspector for the Other type or from the
 * matching player otherwise. CheckConditions reads IsDangling and, when m_ledge is set, also
 * ActiveLedgeTrigger.
 */
using System.Collections.Generic;
using UnityEngine;


public class CES2ConditionTaskLedgeDangle : CESConditionTask
{
    public CharacterAnimBase m_otherLedgeSubject;
    /// <summary>
    /// Ledge to require; if left empty, dangling from any ledge satisfies the condition.
    /// </summary>
    public GameObject m_ledge;

    private CharacterAnimBase m_theSubject;


    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.LedgeDangle;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_ledge.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.LedgeDangle);
    }


    // adds any reference objects that need to be moved around by CES or exported
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        //character
        m_otherLedgeSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherLedgeSubject", m_otherLedgeSubject);
        if (m_otherLedgeSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherLedgeSubject.gameObject, CESObjectType.Condition));
        }

        //ledge
        m_ledge = theObject.ValidateCESMapping<GameObject>("m_ledge", m_ledge);
        if (m_ledge)
        {
            referenceList.Add(new CESReferenceObject(m_ledge, CESObjectType.Condition));
        }
    }

    public override void Init(CES2Condition parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherLedgeSubject;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player)
            {
                m_theSubject = player.GetComponent<CharacterAnimBase>();
            }
        }
    }

    public override void CheckConditions()
    {
        // Without a subject the condition is false, whether the inspector field was empty or the
        // player lacks the component.
        if (m_theSubject == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }
        
        if (m_ledge == null)
        {
            m_parent.ConditionSatisfied = m_theSubject.IsDangling;
        }
        else
        {
            // A specific ledge requires the subject to be dangling with an active ledge trigger
            // whose GameObject is m_ledge itself. The null check keeps the gameObject access from
            // running on a missing trigger.
            m_parent.ConditionSatisfied = m_theSubject.IsDangling && (m_theSubject.ActiveLedgeTrigger != null) && (m_ledge == m_theSubject.ActiveLedgeTrigger.gameObject);
        }
    }
}
