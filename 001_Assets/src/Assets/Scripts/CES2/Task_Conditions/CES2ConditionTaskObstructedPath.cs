/*
 * Asks an AI component whether its path is obstructed by a given Transform, and stores the answer
 * as the parent condition's result. Init picks the AI subject from the level reference or the
 * player's BaseAI. It picks the obstruction from the level Transform or the player's transform,
 * using a separate subject type for each. CheckConditions only requires the subject; the
 * obstruction is passed as stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskObstructedPath : CESConditionTask
{
	public BaseAI						m_otherPathSubject;
	public CESSubjectType				m_obstructionType;
	public Transform 					m_otherObstruction;

	private BaseAI						m_theSubject;
	private Transform					m_theObstruction;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.ObstructedPath;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_obstruction.png";
	}

	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.ObstructedPath);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherPathSubject = theObject.ValidateCESMapping<BaseAI>("m_otherPathSubject", m_otherPathSubject);
		if (m_otherPathSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherPathSubject.gameObject, CESObjectType.Condition));
		}

		m_otherObstruction = theObject.ValidateCESMapping<Transform>("m_otherObstruction", m_otherObstruction);
		if (m_otherObstruction)
		{
			referenceList.Add(new CESReferenceObject(m_otherObstruction.gameObject, CESObjectType.Condition));
		}
	}

	public override void Init(CES2Condition parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Level)
		{
			m_theSubject = m_otherPathSubject;
		}
		else
		{

			// A player without a BaseAI component leaves the subject null, so every later check
			// reports false.
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player)
				m_theSubject = player.GetComponent<BaseAI>();
		}

		if (m_obstructionType == CESSubjectType.Level)
		{
			m_theObstruction = m_otherObstruction;
		}
		else
		{

			GameObject player = PlayerManager.GetPlayer(m_obstructionType);
			if (player)
				m_theObstruction = player.transform;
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
			// The result comes straight from BaseAI.IsPathObstructed, called with the stored
			// obstruction and a second argument of 0.
			m_parent.ConditionSatisfied = m_theSubject.IsPathObstructed(m_theObstruction, 0);
		}
	}
}
