/*
 * Tests whether a straight ray between two points hits no collider, and reports the result through
 * the parent condition's ConditionSatisfied flag. AddReferences validates and registers the two
 * level-placed Transforms. Init picks each endpoint from those Transforms when its subject type is
 * Level, and otherwise from the player that PlayerManager returns. CheckConditions then casts the
 * ray on each evaluation, reading only the endpoints Init stored, so Init must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskLineOfSight : CESConditionTask
{
	public Transform					m_otherLineOfSightFrom;
	public CESSubjectType				m_lineOfSightToType;
	public Transform 					m_otherLineOfSightTo;
	public Vector3						m_offsetFrom = Vector3.zero;
    public Vector3						m_offsetTo = Vector3.zero;
    /// <summary>
    /// When true the ray uses PhysicsUtils.IgnoreCharactersMask, otherwise
    /// PhysicsUtils.IgnoreCollisionMask; only colliders on layers in the chosen mask can block the
    /// sight line.
    /// </summary>
    public bool                         m_lineOfSightIgnoreChars = true;

	private Transform					m_losFrom;
	private Transform					m_losTo;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.LineOfSight;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_los.png";
	}

	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.LineOfSight);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherLineOfSightFrom = theObject.ValidateCESMapping<Transform>("m_otherLineOfSightFrom", m_otherLineOfSightFrom);
		if (m_otherLineOfSightFrom)
		{
			referenceList.Add(new CESReferenceObject(m_otherLineOfSightFrom.gameObject, CESObjectType.Condition));
		}

		m_otherLineOfSightTo = theObject.ValidateCESMapping<Transform>("m_otherLineOfSightTo", m_otherLineOfSightTo);
		if (m_otherLineOfSightTo)
		{
			referenceList.Add(new CESReferenceObject(m_otherLineOfSightTo.gameObject, CESObjectType.Condition));
		}
	}

	public override void Init(CES2Condition parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Level)
		{
			m_losFrom = m_otherLineOfSightFrom;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player)
				m_losFrom = player.transform;
		}

		if (m_lineOfSightToType == CESSubjectType.Level)
		{
			m_losTo = m_otherLineOfSightTo;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_lineOfSightToType);
			if (player)
				m_losTo = player.transform;
		}
	}

	public override void CheckConditions()
	{
		// A missing endpoint or a missing GamestateManager instance makes the condition false.
		if (m_losTo == null || m_losFrom == null || GamestateManager.Instance == null)
		{
			m_parent.ConditionSatisfied = false;
		}
		else
		{
            // Each offset is added before subtracting, so the ray spans the two offset points:
            // from (0,0,0)+(0,1,0) to (4,1,3) gives (4,0,3), a ray of length 5.
            Vector3 vecTarget = m_losTo.position + m_offsetTo - (m_losFrom.position + m_offsetFrom);

            // trace path between the two
            Ray lineOfSight = new Ray(m_losFrom.position + m_offsetFrom, vecTarget.normalized);

			// The cast length equals the gap between the points, so colliders beyond the target do
			// not count; the condition is satisfied only when the cast hits nothing.
			if (m_lineOfSightIgnoreChars)
				m_parent.ConditionSatisfied = !Physics.Raycast(lineOfSight, vecTarget.magnitude, PhysicsUtils.IgnoreCharactersMask);
			else
				m_parent.ConditionSatisfied = !Physics.Raycast(lineOfSight, vecTarget.magnitude, PhysicsUtils.IgnoreCollisionMask);
		}
	}
}
