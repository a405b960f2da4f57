/*
 * Measures the angle between one local axis of a subject transform and a reference axis, then
 * compares it with m_angleCompareValue. The reference axis is either a world axis or an axis of
 * another transform. AddReferences passes the other-subject and reference transforms through the
 * owning object's mapping check. Init resolves the subject: the assigned transform for the Other
 * type, or the player object's transform. CheckConditions builds both direction vectors, measures
 * the angle between them and applies the parent's comparison type.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskAngle : CESConditionTask
{
	public Transform				m_otherAngleObject;
	public MathUtils.AxisDirection	m_angleAxis;
	public float					m_angleCompareValue;
	
	/// <summary>
	/// Defaults to comparing against world axes, so m_angleReference is needed only when this flag
	/// is cleared.
	/// </summary>
	public bool						m_angleRefGlobal = true;
	public Transform				m_angleReference;
	public MathUtils.AxisDirection	m_angleRefAxis;

	private Transform				m_theSubject;
	
	//------------------------------------------------------------
    public CES2ConditionTaskAngle()
        : base()
    {
    }
	
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.Angle;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_angle.png";
	}
	
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Angle);
	}

	//------------------------------------------------------------
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherAngleObject = theObject.ValidateCESMapping<Transform>("m_otherAngleObject", m_otherAngleObject);
		if (m_otherAngleObject)
		{
			referenceList.Add(new CESReferenceObject(m_otherAngleObject.gameObject, CESObjectType.Condition));
		}

		m_angleReference = theObject.ValidateCESMapping<Transform>("m_angleReference", m_angleReference);
		if (m_angleReference)
		{
			referenceList.Add(new CESReferenceObject(m_angleReference.gameObject, CESObjectType.Condition));
		}
	}
	
	//------------------------------------------------------------
	public override void Init(CES2Condition parent)
	{
		base.Init(parent);

		if ( m_parent.m_subjectType == CESSubjectType.Other )
		{
			m_theSubject = m_otherAngleObject;
		}
		else
		{
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(go)
			{
				m_theSubject = go.transform;
			}
		}
	}
	
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		// A local reference is required only in non-global mode. Without one, reading its axes
		// below would fail, so the condition is false.
		if ( m_theSubject == null || ( !m_angleRefGlobal && m_angleReference == null ) )
		{
			m_parent.ConditionSatisfied = false;
			return;
		}
		
		Vector3 angle1 = Vector3.zero;
		Vector3 angle2 = Vector3.zero;
		
		// Transform.right, up and forward are the subject's local axes expressed in world space,
		// so the subject's rotation is taken into account.
		switch ( m_angleAxis )
		{
		case MathUtils.AxisDirection.X_Axis:
			angle1 = m_theSubject.right;
			break;
		case MathUtils.AxisDirection.Y_Axis:
			angle1 = m_theSubject.up;
			break;
		case MathUtils.AxisDirection.Z_Axis:
			angle1 = m_theSubject.forward;
			break;
		}
		
		// In global mode the fixed world axes are used, so the reference transform's rotation has
		// no effect.
		switch ( m_angleRefAxis )
		{
		case MathUtils.AxisDirection.X_Axis:
			angle2 = m_angleRefGlobal ? Vector3.right : m_angleReference.right;
			break;
		case MathUtils.AxisDirection.Y_Axis:
			angle2 = m_angleRefGlobal ? Vector3.up : m_angleReference.up;
			break;
		case MathUtils.AxisDirection.Z_Axis:
			angle2 = m_angleRefGlobal ? Vector3.forward :  m_angleReference.forward;
			break;
		}
		
		angle1.Normalize();
		angle2.Normalize();
		// Vector3.Angle gives the unsigned angle in degrees, from 0 to 180, so the direction of
		// the tilt does not matter. Example: a Y axis compared with world Y, with the subject
		// pitched 30 degrees, gives 30. With a compare value of 45, LessThan is true and
		// GreaterThan is false.
		float angle = Mathf.Abs(Vector3.Angle(angle1, angle2));
		
		// Any comparison type other than GreaterThan or LessThan falls through to an exact float
		// equality.
		if ( m_parent.m_varCompType == ComparisonType.GreaterThan )
		{
			m_parent.ConditionSatisfied = ( angle > m_angleCompareValue );
		}
		else if ( m_parent.m_varCompType == ComparisonType.LessThan )
		{
			m_parent.ConditionSatisfied = ( angle < m_angleCompareValue );
		}
		else
		{
			m_parent.ConditionSatisfied = ( angle == m_angleCompareValue );
		}
		
	}
}
