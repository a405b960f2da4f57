/*
 * Numeric codes passed as the first argument of SystemNotifier.Notify and matched by receivers as
 * plain uint values. Common codes stay below 100, and separate starting points mark ranges for
 * platform-specific codes.
 */
using UnityEngine;

public class SystemConstants
{
    // Start our range at 0 for common constants
    public const uint UserAdded = 0;
    public const uint UserRemoved = 1;
    /// <summary>
    /// MasterUserID is 0, the same number as UserAdded and SessionManager.MASTER_USER_INDEX.
    /// </summary>
    public const uint MasterUserID = 0;
    public const uint AllUsersRemoved = 2;

    public const uint UserSignedIn = 3;
    public const uint UserSignedOut = 4;

    // Profile variabes
    public const uint ProfileLoading = 5;
    /// <summary>
    /// Codes 5 to 13 belong to profile work; UserProfile sends ProfileLoading, ProfileLoaded,
    /// ProfileSaved, ProfileDeleted and ProfileReset, and LocalOnlineService sends
    /// ProfileLoadFailed.
    /// </summary>
    public const uint ProfileLoaded = 6;
    public const uint ProfileLoadFailed = 7;
    public const uint ProfileSaved = 8;
    public const uint ProfileSaveFailed = 9;
    public const uint ProfileSaveFailedNoFreeSpace = 10;
    public const uint ProfileLoadFailedCorrupt = 11;
    public const uint ProfileReset = 12;
    public const uint ProfileDeleted = 13;

    public const uint ApplicationMinimized = 16;
    public const uint ApplicationMaximized = 17;

    public const uint ControllerConnected = 20;
    public const uint ControllerDisconnected = 21;
    public const uint ControllerAdded = 22;

    public const uint InputSettingsChanged = 23;

    // Online Constants
    public const uint OnlineServiceAvailable = 40;

    // Stat Constants
    public const uint StatsReceived = 50;

    /// <summary>
    /// SystemNotifier.TitleNotification reuses these two values, and its
    /// SystemNotification.InputRebind reuses KeyBindingRequest.
    /// </summary>
    public const uint InadequateFramerate = 90;
    public const uint SeriousPerformanceIssues = 91;

    public const uint KeyBindingRequest = 92;

    // Platform constants start at 100
    public const uint PLATFORM_CONSTANTS_RANGE_START = 100;

    // Xbox constants start at 200
    public const uint XBOXONE_CONSTANTS_RANGE_START = 200;
}
