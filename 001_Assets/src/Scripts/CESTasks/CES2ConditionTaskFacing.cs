/*
 * Tests whether a subject transform faces a reference transform within a cone and writes the
 * result to the parent condition. Init resolves both the subject and the reference, each from the
 * inspector when its type is Other or from PlayerManager otherwise. CheckConditions compares the
 * subject's forward vector with the direction to the reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskFacing : CESConditionTask
{
    public Transform m_otherFacingSubject;
    public CESSubjectType m_facingRefType;
    public Transform m_otherFacingReference;
    /// <summary>
    /// Full width of the cone in degrees; the check allows half of it on each side of forward.
    /// </summary>
    public float m_facingAngle;
    
    private Transform m_facingSubject;
    private Transform m_facingReference;


    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.Facing;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_facing.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Facing);
    }

    
    // adds any reference objects that need to be moved around by CES or exported
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        //facing subject
        m_otherFacingSubject = theObject.ValidateCESMapping<Transform>("m_otherFacingSubject", m_otherFacingSubject);
        if (m_otherFacingSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherFacingSubject.gameObject, CESObjectType.Condition));
        }

        //facing reference
        m_otherFacingReference = theObject.ValidateCESMapping<Transform>("m_otherFacingReference", m_otherFacingReference);
        if (m_otherFacingReference)
        {
            referenceList.Add(new CESReferenceObject(m_otherFacingReference.gameObject, CESObjectType.Condition));
        }
    }

    public override void Init(CES2Condition parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_facingSubject = m_otherFacingSubject;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player)
            {
                m_facingSubject = player.transform;
            }
        }

        if (m_facingRefType == CESSubjectType.Other)
        {
            m_facingReference = m_otherFacingReference;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_facingRefType);
            if (player)
            {
                m_facingReference = player.transform;
            }
        }
    }

    public override void CheckConditions()
    {
        if (m_facingSubject == null || m_facingReference == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }

        // Direction from subject to reference, normalized so that its dot product with the unit
        // forward vector is the cosine of the angle between them. If both share a position it
        // normalizes to zero, giving a dot of 0.
        Vector3 vecDest = m_facingReference.position - m_facingSubject.position;
        vecDest.Normalize();

        float dotVal = Vector3.Dot(m_facingSubject.forward, vecDest);
        float angleCalc = m_facingAngle / 2f;
        // Example: m_facingAngle 90 gives 45 degrees and a cutoff of about 0.707, so the reference
        // must be less than 45 degrees off forward. The comparison is strict, so a reference
        // exactly on the edge fails.
        float dotCheck = Mathf.Cos(angleCalc * Mathf.Deg2Rad);

        m_parent.ConditionSatisfied = (dotVal > dotCheck);
    }
}
