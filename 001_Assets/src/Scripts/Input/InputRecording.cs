using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Container for InputRecordingDevice, which each InputDevice owns one of.
/// </summary>
public class InputRecording
{
    public InputRecording()
    {
    }

    /// <summary>
    /// This class records the InputCmds over a fixed period of time, and feeds back the
    /// InputCmds during playback.
    /// 
    /// For the moment, only intended for use when autoplay is implemented.
    /// </summary>
    public class InputRecordingDevice
    {
        public class Entry
        {
            public readonly InputCmd m_currentCmd;
            /// <summary>
            /// Seconds since the clip started, measured with realtimeSinceStartup, so it ignores
            /// time scale.
            /// </summary>
            public readonly float m_timestamp;

            public Entry(InputCmd cmd, float timeStamp)
            {
                m_currentCmd = cmd;
                m_timestamp = timeStamp;
            }
        }

        public enum InputRecordingState
        {
            Idle,
            Recording,
            Playing
        }

        InputRecordingState m_state;

        float m_clipStartTime;
        float m_clipStopTime;
        float m_clipLength;
        float m_playbackStartTime;

        int m_currentEntryIndex;

        private List<Entry> m_entries = new List<Entry>();

        public InputRecordingDevice()
        {
        }

        public bool IsIdle()
        {
            return m_state == InputRecordingState.Idle;
        }

        public bool IsRecording()
        {
            return m_state == InputRecordingState.Recording;
        }

        public bool IsPlaying()
        {
            return m_state == InputRecordingState.Playing;
        }

        public void StartRecording()
        {
            // Recording starts only from Idle, which keeps recording and playback mutually
            // exclusive.
            if (m_state != InputRecordingState.Idle)
                return;

            m_clipStartTime = Time.realtimeSinceStartup;

            m_entries.Clear();

            m_state = InputRecordingState.Recording;
        }

        public void StopRecording()
        {
            // This sets Idle from any state. The clip length is measured from the last
            // StartRecording.
            m_clipStopTime = Time.realtimeSinceStartup;
            m_clipLength = m_clipStopTime - m_clipStartTime;

            m_state = InputRecordingState.Idle;
        }

        public void StartPlaying()
        {
            if (m_state != InputRecordingState.Idle)
                return;

            // Playback needs at least one entry. GetInputCmd still returns empty commands until
            // there are two.
            if (m_entries.Count == 0)
                return;

            m_playbackStartTime = Time.realtimeSinceStartup;

            m_state = InputRecordingState.Playing;
            m_currentEntryIndex = 0;
        }

        public void StopPlaying()
        {
            m_state = InputRecordingState.Idle;
        }

        public void PushInputCmd(InputCmd cmd)
        {
            // create a copy so it doesn't get overwritten.
            InputCmd icmd = new InputCmd();
            // A copy is stored because the device reuses its current command object every frame.
            icmd.Copy(cmd);

            // add this cmd and the time stamp of the cmd relative to when the recording started.
            var entry = new Entry(icmd, Time.realtimeSinceStartup - m_clipStartTime);
            m_entries.Add(entry);
        }

        public InputCmd GetInputCmd()
        {
            // With fewer than two entries there is nothing to step between, so a fresh empty
            // command is returned each call.
            if (m_entries.Count < 2)
                return new InputCmd();

            // get the timestamp relative to when playback began
            float currentTimeStamp = Time.realtimeSinceStartup - m_playbackStartTime;

            // once playback has reached the end of clip, reset the time and index position
            if (currentTimeStamp > m_clipLength)
            {
                // Once the clip length is passed, playback loops back to the first entry and
                // restarts the clock.
                currentTimeStamp = 0.0f;                                           

                m_playbackStartTime = Time.realtimeSinceStartup;
                m_currentEntryIndex = 0;                
            }

            // Paranoid checks
            if (m_currentEntryIndex > m_entries.Count-1)
                m_currentEntryIndex = 0;


            // peek ahead to the next command
            if (m_currentEntryIndex < m_entries.Count-1 && currentTimeStamp >= m_entries[m_currentEntryIndex + 1].m_timestamp)
            {
                // reached the next entry, so increment to that entry.
                m_currentEntryIndex++;                
            }

            // return the current entry.
            return m_entries[m_currentEntryIndex].m_currentCmd;

        }
    }
}
