using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays cinematic timelines. Once activated, each timeline fires its events as their time comes;
/// a timeline with a callback parameter waits for that parameter to be notified and counts its time from then.
/// </summary>
public class CinematicTimelineObject : MonoBehaviour
{
	public delegate void CinematicEventHandler(CinematicTimelineObject timeline, CinematicEventArgs args);

	public event CinematicEventHandler CinematicEventFired;

	public List<CinematicTimeline> m_timelines = new List<CinematicTimeline>();

	private bool m_active = false;
	private float m_time = 0.0f;								// seconds since activation
	private Dictionary<CinematicTimeline, float> m_startTimes = new Dictionary<CinematicTimeline, float>();
	private Dictionary<CinematicTimeline, float> m_playedTo = new Dictionary<CinematicTimeline, float>();

	/// <summary>
	/// Starts the timelines from the beginning.
	/// </summary>
	public void Activate()
	{
		m_active = true;
		m_time = 0.0f;
		m_startTimes.Clear();
		m_playedTo.Clear();

		foreach (CinematicTimeline timeline in m_timelines)
		{
			timeline.WasNotified = false;
			if (timeline.CallbackParameter.Length == 0)
			{
				StartTimeline(timeline);
			}
		}

		Logging.Log("Cinematic timeline " + gameObject.name + " activated", false);
		FireEvents();
	}

	/// <summary>
	/// Stops the timelines; no more events fire until activated again.
	/// </summary>
	public void Deactivate()
	{
		m_active = false;
		Logging.Log("Cinematic timeline " + gameObject.name + " deactivated", false);
	}

	/// <summary>
	/// Starts the timelines waiting for this parameter.
	/// </summary>
	public void OnNotify(string param)
	{
		if (!m_active)
		{
			return;
		}

		foreach (CinematicTimeline timeline in m_timelines)
		{
			if (!timeline.WasNotified && timeline.CallbackParameter.Length > 0 && timeline.CallbackParameter == param)
			{
				timeline.WasNotified = true;
				StartTimeline(timeline);
			}
		}

		FireEvents();
	}

	void Update()
	{
		if (!m_active)
		{
			return;
		}

		m_time += Time.deltaTime;
		FireEvents();
	}

	private void StartTimeline(CinematicTimeline timeline)
	{
		m_startTimes[timeline] = m_time;
		m_playedTo[timeline] = -1.0f;
	}

	/// <summary>
	/// Fires the events of the started timelines whose time has come since the last call.
	/// </summary>
	private void FireEvents()
	{
		foreach (CinematicTimeline timeline in m_timelines)
		{
			if (!timeline.RenderDuringPlayback || !m_startTimes.ContainsKey(timeline))
			{
				continue;
			}

			float from = m_playedTo[timeline];
			float to = m_time - m_startTimes[timeline];
			m_playedTo[timeline] = to;

			foreach (CinematicEvent evt in timeline.m_eventList)
			{
				if (evt.Time > from && evt.Time <= to)
				{
					if (CinematicEventFired != null)
					{
						CinematicEventFired(this, new CinematicEventArgs(evt.ParameterName, evt.Time));
					}
				}
			}
		}
	}
}
