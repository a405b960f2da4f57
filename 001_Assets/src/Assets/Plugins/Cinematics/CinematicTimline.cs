/*
 * Defines the event, event-argument and timeline types for cinematics, where each event is tied to
 * a named parameter at a point in time. CinematicTimeline keeps CinematicEvent entries in the base
 * class's m_eventList and can rename every event that points at a parameter in one pass. A
 * non-empty callback parameter makes the timeline wait: it renders during playback only once
 * WasNotified is set, and its display name shows the parameter it waits for.
 */
using UnityEngine;

public class CinematicEventArgs : System.EventArgs
{
    #region Members
        
    public string m_paramName;
    public float m_time;
        
    #endregion

    #region Event Handling
        
    public CinematicEventArgs(string name, float time)
    {
        m_paramName = name;
        m_time = time;
    }
        
    #endregion
}

[System.Serializable]
public class CinematicEvent : TimelineEvent
{
    [SerializeField]
    private string m_paramName;

	#region Construction

	public CinematicEvent()
		: base()
	{ }

	public CinematicEvent(float t)
		: base(t)
	{ }

    public CinematicEvent(float t, string name)
        : base(t)
    {
        m_paramName = name;
    }

	#endregion
    #region Public Properties

    public string ParameterName { get { return m_paramName; } set { m_paramName = value; } }

    #endregion

    #region Overrides

    /// <summary>
    /// An event's editor label is its parameter name, so renaming through OnParameterRename also
    /// changes what is shown.
    /// </summary>
    override public string Label { get { return m_paramName; } }

    #endregion    
}

[System.Serializable]
public class CinematicTimeline : Timeline<CinematicEvent>
{
    #region Properties
        
    public bool WasNotified { get; set; }

    [SerializeField]
    protected string m_callbackParameter;
    public string CallbackParameter { get { return m_callbackParameter; } set { m_callbackParameter = value; } }

    #endregion

    #region Construction

    public CinematicTimeline()
        : base()
    {
        WasNotified = false;
        m_callbackParameter = string.Empty;
    }
        
    #endregion

    #region Public methods
        
    /// <summary>
    /// Matches by exact string equality; events that name other parameters or none are left alone,
    /// and an oldName equal to newName changes nothing.
    /// </summary>
    public void OnParameterRename(string oldName, string newName)
    {
        // go through the timeline, and anything that references the old parameter is updated
        foreach(CinematicEvent evt in m_eventList)
        {
            if(evt.ParameterName == oldName)
            {
                evt.ParameterName = newName;
            }
        }
    }
        
    #endregion

    #region Public properties
        
    override public bool RenderDuringPlayback { get { return (m_callbackParameter.Length == 0) || WasNotified; } }

    override public string DisplayName
    {
        get
        {
            if(m_callbackParameter.Length == 0)
            {
                return Name;
            }
            else
            {
                return Name + " (On Notify: " + m_callbackParameter + ")";
            }
        }
    }

    #endregion
}
