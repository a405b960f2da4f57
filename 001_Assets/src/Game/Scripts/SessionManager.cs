/*
 * Keeps the ordered list of local session users, at most two, each tied to an input device ID, and
 * broadcasts every change through SystemNotifier. AddUser builds a user with SessionUserFactory
 * and sends UserAdded with the new list index. The removal methods send UserRemoved with the old
 * index and a UserEventArgs holding the removed device ID. Index 0 is the master user, and a
 * removal method that reaches it clears the whole list and ends with AllUsersRemoved. OnStart must
 * run before OnUpdate, AddUser or any removal method, because they read the console variable it
 * creates. While session_debug is above 0, OnUpdate keeps a MonoBehaviourProxy alive that calls
 * OnGUIProxy to draw a debug panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SessionManager : GameSystem, IMonoBehaviourProxy
{
    /// <summary>
    /// Payload sent with UserRemoved, carrying the removed user's device ID, because that user is
    /// already gone from the list when listeners run.
    /// </summary>
    public class UserEventArgs : EventArgs
    {
        /// <summary>
        /// Starts at -1 until the constructor overwrites it.
        /// </summary>
        private int m_deviceID = -1;
        public UserEventArgs(int deviceID)
        {
            m_deviceID = deviceID;
        }

        public int DeviceID
        {
            get { return m_deviceID; }
            set { m_deviceID = value; }
        }
    }

    /// <summary>
    /// Returned by the index lookups when no user matches.
    /// </summary>
    public const int INVALID_USER_INDEX = -1;
    /// <summary>
    /// The first user added sits at index 0 and is treated as the master user.
    /// </summary>
    public const int MASTER_USER_INDEX = 0;

    /// <summary>
    /// Cap checked in AddUser: with two users present, any further AddUser call returns without
    /// adding.
    /// </summary>
    private const int MAX_USERS = 2;
    private List<SessionUser> m_users = new List<SessionUser>();
    /// <summary>
    /// When true, the debug panel draws even if session_debug is 0.
    /// </summary>
    private bool m_forceDebugGUI = false;

    /// <summary>
    /// Exists only while session_debug is above 0, and is created lazily by OnUpdate.
    /// </summary>
    private MonoBehaviourProxy m_monoBehaviourProxy = null;
    private ConsoleVariable m_debugSessionMgr;

    public static SessionManager Instance
    {
        // Resolves through Game.Acquire on every access instead of caching a reference.
        get { return Game.Acquire<SessionManager>(); }
    }

    public override void OnStart()
    {
        // Registers the session_debug console variable with a default of 0, which turns off the
        // debug logging and the panel.
        m_debugSessionMgr = new ConsoleVariable("session_debug", 0, VarFlag.Public);
    }


    public override void OnUpdate()
    {
        DebugTools.BeginProfile("SessionManager");

        // Ticks each user once per frame; the base SessionUser.Update does nothing, so only
        // subclasses add work here.
        foreach (SessionUser user in m_users)
	    {
		    user.Update();
    	}

		// Creates the proxy the first frame the variable becomes positive, and binds it to this
		// object so its GUI callback reaches OnGUIProxy.
		if(m_debugSessionMgr.Integer > 0)
		{ 
			if(m_monoBehaviourProxy == null)
			{
				m_monoBehaviourProxy = MonoBehaviourProxy.Create();
				m_monoBehaviourProxy.SetObject(this);
			}
		}
		else if(m_monoBehaviourProxy != null)
		{
			// Setting the variable back to 0 destroys the proxy so the panel stops drawing.
			MonoBehaviourProxy.Destroy(m_monoBehaviourProxy);
		}

        DebugTools.EndProfile();

    }

    public int GetUserCount()
    {
        return m_users.Count;
    }

    /// <summary>
    /// True whenever the list holds at least one user; no user's IsSignedIn is consulted.
    /// </summary>
    public bool IsSomeoneSignedIn
    {
        get
        {
            bool signedIn = false;

            signedIn = (GetUserCount() > 0);
            return signedIn;
        }
    }

    /// <summary>
    /// Returns null for a negative index or one past the end, e.g. index 1 when only one user
    /// exists.
    /// </summary>
    public SessionUser GetUserAtIndex(int index)
    {
        if (index < 0)
            return null;
        
        if (index < m_users.Count)
            return m_users[index];

        return null;
    }

    /// <summary>
    /// Matches on ID, which equals the device ID for users built with the one-argument SessionUser
    /// constructor; the first match wins.
    /// </summary>
    public int GetUserIndexById(int id)
    {
        for (int i = 0; i < m_users.Count; i++)
        {
            if (m_users[i].ID == id)
                return i;
        }

        return INVALID_USER_INDEX;
    }

    public int GetUserIndexByDeviceId(int deviceId)
    {
        for (int i = 0; i < m_users.Count; i++)
        {
            if (m_users[i].DeviceID == deviceId)
                return i;
        }

        return INVALID_USER_INDEX;
    }

    /// <summary>
    /// Null when the list is empty, otherwise the user at index 0.
    /// </summary>
    public SessionUser GetMasterUser()
    {
        if (GetUserCount() < 1)
            return null;

        return m_users[MASTER_USER_INDEX];
    }

    /// <summary>
    /// False when there is no master user, whatever id is passed.
    /// </summary>
    public bool IsMasterUser(int id)
    {
        SessionUser masterUser = GetMasterUser();
        if (masterUser == null)
            return false;

        return (masterUser.ID == id);
    }

    public void RefreshUsers()
    {
        for (int i = 0; i < m_users.Count; i++)
        {
            m_users[i].Refresh();
        }
    }

    /// <summary>
    /// Clears the list from the end so each RemoveAt leaves the lower indices intact. With two
    /// users, listeners get UserRemoved for index 1, then for index 0, then AllUsersRemoved.
    /// </summary>
    public void RemoveAllUsers()
    {
		if(m_debugSessionMgr.Integer > 0)
		{
			Logging.Log("[SessionMgr] - Removing all users.");
		}

        for (int i = m_users.Count - 1; i >= 0; --i )
        {
            // The device ID is read before RemoveAt because the entry is gone afterwards.
            int deviceId = m_users[i].DeviceID;
            m_users.RemoveAt(i);
            // Sends through SystemNotifier.Instance with no null check, unlike the single-user
            // removal paths.
            SystemNotifier.Instance.Notify(SystemConstants.UserRemoved, (uint)i, new UserEventArgs(deviceId));
        }

        SystemNotifier.Instance.Notify(SystemConstants.AllUsersRemoved, 0, null);
    }

    public void AddUser(int deviceId)
    {
		// A repeated device ID is rejected before the capacity check and is always logged. For
		// example, adding device 5 twice keeps one user, and adding devices 5, 7 and 9 drops 9.
		if(FindUserByDeviceId(deviceId) != null)
		{
			Logging.Log("[SessionMgr] - Attempted to add additional users with device id " + deviceId);
			return;
		}

		if(m_debugSessionMgr.Integer > 0)
		{
			Logging.Log("[SessionMgr] - Adding new User with device id: " + deviceId);
		}

       // We are at our limit, can't add any more users
        if (m_users.Count == MAX_USERS)
        {
			if(m_debugSessionMgr.Integer > 0)
			{
				Logging.Log("[SessionMgr] - User list full, could not add User with device id: " + deviceId);
			}

            return;
        }

        // The new user is appended, so the index sent with UserAdded is the last position, Count -
        // 1.
        m_users.Add(SessionUserFactory.CreateSessionUser(deviceId));
        var notifier = Game.Acquire<SystemNotifier>();
        if (notifier != null)
        {
            notifier.Notify(SystemConstants.UserAdded, (uint)(m_users.Count - 1), null);
        }
    }

    public SessionUser FindUserByDeviceId(int deviceId)
    {
        for(int i = 0; i < m_users.Count; i++)
        {
            if (m_users[i].DeviceID == deviceId)
            {
                return m_users[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Walks down to index 1 and stops, so the master user stays. Each removal goes through
    /// RemoveUserAtIndex and sends its own UserRemoved.
    /// </summary>
    public void RemoveAllUsersExceptMaster()
    {
        for (int i = m_users.Count-1; i > MASTER_USER_INDEX; --i)
        {
            RemoveUserAtIndex(i);
        }
    }

    public void RemoveUserAtIndex(int index)
    {
        // Accepts only an index from 0 to Count - 1. Anything else is logged, and the list and
        // listeners are left untouched.
        if (index < MASTER_USER_INDEX || index >= m_users.Count || index >= MAX_USERS)
        {
			Logging.Log("[SessionMgr] - Can not remove user. User index is out of range: " + index);
            return;
        }

		if(m_debugSessionMgr.Integer > 0)
		{
			Logging.Log("[SessionMgr] - Removing User [" + index + "]");
		}

        // Removing the master user removes everyone.
        if (index == MASTER_USER_INDEX)
        {
            RemoveAllUsers();
            return;
        }

        // The device ID is captured before removal so the event can still report it.
        int deviceId = m_users[index].DeviceID;
        m_users.RemoveAt(index);
        
        var notifier = Game.Acquire<SystemNotifier>();
        if (notifier != null)
        {
            notifier.Notify(SystemConstants.UserRemoved, (uint)index, new UserEventArgs(deviceId));
        }
    }

    public void RemoveUserByID(int id)
    {
        RemoveUserByID(id, true);
    }

    /// <summary>
    /// Keeps scanning after a match, so every non-master user with that ID is removed. With
    /// notifyListeners false, UserRemoved is skipped only for non-master users, because a master
    /// match goes through RemoveAllUsers, which always notifies.
    /// </summary>
    public void RemoveUserByID(int id, bool notifyListeners)
    {
        for (int i = m_users.Count -1; i >= 0; --i)
        {
            if (m_users[i].ID == id)
            {
                // The downward scan reaches index 0 last, so any higher matches are already
                // removed when the master match clears the rest.
                if (i == MASTER_USER_INDEX)
                {
                    RemoveAllUsers();
                    return;
                }

                int deviceId = m_users[i].DeviceID;
                m_users.RemoveAt(i);
                if (notifyListeners == true)
                {
                    var notifier = Game.Acquire<SystemNotifier>();
                    if (notifier != null)
                    {
                        notifier.Notify(SystemConstants.UserRemoved, (uint)i, new UserEventArgs(deviceId));
                    }
                }
            }
        }
    }

    public void RemoveUserByDeviceID(int deviceId)
    {
        // Removes every user with this device ID, scanning from the end. A match at index 0 hands
        // off to RemoveAllUsers.
        for (int i = m_users.Count - 1; i >= 0; --i)
        {
            if (m_users[i].DeviceID == deviceId)
            {
				if(m_debugSessionMgr.Integer > 0)
				{
					Logging.Log("[SessionMgr] - Removing User [" + i + "] with device id: " + deviceId);
				}

                if (i == MASTER_USER_INDEX)
                {
                    RemoveAllUsers();
                    return;
                }

                int deviceID = m_users[i].DeviceID;
                m_users.RemoveAt(i);
                var notifier = Game.Acquire<SystemNotifier>();
                if (notifier != null)
                {
                    notifier.Notify(SystemConstants.UserRemoved, (uint)i, new UserEventArgs(deviceID));
                }
            }
        }
    }

	private void DrawDebugGUI()
	{
		if(m_debugSessionMgr.Integer > 0 || m_forceDebugGUI == true)
		{
            // The panel covers the lower-left area: full left edge, starting at half the screen
            // height, 20% of the screen width wide and half the screen height tall.
            Rect areaRect = new Rect(0f, Screen.height * 0.5f, Screen.width * 0.2f, Screen.height * 0.5f); 
            GUI.Box(areaRect, "SessionMgr");

            // Rows sit 25 pixels apart. On a 1080-pixel-high screen the box starts at 540, the
            // count label at 565 and user 0 at 590.
            float currentY = 25f;
            GUI.Label(new Rect(areaRect.x + 2, areaRect.y + currentY, Screen.width * 0.2f, Screen.height* 0.5f), "User count: " + m_users.Count);
            currentY += 25f;

			// index and i advance together, so both name the same list entry.
			for(int index = 0, i = 0; index < m_users.Count; ++index, ++i)
			{
				SessionUser user = m_users[i];
                Rect labelRect = new Rect(areaRect.x + 2, areaRect.y + currentY, Screen.width * 0.2f, Screen.height * 0.5f);
			    GUI.Label(labelRect, "[" + index + "] - Device ID: " + user.DeviceID);
                currentY += 25f;
			}
		}
	}

	// Callback from MonoBehaviorProxy
	public void OnGUIProxy()
	{
		DrawDebugGUI();
    }
}
