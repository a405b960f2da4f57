using UnityEngine;

/// <summary>
/// Checks whether we are in two-player co-op or not
/// </summary>
public class CES2ConditionTaskTwoPlayer : CESConditionTask
{
    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.TwoPlayer;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_two_player.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.TwoPlayer);
	}
    
    public override void CheckConditions()
    {
        // Ignores the parent's subject type. Only the global co-op state matters, so this stays
        // satisfied for as long as two-player mode is on.
        m_parent.ConditionSatisfied = PlayerManager.IsTwoPlayer;
    }
}
