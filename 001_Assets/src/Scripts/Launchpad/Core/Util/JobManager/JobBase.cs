using System.Threading;
using System.Diagnostics;

/// <summary>
/// Lifecycle: ResetForWorkQueue (valid), Activate, DoWork, Finish (done), then ConsumeResults or
/// ResetAfterWork. Flags are ints so Interlocked can swap them across threads.
/// </summary>
public abstract class JobBase
{
    int m_done;
    int m_valid;
    int m_active;

    Stopwatch m_stopwatch;

    public long m_workTime;

    protected JobBase()
    {
        m_done = 0;
        m_valid = 0;
        m_active = 0;
        m_stopwatch = new Stopwatch();
    }

    /// <summary>
    /// Perform the work for this job. Called by the JobManager
    /// </summary>
    public virtual void DoWork() 
    { 
        // Overrides must call base.DoWork first to start the stopwatch, and Finish when done.
        m_workTime = 0;
        m_stopwatch.Start();
    }

    /// <summary>
    /// Mark the job as complete. (call it after you finish your work)
    /// </summary>
    protected void Finish() 
    {
        Interlocked.Exchange(ref m_done, 1);
        Interlocked.Exchange(ref m_active, 0);
        m_stopwatch.Stop();


        //Convert ticks to microseconds
        long microseconds = m_stopwatch.ElapsedTicks / (Stopwatch.Frequency / (1000L * 1000L));
        m_workTime = microseconds;
        m_stopwatch.Reset();
    }

    /// <summary>
    /// Marks the job as active (aka: currently executing on a thread)
    /// </summary>
    public void Activate() 
    {
        Interlocked.Exchange(ref m_active, 1);
    }

    /// <summary>
    /// Release the job back to calling code
    /// </summary>
    public void ResetAfterWork() 
    {
        Interlocked.Exchange(ref m_done, 0);
        Interlocked.Exchange(ref m_valid, 0);
        Interlocked.Exchange(ref m_active, 0);
    }

    /// <summary>
    /// Put the job on the work queue
    /// </summary>
    public void ResetForWorkQueue()
    {
        Interlocked.Exchange(ref m_done, 0);
        Interlocked.Exchange(ref m_valid, 1);
        Interlocked.Exchange(ref m_active, 0);
    }

    /// <summary>
    /// Free the job IF it is done
    /// </summary>
    /// <returns>True if the job was done (and consumed), false if it's not done yet</returns>
    public bool ConsumeResults()
    {
        // A job that is not done is left untouched.
        if (IsDone == false)
        {
            return false;
        }
        
        ResetAfterWork();
        return true;
    }

    /// <summary>
    /// True if this job is ready for work atm. Means it's invalid (not in the system) or it ran previously and has finished
    /// </summary>
    public bool IsReadyForWork
    {
        get
        {
            // Jobs never submitted, or already finished, may be submitted again.
            return !IsValid || IsDone;
        }
    }
    
    /// <summary>
    /// True if this job is complete
    /// </summary>
    public bool IsDone
    {
        get
        {
            return m_done == 1;
        }
    }

    /// <summary>
    /// True if the job is in the work queue, or running, or done. False if it's neither.
    /// </summary>
    public bool IsValid
    {
        get
        {
            return m_valid == 1;
        }
    }

    public bool IsActive
    {
        get { return m_active == 1; }
    }
};
