/*
 * Reads one axis of a subject transform's position, rotation or scale and compares it against one
 * or two thresholds, storing the result in the parent's ConditionSatisfied. AddReferences
 * registers the editor-assigned transform, and Init chooses between it and the player's transform
 * according to the parent's subject type. CheckConditions reads and compares on each call. The
 * first operator comes from the parent's m_varCompType, while the second bound, used only in range
 * mode, has its own operator and value. The two results are joined by m_logicType.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Checks the value of a transform property (rotation, scale or position)
/// </summary>
public class CES2ConditionTaskTransformValue : CESConditionTask
{
    //Task specific logic data
    public Transform m_otherTransformObject;
    public TransformValueType m_valueType = TransformValueType.Position;
    public bool m_useGlobalValues = true;
    public MathUtils.AxisDirection m_compareAxis = MathUtils.AxisDirection.X_Axis;
    public float m_compareValue = 0f;
    public float m_compareValue2 = 0f;
    /// <summary>
    /// When true, CheckConditions tests both bounds and combines them. When false, only
    /// m_compareValue with the parent's operator is used.
    /// </summary>
    public bool m_compareToRange = false;
    public ComparisonType m_varCompType2;
    public IterativeLogicType m_logicType = IterativeLogicType.And;
    private Transform m_theSubject = null;// the transform for checking conditions

    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.TransformValue;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_transform.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.TransformValue);
	}
    
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherTransformObject = theObject.ValidateCESMapping<Transform>("m_otherTransformObject", m_otherTransformObject);
        if (m_otherTransformObject)
        {
            referenceList.Add(new CESReferenceObject(m_otherTransformObject.gameObject, CESObjectType.Condition));
        }
    }
    
    public override void Init(CES2Condition parent)
    {
        base.Init(parent);

        // The subject is fixed here. If there is no player, or no transform is assigned for Other,
        // the subject stays null and every check reports false.
        if (m_parent.m_subjectType == CESSubjectType.Other)
            m_theSubject = m_otherTransformObject;
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player)
                m_theSubject = player.transform;
        }
    }

    public override void CheckConditions()
    {
        if (m_theSubject == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }
        // The vector stays zero if m_valueType is none of the three handled kinds, so the axis
        // value then reads as 0.
        Vector3 valueVector = Vector3.zero;
        switch(m_valueType)
        {
            case TransformValueType.Position:
                valueVector = m_useGlobalValues ? m_theSubject.position : m_theSubject.localPosition;
                break;
            case TransformValueType.Rotation:
                valueVector = m_useGlobalValues ? m_theSubject.eulerAngles : m_theSubject.localEulerAngles;
                break;
            case TransformValueType.Scale:
                // Global scale uses lossyScale, the world-space scale Unity derives from the
                // parent chain.
                valueVector = m_useGlobalValues ? m_theSubject.lossyScale : m_theSubject.localScale;
                break;
        }
        // The axis value stays 0 for an unhandled axis. A negative rotation reading is shifted up
        // by 360 just below, so -30 becomes 330 before any comparison.
        float valueOnAxis=0;
        switch(m_compareAxis)
        {
            case MathUtils.AxisDirection.X_Axis:
                valueOnAxis = valueVector.x; break;
            case MathUtils.AxisDirection.Y_Axis:
                valueOnAxis = valueVector.y; break;
            case MathUtils.AxisDirection.Z_Axis:
                valueOnAxis = valueVector.z; break;
        }
        //if we're inspecting rotation in the global context, correct the values
        if (m_valueType == TransformValueType.Rotation && valueOnAxis < 0f)
            valueOnAxis += 360f;

        // For example, take GreaterThan 10 as the first bound, LessThan 20 as the second and And
        // logic: 15 passes and 25 fails. With Or logic, 25 passes because the first bound alone
        // holds. Any operator other than GreaterThan or LessThan falls through to exact float
        // equality.
        if (m_compareToRange)
        {
            bool firstBoundCheck=false;
            bool secondBoundCheck=false;
            //do the first boundary check
            if (m_parent.m_varCompType == ComparisonType.GreaterThan)
                firstBoundCheck = (valueOnAxis > m_compareValue);
            else if (m_parent.m_varCompType == ComparisonType.LessThan)
                firstBoundCheck = (valueOnAxis < m_compareValue);
            else
                firstBoundCheck = (valueOnAxis == m_compareValue);

            //do the second boundary check
            if (m_varCompType2 == ComparisonType.GreaterThan)
                secondBoundCheck = (valueOnAxis > m_compareValue2);
            else if (m_varCompType2 == ComparisonType.LessThan)
                secondBoundCheck = (valueOnAxis < m_compareValue2);
            else
                secondBoundCheck = (valueOnAxis == m_compareValue2);

            //apply the logic type
            if (m_logicType == IterativeLogicType.And)
                m_parent.ConditionSatisfied = (firstBoundCheck && secondBoundCheck);
            else
                m_parent.ConditionSatisfied = (firstBoundCheck || secondBoundCheck);
        }
        else
        {
            //regular boundary check
            if (m_parent.m_varCompType == ComparisonType.GreaterThan)
                m_parent.ConditionSatisfied = (valueOnAxis > m_compareValue);
            else if (m_parent.m_varCompType == ComparisonType.LessThan)
                m_parent.ConditionSatisfied = (valueOnAxis < m_compareValue);
            else
                m_parent.ConditionSatisfied = (valueOnAxis == m_compareValue);
        }

    }
}
