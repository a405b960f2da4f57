/*
 * Buffers JSON log entries in memory and writes them to a file asynchronously, but only if the
 * "logdata" console variable is at least 1 when OnLateStart runs. Log appends entries to a
 * StringBuilder. OnUpdate, once the timer passes FLUSH_TIMER, hands the buffered text to
 * FileStream.BeginWrite and starts a fresh buffer. The write callback may run on another thread,
 * so it only clears isBusy and raises interlocked tokens. The next OnUpdate consumes those tokens
 * on the main thread, restarting the timer and logging any write error.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Threading;

public class DataLogger : GameSystem
{
    /// <summary>
    /// The time that must pass on m_timer before a flush is attempted.
    /// </summary>
    const float FLUSH_TIMER = 0.05f;

    private FileStream   m_fileStream;
    /// <summary>
    /// Set to 1 by the write callback when a write finishes. Because OnUpdate restarts the timer
    /// when it sees this, the next flush waits a full FLUSH_TIMER after the previous write
    /// completed.
    /// </summary>
    private static int   interlockedToken = 0;

    private bool         isBusy;
    private Timer        m_timer;

    private StringBuilder m_buffer;

    private string        m_exceptionMessage;
    private ConsoleVariable   m_logData;
    private static int        interlockedExceptionToken;

    public DataLogger() : base() { }

    public override void OnLateStart()
    {
        // The early return leaves m_buffer and m_fileStream null, which is why Log and FlushAsync
        // check for null.
        m_logData = new ConsoleVariable("logdata", 0);
        if (m_logData.Integer < 1)
            return;

        m_buffer = new StringBuilder();

        m_timer = new Timer();
        m_timer.StartTiming();

        m_fileStream = new FileStream(FilePaths.DataLoggerPath, FileMode.Create);
    }

    public override void OnUpdate()
    {
        if (m_logData.Integer < 1)
            return;

        DebugTools.BeginProfile("DataLogger");

        // The message is stored by the callback thread and written through Logging.Log here, on
        // the update thread.
        if (interlockedExceptionToken > 0)
        {
            Interlocked.Exchange(ref interlockedExceptionToken, 0);
            Logging.Log(m_exceptionMessage, false);
        }

        // This frame only restarts the timer and skips flushing.
        if (interlockedToken > 0)
        {
            Interlocked.Exchange(ref interlockedToken, 0);
            m_timer.StartTiming();

            DebugTools.EndProfile();
            return;
        }

        if (m_timer.HasElapsed(FLUSH_TIMER))
            FlushAsync();

        DebugTools.EndProfile();
    }

    public override void OnShutdown()
    {
        if (m_logData.Integer < 1)
            return;

        m_fileStream.Close();
    }

    private void FlushAsync()
    {
        if (m_fileStream == null)
            return;

        // Keeps at most one write in flight, so buffered chunks reach the file in order.
        if (isBusy)
            return;

        if (m_buffer.Length == 0)
            return;

        isBusy = true;

        byte[] bytes = StringUtils.StringToBytes(m_buffer.ToString());
        // The text is already copied into bytes, so a new builder lets Log keep appending while
        // the write runs.
        m_buffer = new StringBuilder();
        m_fileStream.BeginWrite(bytes, 0, bytes.Length, FlushCallbackFn, m_fileStream);
    }

    private void FlushCallbackFn(IAsyncResult ar)
    {
        isBusy = false;
        try
        {
            m_fileStream.EndWrite(ar);
        }
        catch (Exception e)
        {
            m_exceptionMessage = e.Message;
            Interlocked.Exchange(ref interlockedExceptionToken, 1);
        }

        Interlocked.Exchange(ref interlockedToken, 1);
    }

    public void Log(string desc, JSONObject payload, GameObject obj = null)
    {
        if (m_logData.Integer < 1)
            return;

        if (m_buffer == null)
            return;

        JSONObject entry = new JSONObject(JSONObject.Type.OBJECT);
        entry.AddField("Frame", Time.frameCount);
        entry.AddField("Owner", obj == null ? "None" : obj.name);
        entry.AddField("Description", desc);
        entry.Add(payload);

        m_buffer.AppendLine(entry.Print());
    }

    public bool IsLogging
    {
        // m_logData is null before OnLateStart has run, so this reports false then instead of
        // throwing.
        get { return m_logData != null && m_logData.Integer > 0; }
    }

    public static DataLogger Instance
    {
        get { return Game.Acquire<DataLogger>(); }
    }
}
