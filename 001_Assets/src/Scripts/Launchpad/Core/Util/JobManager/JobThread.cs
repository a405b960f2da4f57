/*
 * Worker thread that sleeps on a shared ManualResetEvent and, when woken, drains its producer's
 * queue. It times each job and reports the nanoseconds when the producer also implements
 * IJobLogger. Start must follow construction, and Terminate only sets a flag, so the loop ends
 * after the next wake.
 */
using System.Threading;

public class JobThread
{
    Thread m_thread;
    /// <summary>
    /// Volatile so the worker sees Terminate's write.
    /// </summary>
    volatile bool done;

    ManualResetEvent m_event;

    PerfCounter m_perf;

    public JobThread()
    {
        m_perf = new PerfCounter();
        m_thread = new Thread(DoWork);
        m_thread.Name = "JobThread";
    }

    public void Start(IJobProducer jobProducer, ManualResetEvent _event)
    {
        m_event = _event;
        m_thread.Start(jobProducer);
    }

    public void DoWork(object data)
    {
        IJobProducer jobProducer = data as IJobProducer;
        IJobLogger jobLogger = data as IJobLogger;

        // Without a producer, the loop never runs and the thread ends.
        if (jobProducer == null)
        {
            done = true;
        }

        while (done == false)
        {
            m_event.WaitOne();
            // Reset comes right after waking and before draining, so a Submit during the drain
            // sets the event again and the next WaitOne returns at once.
            m_event.Reset();

            // Runs jobs until the producer has none left.
            while(true)
            {
                JobBase job = jobProducer.GetNextJob();
                if (job == null)
                    break;

                m_perf.Start();
                job.DoWork();
                m_perf.Stop();

                if (jobLogger != null)
                {
                    jobLogger.LogTime(m_perf.NanosecondsElapsed);
                }
            }
        }
    }
    
    public void Terminate()
    {
        done = true;
    }
};
