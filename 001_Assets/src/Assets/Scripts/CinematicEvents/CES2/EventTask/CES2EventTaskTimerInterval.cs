/*
 * Sets its parent event's triggered flag each time a named system timer passes another multiple of
 * m_timerInterval. Init fetches the timer by name from the parent's system and resets the count.
 * DoUpdate polls the timer on every update, and GetExtraText shows the timer's elapsed text.
 */
using UnityEngine;

public class CES2EventTaskTimerInterval : CESEventTask
{
    public string       m_timerName;
    public int          m_timerIdx;

    public float        m_timerInterval;

    Timer               m_theTimer;
    /// <summary>
    /// Number of intervals already reported since the timer last started timing; it is reset
    /// whenever the timer is not timing.
    /// </summary>
    int                 m_intervalCount;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.TimerInterval;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_stopwatch.png";
    }

    public override bool HasExtraText()
    {
        return true;
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" +
            CES2Event.GetTaskTypeName(EventTaskType.TimerInterval);
    }

    public override string GetExtraText()
    {
        return m_parent.System.GetTimerElapsedString(m_timerName);
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);

        m_theTimer = m_parent.System.GetTimer(m_timerName);

        m_intervalCount = 0;
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        if (m_theTimer == null)
        {
            return;
        }

        if (!m_theTimer.IsTiming())
        {
            m_intervalCount = 0;
            return;
        }

        // Next threshold to wait for. With interval 2.0 and count 0 it checks 2.0; after firing,
        // the count is 1 and it checks 4.0, so at most one trigger happens per update.
        float curElapsed = (m_intervalCount + 1) * m_timerInterval;
        if (m_theTimer.IsRunElapsed(curElapsed))
        {
            m_intervalCount++;
            m_parent.EventTriggered = true;
        }
    }
}
