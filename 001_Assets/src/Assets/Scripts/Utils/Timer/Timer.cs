using UnityEngine;

/// <summary>
/// General Timer to use for One Shot Events... all time based
/// </summary>
public class Timer
{
    /// <summary>
    /// Start timestamp in GetTime units; -1 means stopped.
    /// </summary>
    float m_time;
    /// <summary>
    /// Timestamp of the pause; 0 means running, so a pause taken at exactly time 0 reads as not
    /// paused.
    /// </summary>
    float m_pauseTime;

    public float Epsilon { get; set; }

    public Timer()
    {
        m_time = -1;
        m_pauseTime = 0.0f;
        Epsilon = 0.0f;
    }

    public void StartTiming()
    {
        m_time = GetTime();
        m_pauseTime = 0.0f;
    }


    /// <summary>
    /// A positive offset makes elapsed start below zero: offset 2 at time 10 reads -2 until time
    /// 12.
    /// </summary>
    public void StartTimingOffset(float f)
    {
        m_time = GetTime() + f;
        m_pauseTime = 0.0f;
    }

    public void StopTiming()
    {
        m_time = -1.0f;
        m_pauseTime = 0.0f;
    }

    public virtual float GetTime()
    {
        return Time.time;
    }

    /// <summary>
    /// Pause this Timer
    /// </summary>
	public void Pause()
    {
        m_pauseTime = GetTime();
    }

    /// <summary>
    /// Resume this Timer
    /// </summary>
	public void Resume()
    {
        if (m_pauseTime > 0.0f)
        {
            // Shifts the start by the paused span: start 5, pause at 8, resume at 12 gives start 9
            // and elapsed 3.
            m_time += (GetTime() - m_pauseTime);
            m_pauseTime = 0.0f;
        }
    }

    public float GetElapsed()
    {
        // Elapsed is frozen while paused. A stopped timer gives no meaningful value, so check
        // IsTiming first.
        if (m_pauseTime == 0)
            return GetTime() - m_time;
        else
            return m_pauseTime - m_time;
    }

    /// <summary>
    /// Resets a timer such that it has been running a set amount of time
    /// </summary>
    public void SetElapsed(float t)
    {
        m_time = GetTime() - t;
        // The start is clamped at zero, so at time 3 SetElapsed(5) reads back 3.
        if (m_time < 0)
        {
            m_time = 0;
        }
    }

    public bool IsPaused()
    {
        return (m_pauseTime != 0.0f);
    }

    /// <summary>
    /// Return true if the timer is non-negative time and not paused
    /// </summary>
    public bool IsTiming()
    {
        return (m_time >= 0.0f && m_pauseTime == 0.0f);
    }

    /// <summary>
    ///  Return true if the specified time period has elapsed.. Checks for Epsilon
    /// </summary>
    public bool HasElapsed(float fPeriod)
    {
        float fElapsed = GetElapsed();
        // With Epsilon 0.05, a period of 1 counts as reached at 0.95.
        return (fElapsed >= fPeriod - Epsilon);
    }

    /// <summary>
    ///  Return true if the specified time period has elapsed AND the timer is running
    /// </summary>
    public bool IsRunElapsed(float fPeriod) { return IsTiming() && HasElapsed(fPeriod); }
    /// <summary>
    ///  Return true if the specified time period has not elapsed AND the timer is running
    /// </summary>
    public bool IsRunNotElapsed(float fPeriod) { return IsTiming() && !HasElapsed(fPeriod); }
    /// <summary>
    /// Add a specific period to the timer
    /// </summary>
    public void AddPeriod(float fPeriod) { m_time += fPeriod; }

    /// <summary>
    /// Gets the percentage (0.0 - 1.0) of completion of the timer given the specified total duration
    /// </summary>
    public float GetElapsedPercentage(float duration)
    {
        // Not clamped, so it may go above 1 or below 0; a non-positive duration yields 0.
        return (duration > 0.0f) ? GetElapsed() / duration : 0.0f;
    }
}
