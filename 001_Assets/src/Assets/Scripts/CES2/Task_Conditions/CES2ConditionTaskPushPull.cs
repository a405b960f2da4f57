/*
 * Reports whether a push-pull behaviour is actively holding an object and passes up to three
 * optional filters: push versus pull direction, actual motion, and a specific held object. Init
 * resolves the behaviour from the level reference or from the player's PushPullBehavior.
 * CheckConditions combines the filters on each evaluation.
 */
using System.Collections.Generic;
using UnityEngine;
using Ash;

public class CES2ConditionTaskPushPull : CESConditionTask
{
	public PushPullBehavior				m_otherPushPullSubject;
	public GameObject 					m_pushPulledObject;
	/// <summary>
	/// When false, m_isPushing is ignored and both pushing and pulling qualify.
	/// </summary>
	public bool							m_pushPullDifferentiation = true;
	public bool							m_isPushing = true;
	public bool							m_requirePushPullMotion = true;

	private PushPullBehavior				m_theSubject;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.PushPulling;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_push.png";
	}
	
	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.PushPulling);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_pushPulledObject = theObject.ValidateCESMapping<GameObject>("m_pushPulledObject", m_pushPulledObject);
		if (m_pushPulledObject)
		{
			referenceList.Add(new CESReferenceObject(m_pushPulledObject, CESObjectType.Condition));
		}
	}

	public override void Init(CES2Condition parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Level)
		{
			m_theSubject = m_otherPushPullSubject;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player)
				m_theSubject = player.GetComponent<PushPullBehavior>();
		}
	}

	public override void CheckConditions()
	{
		if (m_theSubject == null)
		{
            m_parent.ConditionSatisfied = false;
		}
		else
		{
			// An inactive behaviour, or one without an InteractiveObject, fails regardless of the
			// filters.
			if (m_theSubject.IsActive && m_theSubject.InteractiveObject != null)
			{
				// Each clause passes when its filter is off. For example, with differentiation on,
				// m_isPushing false and the subject pushing, the first clause fails. A null
				// m_pushPulledObject accepts any held object.
				m_parent.ConditionSatisfied = (!m_pushPullDifferentiation || m_isPushing == m_theSubject.IsPushing) &&
											  (!m_requirePushPullMotion || m_theSubject.IsMoving) &&
											  (m_pushPulledObject == null || m_theSubject.InteractiveObject == m_pushPulledObject);
			}
			else
			{
				m_parent.ConditionSatisfied = false;
			}
		}

	}
}
