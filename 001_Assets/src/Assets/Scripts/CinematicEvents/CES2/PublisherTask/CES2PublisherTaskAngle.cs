/*
 * Publishes the angle between one local axis of a subject transform and a reference axis, in
 * degrees or optionally in radians. Init fixes the subject, either the mapped m_otherAngleObject
 * or the player's transform for the parent's subject type. PublishValue takes the subject's right,
 * up or forward vector. It takes the reference axis either from the world axes or from
 * m_angleReference's local axes. It then normalizes both and measures the unsigned angle between
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2PublisherTaskAngle : CESPublisherTask
{
    public Transform            m_otherAngleObject;
    public MathUtils.AxisDirection    m_angleAxis;

    public Transform            m_angleReference;
    /// <summary>
    /// True uses world axes and ignores m_angleReference. False requires m_angleReference; without
    /// it PublishValue returns 0.
    /// </summary>
    public bool                 m_angleRefGlobal = true;
    public MathUtils.AxisDirection    m_angleRefAxis;

    public bool                 m_useRadians;

    Transform                   m_theSubject;


    public override PublisherTaskType GetTaskType()
    {
        return PublisherTaskType.Angle;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_publish_angle.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" +
            CES2Publisher.GetTaskTypeName(PublisherTaskType.Angle);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherAngleObject = theObject.ValidateCESMapping<Transform>("m_otherAngleObject", m_otherAngleObject);
        if (m_otherAngleObject)
        {
            referenceList.Add(new CESReferenceObject(m_otherAngleObject.gameObject, CESObjectType.Publisher));
        }

        m_angleReference = theObject.ValidateCESMapping<Transform>("m_angleReference", m_angleReference);
        if (m_angleReference)
        {
            referenceList.Add(new CESReferenceObject(m_angleReference.gameObject, CESObjectType.Publisher));
        }
    }

    public override void Init(CES2Publisher parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherAngleObject;
        }
        else
        {
            GameObject playerObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (playerObj)
            {
                m_theSubject = playerObj.transform;
            }
        }
    }

    public override float PublishValue()
    {
        // A missing subject, or a missing reference when a local reference is needed, publishes 0
        // instead of throwing.
        if (m_theSubject == null || (!m_angleRefGlobal && m_angleReference == null))
        {
            return 0.0f;
        }

        // An axis value outside the three handled cases leaves its vector at zero.
        Vector3 sourceAxis = Vector3.zero;
        Vector3 refAxis = Vector3.zero;

        switch (m_angleAxis)
        {
        case MathUtils.AxisDirection.X_Axis:
            sourceAxis = m_theSubject.right;
            break;
        case MathUtils.AxisDirection.Y_Axis:
            sourceAxis = m_theSubject.up;
            break;
        case MathUtils.AxisDirection.Z_Axis:
            sourceAxis = m_theSubject.forward;
            break;
        }

        switch (m_angleRefAxis)
        {
        case MathUtils.AxisDirection.X_Axis:
            refAxis = m_angleRefGlobal ? Vector3.right : m_angleReference.right;
            break;
        case MathUtils.AxisDirection.Y_Axis:
            refAxis = m_angleRefGlobal ? Vector3.up : m_angleReference.up;
            break;
        case MathUtils.AxisDirection.Z_Axis:
            refAxis = m_angleRefGlobal ? Vector3.forward : m_angleReference.forward;
            break;
        }

        sourceAxis.Normalize();
        refAxis.Normalize();

        // Vector3.Angle gives degrees from 0 to 180 with no sign, so turning either way gives the
        // same value. For example, a subject whose forward points along world right, measured
        // against global Z, gives 90.
        float rotationAngle = Mathf.Abs(Vector3.Angle(sourceAxis, refAxis));

        if (m_useRadians)
        {
            // 90 degrees becomes about 1.571 radians.
            return rotationAngle * Mathf.Deg2Rad;
        }

        return rotationAngle;
    }
}
