/// <summary>
/// A condition task that reports satisfied on every check without reading any scene object or
/// setting. It overrides neither AddReferences nor Init, so the base class behaviour covers both,
/// and it is listed under the Miscellaneous category with its own icon.
/// </summary>
public class CES2ConditionTaskAlwaysTrue : CESConditionTask
{
	//------------------------------------------------------------
    public CES2ConditionTaskAlwaysTrue()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.AlwaysTrue;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_true.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.AlwaysTrue);
	}
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		m_parent.ConditionSatisfied = true;
	}
}
