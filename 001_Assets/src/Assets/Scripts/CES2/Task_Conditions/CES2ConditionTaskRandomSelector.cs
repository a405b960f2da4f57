/*
 * Picks one child action at random, weighted by each action's m_executeProbability, and always
 * reports the condition as satisfied so the children can then consult WasRandomlySelected. Init
 * gathers as children the actions that list the parent condition's m_cesID as a prerequisite.
 * CheckConditions makes the pick once, and it stays until Reset clears m_selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskRandomSelector : CESConditionTask
{
	private float						m_totalProbability = 0.0f;
	private List<CES2Action>			m_children = new List<CES2Action>();
	private CES2Action					m_randomlyExecutedAction;
	private bool						m_selected = false;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.RandomSelector;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_random.png";
	}

	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.RandomSelector);
	}

	public override void Reset()
	{
		m_selected = false;
	}

	public override void CheckConditions()
	{
		// Weighted pick: probabilities 2, 3 and 5 give a total of 10; a draw of 4.5 skips the
		// first child (4.5 < 2 fails) and selects the second (4.5 < 5).
		float randomValue = UnityEngine.Random.value * m_totalProbability;
		float currentTotal = 0.0f;
		for (int i = 0; i < m_children.Count; i++)
		{
			// Every child gets this selector assigned on every check, even after the pick has been
			// made.
			m_children[i].RandomSelector = this;
			if (!m_selected && randomValue < (currentTotal + m_children[i].m_executeProbability))
			{
				m_randomlyExecutedAction = m_children[i];
				m_selected = true;
			}
			currentTotal += m_children[i].m_executeProbability;
		}
		m_parent.ConditionSatisfied = true;
	}

	public override void Init(CES2Condition parent)
	{
		base.Init(parent);
		m_selected = false;
		GatherChildren();
	}

	private void GatherChildren()
	{
		m_children.Clear();

		// trace linkage
		for (int i = 0; i < m_parent.System.ActionList.Count; i++)
		{
			CES2Action curAction = m_parent.System.ActionList[i];

			foreach (int preReq in curAction.PrerequisiteList)
			{
				// An action whose prerequisite list holds this ID twice is added twice, which
				// doubles its weight.
				if (preReq == m_parent.m_cesID)
				{
					m_children.Add(curAction);
				}
			}
		}

		for (int i = 0; i < m_children.Count; i++)
		{
			m_totalProbability += m_children[i].m_executeProbability;
		}
	}

	public float TotalProbability
	{
		get { return m_totalProbability; }
	}

	public bool WasRandomlySelected(CES2Action action)
	{
		return action == m_randomlyExecutedAction;
	}
}
