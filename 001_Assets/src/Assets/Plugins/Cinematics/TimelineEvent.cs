using UnityEngine;

/// <summary>
/// A point on a timeline: something that happens a number of seconds after the timeline starts.
/// </summary>
[System.Serializable]
public class TimelineEvent
{
	[SerializeField]
	protected float m_time;

	#region Construction

	public TimelineEvent()
	{
		m_time = 0.0f;
	}

	public TimelineEvent(float t)
	{
		m_time = t;
	}

	#endregion

	#region Public Properties

	/// <summary>
	/// Seconds from the start of the timeline.
	/// </summary>
	public float Time { get { return m_time; } set { m_time = value; } }

	/// <summary>
	/// Text shown for the event on the timeline.
	/// </summary>
	public virtual string Label { get { return m_time.ToString("0.00"); } }

	#endregion
}
