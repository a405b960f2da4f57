/*
 * Profile holding a GamestateSerializer and a file path, driven by a request-then-process state
 * machine. RequestSave, RequestLoad and RequestDelete record a request only while the profile is
 * Idle and report whether they did. The next Update carries the request out on the serializer,
 * sends the matching notification and returns to Idle, then always ticks the serializer. The path
 * defaults to FilePaths.DefaultProfilePath and can be changed with SetPath before a load.
 */
using UnityEngine;

public class UserProfile
{
	public enum ProfileState
	{
		Idle,
		SaveRequested,
		Saving,
		LoadRequested,
		Loading,
        DeleteRequested,
        Deleting
	}

	protected GamestateSerializer m_serializer;
	protected string m_profilePath;
	protected ProfileState m_state;

	public UserProfile()
	{
		m_profilePath = FilePaths.DefaultProfilePath;
		m_serializer = GamestateSerializerFactory.CreateGamestateSerializer();
	}

	public GamestateSerializer GamestateSerializer
	{
		get
		{
			return m_serializer;
		}
	}

	public bool IsWorking
	{
		get
		{
			// True from a successful request until the next Update finishes it.
			return m_state != ProfileState.Idle;
		}
	}

	public void SetPath(string path)
	{
		m_profilePath = path;
	}

	protected void SetToIdle()
	{
		m_state = ProfileState.Idle;
	}

	/// <summary>
	/// Replaces the serializer with a fresh one, discarding its in-memory state, and sends
	/// ProfileReset.
	/// </summary>
	public void Reset()
	{
		m_serializer = GamestateSerializerFactory.CreateGamestateSerializer();
		SystemNotifier.Instance.Notify(SystemConstants.ProfileReset, 0, null);
	}

    public void ResetToNonPersistent()
    {
        // Same as Reset, but uses the serializer from CreateNonPersistentGamestateSerializer.
        m_serializer = GamestateSerializerFactory.CreateNonPersistentGamestateSerializer();
        SystemNotifier.Instance.Notify(SystemConstants.ProfileReset, 0, null);
    }

	public virtual void Update()
	{
		switch(m_state)
		{
		case ProfileState.SaveRequested:
			// Commits, then sends ProfileSaved, since SupportsAsyncProfiles returns false on every
			// platform.
			m_serializer.Commit();
			if (PlatformCaps.SupportsAsyncProfiles() == false)
			{
				SystemNotifier.Instance.Notify(SystemConstants.ProfileSaved, 0, null);
			}
			SetToIdle();
			break;
		case ProfileState.Saving:
			// do nothing yet
			break;
		case ProfileState.LoadRequested:
			// ProfileLoading goes out before Load and ProfileLoaded after it, within the same
			// Update, so receivers see both in one frame.
			SystemNotifier.Instance.Notify(SystemConstants.ProfileLoading, 0, null);
			m_serializer.Load(m_profilePath);
			if (PlatformCaps.SupportsAsyncProfiles() == false)
			{
				SystemNotifier.Instance.Notify(SystemConstants.ProfileLoaded, 0, null);
			}
			SetToIdle();
			break;
		case ProfileState.Loading:
			// do nothing yet
			break;
        case ProfileState.DeleteRequested:
            m_serializer.Delete();
			if (PlatformCaps.SupportsAsyncProfiles() == false)
			{
	            SystemNotifier.Instance.Notify(SystemConstants.ProfileDeleted, 0, null);
			}
			
			SetToIdle();
			break;
		default:
			// do nothing
			break;
		}

		// Call the update on the serializer
		m_serializer.Update();
	}

	public virtual bool RequestSave()
	{
		if(m_state == ProfileState.Idle)
		{
			m_state = ProfileState.SaveRequested;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Resets before marking the request, so the serializer is replaced and ProfileReset is sent at
	/// request time. The next Update then sends ProfileLoading, loads, sends ProfileLoaded and
	/// returns to Idle. A second call before that Update returns false and does not reset again.
	/// </summary>
	public virtual bool RequestLoad()
	{
		if(m_state == ProfileState.Idle)
		{
			this.Reset();
			m_state = ProfileState.LoadRequested;
			return true;
		}
		return false;
	}

    public virtual bool RequestDelete()
    {
        if (m_state == ProfileState.Idle)
        {
            m_state = ProfileState.DeleteRequested;
            return true;
        }
        return false;
    }
}
