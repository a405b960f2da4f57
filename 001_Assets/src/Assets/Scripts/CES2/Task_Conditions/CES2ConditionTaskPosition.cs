/*
 * Compares one world-space coordinate of a subject against either a fixed number or another
 * object's coordinate plus an offset, and stores the result on the parent condition. Init resolves
 * the subject and the optional reference object, each from a level Transform or a player.
 * CheckConditions picks the axis, builds the comparison value and applies the parent's
 * m_varCompType. Whenever a reference object is resolved, it replaces m_positionCompareValue.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskPosition : CESConditionTask
{
	public Transform					m_otherPositionObject;
	public MathUtils.AxisDirection		m_positionAxis;
	/// <summary>
	/// Used only when no reference object was resolved in Init.
	/// </summary>
	public float						m_positionCompareValue = 0.0f;
	public CESSubjectType				m_positionRefType = CESSubjectType.Level;
	public Transform 					m_otherPositionReference;
	/// <summary>
	/// Added to the reference object's coordinate, and ignored when the fixed compare value is
	/// used.
	/// </summary>
	public float						m_referenceOffset = 0.0f;

	private Transform					m_theSubject;
	private Transform					m_refObject;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.Position;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_position.png";
	}
	
	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.Position);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherPositionObject = theObject.ValidateCESMapping<Transform>("m_otherPositionObject", m_otherPositionObject);
		if (m_otherPositionObject)
		{
			referenceList.Add(new CESReferenceObject(m_otherPositionObject.gameObject, CESObjectType.Condition));
		}

		m_otherPositionReference = theObject.ValidateCESMapping<Transform>("m_otherPositionReference", m_otherPositionReference);
		if (m_otherPositionReference)
		{
			referenceList.Add(new CESReferenceObject(m_otherPositionReference.gameObject, CESObjectType.Condition));
		}

	}

	public override void Init(CES2Condition parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Level)
		{
			m_theSubject = m_otherPositionObject;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player)
				m_theSubject = player.transform;
		}

		// With the default Level type and no m_otherPositionReference assigned, m_refObject stays
		// null, so the fixed compare value applies.
		if (m_positionRefType == CESSubjectType.Level)
		{
			m_refObject = m_otherPositionReference;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_positionRefType);
			if (player)
				m_refObject = player.transform;
		}
	}

	public override void CheckConditions()
	{
		// A missing subject fails the condition even when a fixed compare value is set.
		if (m_theSubject == null)
		{
			m_parent.ConditionSatisfied = false;
		}
		else
		{
            // Both values stay 0 if m_positionAxis matches none of the three cases, so the
            // comparison is then 0 against 0.
            float theValue = 0.0f;
            float compValue = 0.0f;

            switch (m_positionAxis)
            {

                case MathUtils.AxisDirection.X_Axis:
                    theValue = m_theSubject.position.x;
                    // Example: subject x of 5, reference x of 3 and an offset of 1.5 give a
                    // compValue of 4.5, so GreaterThan is satisfied.
                    if (m_refObject == null)
                        compValue = m_positionCompareValue;
                    else
                        compValue = m_refObject.position.x + m_referenceOffset;
                    break;

                case MathUtils.AxisDirection.Y_Axis:
                    theValue = m_theSubject.position.y;
                    if (m_refObject == null)
                        compValue = m_positionCompareValue;
                    else
                        compValue = m_refObject.position.y + m_referenceOffset;
                    break;

                case MathUtils.AxisDirection.Z_Axis:
                    theValue = m_theSubject.position.z;
                    if (m_refObject == null)
                        compValue = m_positionCompareValue;
                    else
                        compValue = m_refObject.position.z + m_referenceOffset;
                    break;
            }

            // Any comparison type other than GreaterThan or LessThan falls through to exact float
            // equality.
            if (m_parent.m_varCompType == ComparisonType.GreaterThan)
                m_parent.ConditionSatisfied = theValue > compValue;
            else if (m_parent.m_varCompType == ComparisonType.LessThan)
                m_parent.ConditionSatisfied = theValue < compValue;
            else
                m_parent.ConditionSatisfied = theValue == compValue;
		}
		
	}
}
