/*
 * Checks whether an ObjectSpawner's IsAwake state matches m_spawnerActive. The spawner is used
 * straight from the validated inspector reference with no Init override, so the parent's subject
 * type plays no part.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskSpawner : CESConditionTask
{
	public ObjectSpawner				m_spawner;
	public bool							m_spawnerActive = true;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.Spawner;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_spawn.png";
	}

	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.Spawner);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_spawner = theObject.ValidateCESMapping<ObjectSpawner>("m_spawner", m_spawner);
		if (m_spawner)
		{
			referenceList.Add(new CESReferenceObject(m_spawner.gameObject, CESObjectType.Condition));
		}
	}

	public override void CheckConditions()
	{
		if (m_spawner == null)
		{
			m_parent.ConditionSatisfied = false;
		}
		else
		{
			// With m_spawnerActive false, the condition holds while the spawner is not awake.
			m_parent.ConditionSatisfied = (m_spawner.IsAwake == m_spawnerActive);
		}
	}
}
