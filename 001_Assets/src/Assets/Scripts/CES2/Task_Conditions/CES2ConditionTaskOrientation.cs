/*
 * Reports whether a character's animation component currently faces a configured direction. Init
 * resolves the subject once, taking either the level-assigned BasicAnimation or the player's
 * BasicAnimation. CheckConditions compares its CurDirection with m_orientDirection on each
 * evaluation.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskOrientation : CESConditionTask
{
	public BasicAnimation				m_otherOrientationObject;
	public CurrentDirection				m_orientDirection;

	private BasicAnimation				m_theSubject;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.CharacterOrientation;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_orient.png";
	}

	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.CharacterOrientation);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherOrientationObject = theObject.ValidateCESMapping<BasicAnimation>("m_otherOrientationObject", m_otherOrientationObject);
		if (m_otherOrientationObject)
		{
			referenceList.Add(new CESReferenceObject(m_otherOrientationObject.gameObject, CESObjectType.Condition));
		}
	}

	public override void Init(CES2Condition parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Level)
		{
			m_theSubject = m_otherOrientationObject;
		}
		else
		{
			// If no player exists for the subject type, the subject keeps its previous value,
			// which is null on the first Init.
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player)
				m_theSubject = player.GetComponent<BasicAnimation>();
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
			// Uses exact enum equality, so any direction other than m_orientDirection makes the
			// condition false.
			m_parent.ConditionSatisfied = (m_theSubject.CurDirection == m_orientDirection);
		}
	}
}
