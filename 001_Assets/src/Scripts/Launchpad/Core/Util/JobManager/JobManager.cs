/*
 * Schedules JobBase work onto a fixed set of JobThreads. Submit marks a job queued, counts and
 * enqueues it, then sets the shared ManualResetEvent to wake the threads. The threads pull jobs
 * through GetNextJob and report each job's time through LogTime. OnUpdate runs once per frame,
 * snapshots the time accumulated since the last call and feeds the graph, which OnDrawDebugGUI
 * shows when the jobmanagergui console variable is non-zero. OnShutdown asks each thread to stop
 * and then sets the event so waiting threads wake and exit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DebugGraph = DebugTools.DebugGraph;
using UnityEngine;

/// <summary>
/// Manages the work scheduler
/// </summary>
public class JobManager : IAgent, IJobProducer, IJobLogger
{
    /// <summary>
    /// With zero threads, Submit runs each job inline on the caller.
    /// </summary>
    private readonly int MAX_THREAD_COUNT = 1;

    /// <summary>
    /// Thread pool for performing work
    /// </summary>
    private List<JobThread> m_jobThreads;

    private LockFreeQueue<JobBase> m_jobQueue;

    private ManualResetEvent m_event;

    /// <summary>
    /// Number of jobs waiting in the queue
    /// Had a ton of problems with this because LockFreeQueue.Count does not atomically update. It has all kinds of race conditions.
    /// </summary>
    private int m_jobCount;
    /// <summary>
    /// Counter that threads add to, and the snapshot of it taken each frame.
    /// </summary>
    private long m_threadWorkTimeCounter;
    private long m_threadWorkTimeCurrentFrame;

    private ConsoleVariable m_enableJobManagerGUI;
    
    private DebugGraph m_jobWorkGraph = new DebugGraph(150, Color.green, Color.white);

    /// <summary>
    /// Submit calls since the last OnUpdate.
    /// </summary>
    private int m_frameCounter;

    public JobManager()
    {
        m_enableJobManagerGUI = new ConsoleVariable("jobmanagergui");

        m_event = new ManualResetEvent(false);
        m_jobQueue = new LockFreeQueue<JobBase>();
        m_jobThreads = new List<JobThread>();

        // Threads start in the constructor, so they are already waiting before OnStart.
        for (int i = 0; i < MAX_THREAD_COUNT; ++i)
        {
            JobThread thread = new JobThread();
            thread.Start(this, m_event);
            m_jobThreads.Add(thread);
        }
    }

    public void OnStart()
    {
    }

    public void OnLateStart()
    {
    }

    public void OnUpdate()
    {
        DebugTools.BeginProfile("JobManager.OnUpdate");

        m_frameCounter = 0;

        m_threadWorkTimeCurrentFrame = m_threadWorkTimeCounter;
        m_threadWorkTimeCounter = 0;

        // Nanoseconds times 1e-6 gives milliseconds for the graph.
        m_jobWorkGraph.AddData(((float)m_threadWorkTimeCurrentFrame) * 1e-6f);
        m_jobWorkGraph.Update();

        DebugTools.EndProfile();
    }

    public void OnShutdown()
    {
        for (int i = 0; i < m_jobThreads.Count; ++i)
        {
            m_jobThreads[i].Terminate();
        }
        // The event is set after every thread is flagged, so each one wakes, drains the queue and
        // sees done.
        m_event.Set();
    }

    public void OnSaveSettings(GamestateSerializer ser)
    {
    }
    public void OnLoadSettings(GamestateSerializer ser)
    {
    }

    public void Submit(JobBase job)
    {
        m_frameCounter++;
        job.ResetForWorkQueue();

        if (MAX_THREAD_COUNT == 0)
        {
            //force a synchronous job
            job.DoWork();
        }
        else
        {
            // Counting before enqueueing means a thread that dequeues at once can't push the count
            // below zero.
            Interlocked.Increment(ref m_jobCount);
            m_jobQueue.Enqueue(job);
            // Wakes any sleeping thread.
            m_event.Set();
        }
    }

    /// <summary>
    /// Returns null once the queue is empty, which ends a thread's draining loop.
    /// </summary>
    public JobBase GetNextJob()
    {
        JobBase job = null;
        if (m_jobQueue.Dequeue(out job))
        {
            Interlocked.Decrement(ref m_jobCount);
            return job;
        }
        
        return null;
    }

    public int GetJobCount()
    {
        return m_jobCount;
    }

    /// <summary>
    /// Called from job threads with each job's elapsed time.
    /// </summary>
    public void LogTime(long nanoseconds)
    {
        m_threadWorkTimeCounter += nanoseconds;
    }

    public void OnDrawDebugGUI()
    {
        if (m_enableJobManagerGUI.Integer == 0)
            return;

        // Panel on the right fifth of the screen, half the screen high.
        Rect rc = new Rect(Screen.width * 0.8f, 10, Screen.width * 0.2f, Screen.height * 0.5f);
        GUI.Box(rc, "JobManager");


        float y = 25;
        GUI.Label(new Rect(Screen.width * 0.8f + 2, rc.y + y, Screen.width * 0.2f, Screen.height * 0.5f), "Thread count: " + m_jobThreads.Count);

        y += 25;
        GUI.Label(new Rect(Screen.width * 0.8f + 2, rc.y + y, Screen.width * 0.2f, Screen.height * 0.5f), "Queued Job count: " + GetJobCount());

        y += 25;
        GUI.Label(new Rect(Screen.width * 0.8f + 2, rc.y + y, Screen.width * 0.2f, Screen.height * 0.5f), "Worktime: " + m_threadWorkTimeCurrentFrame + "ns from " + m_frameCounter + " jobs");

        m_jobWorkGraph.SetPosition(rc.x + 25, rc.y + (rc.height - 65));
        m_jobWorkGraph.DrawData();
    }
};
