/*
 * Tests how far one transform is from another and writes the result into the parent condition's
 * ConditionSatisfied flag. Init resolves both ends once. For each end it takes the inspector
 * transform when the type is Other, and otherwise the matching player from PlayerManager.
 * AddReferences re-validates the inspector transforms and lists them as references.
 * CheckConditions measures one of three things: full 3D distance, distance ignoring Z, or the gap
 * along one axis. It then compares the square of that value with the squared threshold, using the
 * parent's comparison type.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskDistance : CESConditionTask
{
    public Transform m_otherDistanceFrom;
    public CESSubjectType m_distanceToType;
    public Transform m_otherDistanceTo;
    /// <summary>
    /// Threshold in world units; it is squared before comparison, so only its magnitude matters.
    /// </summary>
    public float m_distance;
    public bool m_usePlaneXY;
    /// <summary>
    /// When set, only the gap along m_distanceAxis is measured and m_usePlaneXY has no effect.
    /// </summary>
    public bool m_uniDirectionalDistance;
    public MathUtils.AxisDirection m_distanceAxis;

    private Transform m_distanceFrom;
    private Transform m_distanceTo;


    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.Distance;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_distance.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Distance);
    }


    // adds any reference objects that need to be moved around by CES or exported
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        //distance from
        m_otherDistanceFrom = theObject.ValidateCESMapping<Transform>("m_otherDistanceFrom", m_otherDistanceFrom);
        if (m_otherDistanceFrom)
        {
            referenceList.Add(new CESReferenceObject(m_otherDistanceFrom.gameObject, CESObjectType.Condition));
        }

        //distance to
        m_otherDistanceTo = theObject.ValidateCESMapping<Transform>("m_otherDistanceTo", m_otherDistanceTo);
        if (m_otherDistanceTo)
        {
            referenceList.Add(new CESReferenceObject(m_otherDistanceTo.gameObject, CESObjectType.Condition));
        }
    }

    public override void Init(CES2Condition parent)
    {
        base.Init(parent);
    
        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_distanceFrom = m_otherDistanceFrom;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player)
            {
                m_distanceFrom = player.transform;
            }
        }
        
        if (m_distanceToType == CESSubjectType.Other)
        {
            m_distanceTo = m_otherDistanceTo;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_distanceToType);
            if (player)
            {
                m_distanceTo = player.transform;
            }
        }
    }

    public override void CheckConditions()
    {
        // A missing end, or one whose GameObject is inactive in the hierarchy, makes the condition
        // false.
        if (m_distanceTo == null || m_distanceFrom == null || !m_distanceTo.gameObject.activeInHierarchy || !m_distanceFrom.gameObject.activeInHierarchy)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }
        float distSqr = 0;
        if (m_uniDirectionalDistance)
        {
            switch (m_distanceAxis)
            {
                case MathUtils.AxisDirection.X_Axis:
                    distSqr = (m_distanceTo.position.x - m_distanceFrom.position.x);
                    break;
                case MathUtils.AxisDirection.Y_Axis:
                    distSqr = (m_distanceTo.position.y - m_distanceFrom.position.y);
                    break;
                case MathUtils.AxisDirection.Z_Axis:
                    distSqr = (m_distanceTo.position.z - m_distanceFrom.position.z);
                    break;
            }
            // Squaring the single-axis gap puts it on the same scale as the squared 3D path and
            // drops the sign, so 3 units ahead and 3 units behind both give 9.
            distSqr *= distSqr;
        }
        else
        {
            Vector3 vecDist = m_distanceTo.position - m_distanceFrom.position;
		    if (m_usePlaneXY)
            {
			    // Zeroing Z measures distance in the XY plane: from (0,0,0) to (3,4,10) gives 25
			    // instead of 125.
			    vecDist.z = 0;
            }
            distSqr = vecDist.sqrMagnitude;
        }

        // Squared values are compared to avoid a square root; m_distance 5 becomes 25. Any
        // comparison type other than GreaterThan or LessThan falls through to exact equality.
        if (m_parent.m_varCompType == ComparisonType.GreaterThan)
        {
            m_parent.ConditionSatisfied = (distSqr > MathUtils.Square(m_distance));
        }
        else if (m_parent.m_varCompType == ComparisonType.LessThan)
        {
            m_parent.ConditionSatisfied = (distSqr < MathUtils.Square(m_distance));
        }
        else
        {
            m_parent.ConditionSatisfied = (distSqr == MathUtils.Square(m_distance));
        }
    }
}
