using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A named list of events placed in time.
/// </summary>
[System.Serializable]
public class Timeline<T> where T : TimelineEvent
{
	[SerializeField]
	protected string m_name;

	public List<T> m_eventList;

	#region Construction

	public Timeline()
	{
		m_name = string.Empty;
		m_eventList = new List<T>();
	}

	#endregion

	#region Public properties

	public string Name { get { return m_name; } set { m_name = value; } }

	/// <summary>
	/// Whether the events of this timeline are played back.
	/// </summary>
	public virtual bool RenderDuringPlayback { get { return true; } }

	public virtual string DisplayName { get { return m_name; } }

	#endregion
}
