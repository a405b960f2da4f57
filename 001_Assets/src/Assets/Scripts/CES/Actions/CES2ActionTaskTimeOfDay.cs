using UnityEngine;

/// <summary>
/// Starts or pauses automatic time passage and, if asked, sets a specific time of day.
/// </summary>
public class CES2ActionTaskTimeOfDay : CESActionTask
{
	public bool m_pauseTime;			// Should the sequence set timeofday or let it progress?
	public bool m_setTime;				// Should the sequence manually set the timeofday? 
	public float m_timeOfDay;			// Specific timeofday to set

	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.TimeOfDay; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_timeofday.png"; }

	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.TimeOfDay); }

	#endregion

	public override void DoWork()
	{
		// The EnvironmentManager is looked up under the active zone on every run. If there is
		// none, the action returns without completing.
		EnvironmentManager mgr = ZoneManager.Instance.ActiveZoneObject.GetComponentInChildren<EnvironmentManager>();

		if(mgr == null)
			return;

		DebugTools.BeginProfile("CES2ActionTaskTimeOfDay.DoWork");

		// set time
		mgr.m_autoTimePassage = !m_pauseTime;

		if(m_setTime)
		{
			mgr.SetTimeOfDay(m_timeOfDay, 1);
		}

		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
