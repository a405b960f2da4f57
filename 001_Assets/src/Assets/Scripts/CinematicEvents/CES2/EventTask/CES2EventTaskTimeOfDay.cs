/*
 * Sets its parent event's triggered flag when the active zone's environment manager reports the
 * configured time-of-day event. Init subscribes once through ZoneManager's active zone. With no
 * active zone it logs an error and stays unsubscribed, and with no environment manager it silently
 * does nothing.
 */
using UnityEngine;

public class CES2EventTaskTimeOfDay : CESEventTask
{
    public TimeOfDayEventType   m_timeOfDay;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.TimeOfDay;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_timeofday.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
            CES2Event.GetTaskTypeName(EventTaskType.TimeOfDay);
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);

        Zone activeZone = ZoneManager.Instance.ActiveZoneObject;
        if (activeZone == null)
        {
            Logging.LogError("No active zone for EnvironmentManager found");
            return;
        }

        EnvironmentManager envMgr = activeZone.EnvironmentManager;
        if (envMgr != null)
        {
            envMgr.TimeOfDayEventOccurred += new EnvironmentManager.TimeOfDayEventHandler(TimeOfDayChanged);
        }
    }

    void TimeOfDayChanged(TimeOfDayEventArgs args)
    {
        // Matching is by equality, so each time the manager raises the configured value while the
        // parent is active, the flag is set again.
        if (m_parent.IsSystemActive && m_parent.IsActivated && args.TimeOfDay == m_timeOfDay)
        {
            m_parent.EventTriggered = true;
        }
    }
}
