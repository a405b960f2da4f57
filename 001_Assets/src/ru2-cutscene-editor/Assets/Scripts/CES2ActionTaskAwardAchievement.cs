
/// <summary>
/// A cutscene action task that unlocks an achievement through the online service and then
/// completes. DoWork acquires SystemServices from Game, reads its OnlineService and calls
/// SetAchievement with m_achievement. Init and Term only defer to the base class.
/// </summary>
public class CES2ActionTaskAwardAchievement : CESActionTask
{
	public MIVIRO.Achievement m_achievement = MIVIRO.Achievement.Invalid;

	// META
	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.AwardAchievement;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_award_achievement.png";
	}

	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Miscellaneous ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.AwardAchievement );
	}
	// META

	// RUNTIME
	public override void Init(CES2Action parent)
	{
		base.Init(parent);
	}

	public override void Term()
	{
		base.Term();
	}

	public override void DoWork()
	{
		DebugTools.BeginProfile( "CES2ActionTaskAwardAchievement.DoWork" );
		SystemServices systemServices = Game.Acquire<SystemServices>();
		if (systemServices != null)
		{
			MIVIRO.IOnlineService onlineService = systemServices.OnlineService;
			if (onlineService != null)
			{
				onlineService.SetAchievement(m_achievement);
			}
		}

		// The action completes even when the services or the online service are missing, in which
		// case no achievement is set.
		m_parent.ActionCompleted = true;
		DebugTools.EndProfile();
	}
	// RUNTIME
}
