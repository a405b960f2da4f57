/*
 * Sequence action task that starts a named timer on the parent's system. When a lifespan is set,
 * it stops that timer and completes once that many seconds have passed. The timer name links
 * DoWork, DoUpdate and OnInterrupt to the same system timer.
 */
using UnityEngine;

public class CES2ActionTaskStartTimer : CESActionTask
{
	public string m_timerName;				// Token to express timer name
	public int m_timerIdx;					// Index 
	public float m_timerLifespan;			// Timer lifespan, in seconds

	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.StartTimer; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_stopwatch.png"; }

	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.StartTimer); }

	#endregion

	// perform deferred action work
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskStartTimer.DoWork");
		m_parent.System.StartTimer(m_timerName);
		DebugTools.EndProfile();
	}

	// do update, test if timer complete
	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskStartTimer.DoUpdate");

		base.DoUpdate();

		// A lifespan of zero or less skips this check, so only OnInterrupt marks the action
		// completed. With 2.5, completion comes on the first update after 2.5 seconds have
		// elapsed.
		if(m_timerLifespan > 0.0f && m_parent.System.IsTimerElapsed(m_timerName, m_timerLifespan))
		{
			m_parent.System.StopTimer(m_timerName);
			m_parent.ActionCompleted = true;
		}

		DebugTools.EndProfile();
	}

	public override void OnInterrupt()
	{
		m_parent.System.StopTimer(m_timerName);
		m_parent.ActionCompleted = true;
	}
}
