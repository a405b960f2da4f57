/*
 * Compares a BaseAI's IsStunned flag with m_isStunned. Init resolves the AI from the level
 * reference or the player's BaseAI, and CheckConditions checks it on each evaluation.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskStunned : CESConditionTask
{
	public BaseAI						m_otherStunnedSubject;
	/// <summary>
	/// Setting this false makes the condition hold while the subject is not stunned.
	/// </summary>
	public bool							m_isStunned = true;

	private BaseAI						m_theSubject;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.Stunned;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_stunned.png";
	}

	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.Stunned);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherStunnedSubject = theObject.ValidateCESMapping<BaseAI>("m_otherStunnedSubject", m_otherStunnedSubject);
		if (m_otherStunnedSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherStunnedSubject.gameObject, CESObjectType.Condition));
		}
	}

	public override void Init(CES2Condition parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Level)
		{
			m_theSubject = m_otherStunnedSubject;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player)
				m_theSubject = player.GetComponent<BaseAI>();
		}
	}

	public override void CheckConditions()
	{
		if (m_theSubject == null)
		{
			// A missing subject reports false for either setting of m_isStunned, so a false result
			// cannot tell a missing subject from a mismatched stun state.
			m_parent.ConditionSatisfied = false;
		}
		else
		{
			m_parent.ConditionSatisfied = (m_theSubject.IsStunned == m_isStunned);
		}
	}
}
