using System.Diagnostics;

/// <summary>
/// High resolution timer for measuring a piece of work.
/// </summary>
public class PerfCounter
{
    private Stopwatch m_stopwatch = new Stopwatch();

    /// <summary>
    /// Starts a new measurement from zero.
    /// </summary>
    public void Start()
    {
        m_stopwatch.Reset();
        m_stopwatch.Start();
    }

    public void Stop()
    {
        m_stopwatch.Stop();
    }

    public long NanosecondsElapsed
    {
        get { return (long)(m_stopwatch.ElapsedTicks * (1000000000.0 / Stopwatch.Frequency)); }
    }
}
