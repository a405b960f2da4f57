/*
 * Checks whether a character's CurrentStance equals m_currentStance. Init resolves the
 * CharacterAnimBase from the level reference or the player, and CheckConditions compares on each
 * evaluation.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskStance : CESConditionTask
{
	public CharacterAnimBase			m_otherStanceSubject;
	public CharacterStance				m_currentStance;

	private CharacterAnimBase			m_theSubject;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.Stance;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_stance.png";
	}

	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.Stance);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherStanceSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherStanceSubject", m_otherStanceSubject);
		if (m_otherStanceSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherStanceSubject.gameObject, CESObjectType.Condition));
		}
	}

	public override void Init(CES2Condition parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Level)
		{
			m_theSubject = m_otherStanceSubject;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			// If GetPlayer returns nothing, the subject keeps its earlier value.
			if (player)
				m_theSubject = player.GetComponent<CharacterAnimBase>();
		}
	}

	public override void CheckConditions()
	{
		// The result is cleared first so that a missing subject reports false; the Unity object
		// test on the next line also treats a destroyed component as absent.
		m_parent.ConditionSatisfied = false;
		if (m_theSubject)
		{
			m_parent.ConditionSatisfied = (m_theSubject.CurrentStance == m_currentStance);
		}
	}
}
