/*
 * Keeps a list of one-shot timers that start counting when they are created. On each OnUpdate it
 * polls them newest first, calls an expired timer's callback once and drops that timer from the
 * list. Timing uses the base Timer, so delays follow Unity's scaled Time.time.
 */
using System.Collections.Generic;
/// <summary>
/// Singleton Manager for all Timer objects
/// 
/// will allow different types of timers to be registered and updated
/// at the appropriate time
/// 
/// </summary>
public class TimerManager : GameSystem
{
    public class OneShotTimer
    {
        float m_duration;
        OnTimerExpired m_fn;
        OnTimerExpiredArgs m_fnArgs;
        Timer m_timer;
        GameEventArgs m_eventArgs;

        public OneShotTimer(float duration, OnTimerExpired fn)
        {
            m_duration = duration;
            m_fn = fn;
            m_timer = new Timer();
            m_timer.StartTiming();
        }

        /// <summary>
        /// Update checks the args callback first, so this form's callback runs with the stored
        /// event args.
        /// </summary>
        public OneShotTimer(float duration, OnTimerExpiredArgs fn, GameEventArgs eventArgs)
        {
            m_duration = duration;
            m_fnArgs = fn;
            m_eventArgs = eventArgs;
            m_timer = new Timer();
            m_timer.StartTiming();
        }

        public bool Update()
        {
            if (m_timer == null )
                return false;

            // Epsilon is 0 here, so a duration of 0 or less expires on the first poll.
            if (m_timer.HasElapsed(m_duration))
            {
                if (m_fnArgs != null)
                {
                    m_fnArgs(m_eventArgs);
                }
                else
                if (m_fn != null)
                {
                    m_fn();
                }

                // Returning true even when neither callback was set still lets the manager remove
                // the timer.
                return true;
            }
            else
            {
                return false;
            }
            
        }
    }

    List<OneShotTimer> m_timers = new List<OneShotTimer>();

    public TimerManager()
    {

    }

    public void CreateOneShotTimer(float duration, OnTimerExpired fn)
    {
        OneShotTimer ost = new OneShotTimer(duration, fn);
        m_timers.Add(ost);

    }

    public void CreateOneShotTimer(float duration, OnTimerExpiredArgs fn, GameEventArgs args)
    {
        OneShotTimer ost = new OneShotTimer(duration, fn, args);
        m_timers.Add(ost);
    }


    void UpdateTimers()
    {
        int count = m_timers.Count;
        // Walking backwards means RemoveAt(i) shifts only entries already visited. Timers that a
        // callback adds land beyond the start index and are first polled on the next update.
        for (int i = count - 1; i > -1; i--)
        {
            bool del = m_timers[i].Update();
            if (del)
                m_timers.RemoveAt(i);
        }
    }
    /// <summary>
    /// Update from game system, only once per frame
    /// </summary>
	override public void OnUpdate()
    {
        DebugTools.BeginProfile("TimerManager");
        UpdateTimers();
        DebugTools.EndProfile();
    }	
}
