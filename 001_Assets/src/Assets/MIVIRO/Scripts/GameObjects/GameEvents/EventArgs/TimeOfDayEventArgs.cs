/*
 * Event arguments that carry one TimeOfDayEventType, set in the constructor and read through
 * TimeOfDay.
 */
using UnityEngine;

public class TimeOfDayEventArgs : GameEventArgs
{
    private TimeOfDayEventType m_timeOfDayEvent;
    public TimeOfDayEventArgs(TimeOfDayEventType t) : base()
    {
        m_timeOfDayEvent = t;
    }

    public TimeOfDayEventType TimeOfDay
    {
        get { return m_timeOfDayEvent; }
    }
} // end class TimeOfDayEventArgs
