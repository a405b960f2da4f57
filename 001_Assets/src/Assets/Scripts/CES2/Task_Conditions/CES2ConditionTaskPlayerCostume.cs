/*
 * Checks whether the Girl actor's PlayerCostume component currently has m_costumeType, looking the
 * component up through PlayerManager on every evaluation instead of caching it.
 */
using UnityEngine;

public class CES2ConditionTaskPlayerCostume : CESConditionTask
{
	public CostumeType					m_costumeType;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.PlayerCostume;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_costume.png";
	}

	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.PlayerCostume);
	}

	public override void CheckConditions()
	{

		PlayerCostume costume = PlayerManager.GetComponent<PlayerCostume>(ActorType.Girl);

		// Without a costume component, the parent's ConditionSatisfied keeps whatever value it
		// last had.
		if (costume != null)
		{
			m_parent.ConditionSatisfied = costume.Costume == m_costumeType;

		}
	}
}
