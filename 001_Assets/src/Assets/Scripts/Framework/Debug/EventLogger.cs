using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records gameplay events (input, animation, cause and effect, AI...) while enabled (console variable logevents).
/// </summary>
public class EventLogger : GameSystem
{
	public enum EventType
	{
		Game,
		Animation,
		Input,
		CharCtrl,
		CauseAndEffect,
		AI,
	}

	private const int MAX_ENTRIES = 512;

	private ConsoleVariable m_logEvents = new ConsoleVariable("logevents", 0);
	private List<string> m_entries = new List<string>();

	public EventLogger()
	{
	}

	public static EventLogger Instance
	{
		get { return Game.Acquire<EventLogger>(); }
	}

	public bool Enabled
	{
		get { return m_logEvents.Integer > 0; }
		set { m_logEvents.Set(value ? 1 : 0); }
	}

	/// <summary>
	/// The most recent entries, oldest first.
	/// </summary>
	public List<string> Entries
	{
		get { return m_entries; }
	}

	public void Log(EventType type, GameObject obj, string message)
	{
		if (!Enabled)
			return;

		string entry = Time.frameCount + " [" + type + "] " + (obj != null ? obj.name : "-") + ": " + message;

		if (m_entries.Count >= MAX_ENTRIES)
			m_entries.RemoveAt(0);
		m_entries.Add(entry);

		Logging.Log(entry, false);
	}
}
