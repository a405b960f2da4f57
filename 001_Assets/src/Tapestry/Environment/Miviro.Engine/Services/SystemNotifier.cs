/*
 * Publish-subscribe hub: receivers register with Subscribe, and each Notify call reaches every
 * receiver synchronously with a code, a sub-code and optional EventArgs. The nested enums and flag
 * classes give extra names to codes, many of them reusing SystemConstants values, so one number
 * can answer to several names. Senders reach it through Instance, which resolves the system from
 * Game on each access. The listener list is created on first use, and OnUpdate does no work beyond
 * profiling.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SystemNotifier : GameSystem
{
    public enum SystemNotification : uint
    {
        /// <summary>
        /// Controller, Remove, SuspendResume and Resume carry the SystemConstants values 22, 21, 16
        /// and 17.
        /// </summary>
        Controller = SystemConstants.ControllerAdded,
        Remove = SystemConstants.ControllerDisconnected,
        SuspendResume = SystemConstants.ApplicationMinimized,
        Resume = SystemConstants.ApplicationMaximized,
        /// <summary>
        /// Mode, PlayerPause and SecondPlayerConnect take 24 to 26, and ESystemNotification.EInput
        /// takes 27, right after SystemConstants.InputSettingsChanged (23); none of them has a
        /// SystemConstants entry.
        /// </summary>
        Mode = 24,
        PlayerPause = 25,
        SecondPlayerConnect = 26,
        InputRebind = SystemConstants.KeyBindingRequest,
    }

    public enum SystemNotificationMode : uint
    {
        AIControl,
    }

    public enum ESystemNotification : uint
    {
        EInput = 27,
    }

    public enum SystemNotificationInput : uint
    {
        EStartMenu,
    }

    public enum TitleNotification : uint
    {
        InadequateFramerate = SystemConstants.InadequateFramerate,
        PerformanceWarning = SystemConstants.SeriousPerformanceIssues,
        Language = 93,
    }

    public class SystemNotifyFlags
    {
        public const uint MentorSignInComplete = SystemConstants.UserSignedIn;
        public const uint MentorSignInOutEnded = SystemConstants.UserSignedOut;
        /// <summary>
        /// MigrationFinished equals ProfileLoaded (6) and MigrationAborted equals ProfileLoadFailed
        /// (7), so a receiver matching either flag also fires on the profile notification.
        /// </summary>
        public const uint MigrationFinished = SystemConstants.ProfileLoaded;
        public const uint MigrationAborted = SystemConstants.ProfileLoadFailed;
        public const uint ProfileStoreSaveFailed = SystemConstants.ProfileSaveFailedNoFreeSpace;
        public const uint ProfileStoreRestoreFailed = SystemConstants.ProfileLoadFailedCorrupt;
        public const uint ProfileStoreCorruptionDetected = SystemConstants.ProfileReset;
        /// <summary>
        /// The values 60 to 64 have no SystemConstants counterpart.
        /// </summary>
        public const uint MentorSignInSkipped = 60;
        public const uint MentorAccountMigrated = 61;
        public const uint ModalLoginFinished = 62;
        public const uint ModalLoginTimedOut = 63;
        public const uint Exiting = 64;
    }

    public class EventType
    {
        public const uint INPUT_DEVICES_SETTINGS_LOADED = SystemConstants.InputSettingsChanged;
    }

    /// <summary>
    /// Null until GetList first runs. Duplicates are allowed, so a receiver subscribed twice is
    /// called twice per Notify, and Unsubscribe removes one occurrence at a time.
    /// </summary>
    protected List<ISystemNotifyReceiver> m_listeners;

    public static SystemNotifier Instance
    {
        get { return Game.Acquire<SystemNotifier>(); }
    }

    private List<ISystemNotifyReceiver> GetList()
    {
        if (m_listeners == null)
        {
            m_listeners = new List<ISystemNotifyReceiver>();
        }

        return m_listeners;
    }

	public override void OnStart()
	{
	}

    public override void OnShutdown()
    { 
    }

    public override void OnUpdate()
    {
        DebugTools.BeginProfile("SystemNotifier");

        // Empty

        DebugTools.EndProfile();
    }

    public void Subscribe(ISystemNotifyReceiver receiver)
    {
        GetList().Add(receiver);
    }

    public void Unsubscribe(ISystemNotifyReceiver receiver)
    {
        GetList().Remove(receiver);
    }

    /// <summary>
    /// Walks backward from the count taken before the loop. With receivers A, B and C, the call
    /// order is C, B, A. A receiver that unsubscribes itself leaves the lower indices still to
    /// visit unchanged. A receiver added during the loop is not called this time.
    /// </summary>
    public void Notify(uint notification, uint subnotification, EventArgs args)
    {
        int size = GetList().Count;
        
        // Iterating backwards in case the list gets modified during the loop
        for (int i = size - 1; i >= 0; --i)
        {
           	GetList()[i].OnSystemNotification(notification, subnotification, args);
        }
    }
}
