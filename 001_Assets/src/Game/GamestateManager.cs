/*
 * Runs a per-frame state machine over Gamestate, with one shared Timer (m_timer) whose elapsed
 * time drives the timed transitions: Initializing to Loading, Starting to Paused, Ending to Ended,
 * Waiting to Dying to Respawning to Playing, and each ConnectingOut/ConnectingIn pair back to
 * Playing. It also owns two scene-root containers that InstantiateObject parents spawned objects
 * under, and it rebuilds them on every level load. It tracks the two player objects and their
 * spawners by actor type and which one is active, and it pauses by swapping Time.timeScale. Idle
 * and attract timeouts are driven by console variables, and device connect and remove
 * notifications from SystemNotifier are turned into session-user changes. Callers should change
 * state through SetGamestate, StartGame, EndGame, EndGameAndQuit or SetPaused rather than the
 * field, because those restart the timer or fire events.
 */
using UnityEngine;

using System;

public class GamestateManager : GameObjectSingleton<GamestateManager>, ISystemNotifyReceiver
{
    /// <summary>
    /// Names given to the two container GameObjects that OnLoad creates and that InstantiateObject
    /// parents new objects under.
    /// </summary>
    public const string DYNAMIC_OBJECTS = "DynamicObjects";
    public const string DYNAMIC_CHARACTERS = "DynamicCharacters";
    /// <summary>
    /// SetPaused writes this tiny non-zero value into Time.timeScale when pausing outside the
    /// default zone; the previous scale is kept in m_prevTimescale and written back on unpause.
    /// </summary>
    public const float m_pausedTimescale = 0.000001f;

    public enum Gamestate
    {
        Initializing,
        Initialized,
        Loading,
        Starting,
        Playing,
        Paused,
        Ending,
        Ended,
        Waiting,
        /// <summary>
        /// AwaitingInput has the same numeric value as Waiting, so the two compare equal and a
        /// switch can hold a case for only one of them.
        /// </summary>
        AwaitingInput = Waiting,
        Dying,
        Respawning,
        ConnectingOut,
        ConnectingIn,
        ConnectingOutAlt,
        ConnectingInAlt,
    }

    public enum DynamicContainerType
    {
        None,
        Objects,
        Characters,
        Girl,
        Companion,
    }

    /// <summary>
    /// Starts at Initializing, the enum's first and default value, so Update first waits
    /// m_initializingDuration and then moves to Loading.
    /// </summary>
    private Gamestate                   m_gameState;
    /// <summary>
    /// Both containers are replaced in OnLoad and destroyed in OnDestroy; InstantiateObject parents
    /// every new object under one of them.
    /// </summary>
    private GameObject                  m_dynamicObjects;
    private GameObject                  m_dynamicCharacters;
                        
    /// <summary>
    /// Countdown length read by the Dying case. Zero there means no length was set on entry; a skip
    /// press also sets it to zero, which lets the elapsed check pass on the same frame.
    /// </summary>
    private float		                m_dyingDurationLocal;
            
    /// <summary>
    /// Slot 0 holds the Girl and slot 1 the Companion, through GetPlayerIndex; the spawner array
    /// uses the same layout.
    /// </summary>
    private GameObject[]                m_players                      = new GameObject[2];
    private GameObject[]                m_playerSpawners               = new GameObject[2];
    /// <summary>
    /// One timer serves every timed state. Most transitions restart or stop it, so its elapsed
    /// value measures time in the current state, and GamestateProgress reads the same value.
    /// </summary>
    private Timer                       m_timer                        = new Timer();
        
    /// <summary>
    /// Each duration is compared against m_timer's elapsed value in the matching Update case, and
    /// GamestateProgress divides by the same value.
    /// </summary>
    public float                        m_initializingDuration         = 0.75f;
    public float                        m_startingDuration             = 3.0f;
    public float                        m_endingDuration               = 0.1f;
    public float                        m_endedDuration                = 0.5f;
    public float		                m_dyingDuration                = 0.5f;
    /// <summary>
    /// Minimum time spent in Dying, measured by m_waitToSkipDyingTimer, before a confirm or jump
    /// press may cut the death screen short.
    /// </summary>
    public float		                m_waitToSkipDying              = 2.0f;
    public float				        m_spiritCollisionFadeTime      = 0.25f;
    public AnimationCurve               m_spiritCollisionFadeCurve     = new AnimationCurve();   

    private Timer                       m_waitToSkipDyingTimer         = new Timer();
    /// <summary>
    /// Respawning lasts m_respawningDuration + m_deadDuration in total; with the defaults that is
    /// 0.25 + 1.0 = 1.25.
    /// </summary>
    public float                        m_deadDuration                 = 1.0f;
    public float                        m_respawningDuration           = 0.25f;

    /// <summary>
    /// ConnectingOut and ConnectingOutAlt use m_connectingDuration; the two In states use
    /// m_connectingInDuration.
    /// </summary>
    public float                        m_connectingDuration           = 0.25f;
    public float                        m_connectingInDuration         = 0.25f;
    public float                        m_underwaterCurrentSpeed       = 5.0f;

    public float[]                      m_waterSurfaceSpeeds;

    /// <summary>
    /// Invoked once when a ConnectingOut state times out, after the state has already moved to the
    /// matching In state.
    /// </summary>
    public OnConnectionOutCallback      m_onConnectionOutCallback;

    /// <summary>
    /// True while the second player is AI-driven. During Playing the companion's own device flips
    /// it with Jump or AIControl, and a Mode notification clears it. ToggleActivePlayer switches
    /// only while it is true.
    /// </summary>
    public bool                         m_companionIsAI                = true;

    /// <summary>
    /// Only Girl or Companion is ever assigned here: ToggleActivePlayer, SetActivePlayer and
    /// ResetActivePlayer each pick one of the two.
    /// </summary>
    private ActorType                   m_activePlayerType             = ActorType.Girl;

    /// <summary>
    /// Set by EndGameAndQuit and Quit; while it is true, the Ended case calls Application.Quit on
    /// every frame.
    /// </summary>
    private bool                        m_quitOnEnd                    = false;

    public bool							m_canSkipCinematics            = false;

	public float						m_safetyNetThreshold           = -10.0f;
    
    public bool							m_skipTitleScreenInEditor      = true;

	private bool						m_showFPSCounter               = false;
		
	private bool						m_showBeaconInfo			   = false;
	
    public float						m_maxCanFall                   = 4.0f;
    // Zone Hub
    private ZoneManager                 m_zoneManager;

    // Quest System
    private QuestSystem                 m_questSystem;

    // Idle Timeout Related
    private TimerReal                   m_idleTimeoutCounter           = new TimerReal();
    /// <summary>
    /// One real-time timer per input device index 0 and 1. CheckIdleTimeout restarts a device's
    /// timer whenever that device is active.
    /// </summary>
    private TimerReal[]                 m_idleTimeoutPlayers           = new TimerReal[2];
    private TimerReal                   m_attractTimeoutCounter        = new TimerReal();
        
    public bool                         m_allowTimescaleOverride       = true;
    /// <summary>
    /// ToggleActivePlayer clears this and a 0.1 one-shot timer sets it again, so switches are
    /// spaced at least that far apart.
    /// </summary>
    private bool                        m_canToggle                    = true;
    /// <summary>
    /// Records whether player 1 opened the pause; only SetPaused writes it during a pause.
    /// </summary>
    private bool                        m_player1Paused                = true;
    private bool                        m_inCinematicMode;

    // The active zone name
    private string                      m_activeZoneName               = "Unknown";

    // Debug
    private bool						m_canSpawn                     = false;
    private bool						m_debugMode                    = false;
    
    private string						m_lastExceptionMessage         = string.Empty;
    private string						m_lastExceptionCallstack       = string.Empty;
    
    private ConsoleVariable				m_enableDebugSpawns;
    private ConsoleVariable				m_limitPlayerSwitch;
    private ConsoleVariable				m_foxDeathFail;
    private ConsoleVariable				m_maxFPS;
    private ConsoleVariable				m_showGamestate;
    private ConsoleVariable				m_showIdleTimer;
    private ConsoleVariable				m_idleTimeout;
    private ConsoleVariable				m_idlePlayerTimeout;
    private ConsoleVariable				m_showAttractTimer;
    private ConsoleVariable				m_attractTimeout;
    private ConsoleVariable			    m_disableBola;
    private ConsoleVariable			    m_disableBrace;
    private Timer                       m_bolaInitTimer                = new Timer();
    private float					    m_bolaInitTime                 = 1.5f;
    private ConsoleVariable				m_showLastException;
    private ConsoleVariable				m_showLastExceptionCallstack;
    private ConsoleVariable				m_captureMode;

    /// <summary>
    /// Time scale in effect before the last pause, written back on unpause. Awake and
    /// ResetTimescale set it to 1.
    /// </summary>
    private float						m_prevTimescale;
    
    // Public Properties
    public bool CinematicMode
    {
        get { return m_inCinematicMode; }
        set { m_inCinematicMode = value; }
    }
    
    public bool Player1Paused
    {
        get { return m_player1Paused; }
        set { m_player1Paused = value; }
    }

    public string ActiveZoneName
    {
        get { return m_activeZoneName; }
        set { m_activeZoneName = value; }
    }

    /// <summary>
    /// Always returns false; nothing here records a back or view request.
    /// </summary>
    public bool GetAndResetIsBackRequested()
    {
        return false;
    }

    public bool GetAndResetIsViewRequested()
    {
        return false;
    }

    public bool IsCompanionAI
    {
        get { return m_companionIsAI; }
        set { m_companionIsAI = value; }
    }
    
    public bool IsFoxDeathAFail
    {
        // Reports false until Awake has created the console variable; after that it is true only
        // for a positive integer value.
        get { return m_foxDeathFail == null ? false : (m_foxDeathFail.Integer > 0 ? true : false); }
    }
    
    public bool ProhibitPlayerSwitching
    {
        get; set;
    }

    // Debugging Tools
    private DebugTimeScaleMode	        m_debugTimeScaleMode;
    private DebugGameMode		        m_debugGameMode;
    private DebugGameMode		        m_debugGameMode2;

    public static int VSyncCinematic
    {
        get { return 1; }
    }
    
    public static int VSyncNonCinematic
    {
        get { return 0; }
    }

    public static void IncrementVsync()
    {
        if (BELVONIADeviceCapabilities.SupportsCustomVideoSettings())
        {
            // Cycles the vsync count through 0, 1, 2: for example 2 becomes (2 + 1) % 3 = 0.
            // Nothing happens where custom video settings are unsupported.
            QualitySettings.vSyncCount = (QualitySettings.vSyncCount + 1) % 3;
        }
    }

    public static void SetVsync(int count)
    {
        if (BELVONIADeviceCapabilities.SupportsCustomVideoSettings())
        {
            QualitySettings.vSyncCount = count;
        }
    }

    /// <summary>
    /// The setter is empty, so assignments are ignored and the getter keeps returning what Awake
    /// stored.
    /// </summary>
    public QuestSystem QuestSystem
    {
        get { return m_questSystem; }
        set { }
    }

    public bool AllowDebugSpawns
    {
        get
        {
            // Debug mode or a debug build allows spawns whatever the console variable holds.
            if (DebugMode || UnityEngine.Debug.isDebugBuild)
                return true;

            return m_enableDebugSpawns != null && m_enableDebugSpawns.Integer > 0;
        }
    }

    public bool AllowBola
    {
        get
        {
            // For m_bolaInitTime after the timer starts, which happens on zone activation and
            // after each respawn, bola is refused regardless of the console variable.
            if (m_bolaInitTimer.IsRunNotElapsed(m_bolaInitTime))
                return false;

            if (m_disableBola == null)
                return true;

            // A non-zero disablebola turns bola off unless the testing override forces it back on.
            return (m_disableBola.Integer == 0) || BELVONIATestingSettings.ForceAllowBola();
        }
    }
    
    public bool AllowBrace
    {
        get
        {
            if (m_disableBrace == null)
                return true;

            return m_disableBrace.Integer == 0;
        }
    }

    public bool CaptureMode
    {
        get
        {
            if (m_captureMode == null)
                return false;

            // Only exactly 1 turns capture mode on; any other value, such as 2, leaves it off.
            return m_captureMode.Integer == 1;
        }
    }

    public bool ShowFPSCounter
    {
        get { return m_showFPSCounter; }
        set { m_showFPSCounter = value; }
    }    
    
    public bool ShowBeaconInfo
    {
        get { return m_showBeaconInfo; }
        set { m_showBeaconInfo = value; }
    }
    
    public bool CanSkipCinematic()
    {
        return m_canSkipCinematics;
    }

    // Delete all users and devices
    public void DumpAllUsersAndDevices()
    {
        // Both systems must exist before anything is removed, so a missing input system leaves the
        // users in place too.
        SessionManager session = Game.Acquire<SessionManager>();
        if (session == null)
            return;

        InputSystem input = Game.Acquire<InputSystem>();
        if (input == null)
            return;

        session.RemoveAllUsers();
        input.InputInterface.RemoveAllDevices();
    }

    public void ResetToTitleFromSignOut()
    {
        Logging.Log("GAME STATE MANAGER: ResetToTitleFromSignOut", false);

        ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.SignInChange);
    }

    /// <summary>
    /// Demo reset: closes any open insight, drops all users and devices, clears pause and the pause
    /// menu, and reloads scene 1 only when the UI manager asks for the main menu.
    /// </summary>
    public void ResetGameDemo()
    {
        MenuPanel.CloseCurrentInsight();

        GamestateManager.Instance.DumpAllUsersAndDevices();
        SetPaused(false);
        UIManager uiManager = Game.AcquireComponent<UIManager>();
        if (uiManager != null)
        {
            //clears pause menu
            uiManager.HidePauseMenu();
        }

        // When ForceUserToMainMenu returns false, the level stays loaded, although users and
        // devices have already been dropped and the game unpaused.
        if (uiManager.ForceUserToMainMenu())
        {
            Application.LoadLevel(1);
        }
    }

    public void ResetToTitle()
    {
        GamestateManager.Instance.DumpAllUsersAndDevices();
        SetPaused(false);
        UIManager uiManager = Game.AcquireComponent<UIManager>();
        if (uiManager != null)
        {
            //clears pause menu
            uiManager.HidePauseMenu();
        }

        // Always loads scene index 1; OnLevelWasLoaded then unpauses again and rebuilds the
        // containers through OnLoad.
        Application.LoadLevel(1);
    }

    /// <summary>
    /// The singleton is registered before anything else in Awake. The console variables and
    /// per-device timers are all created here, before Update first calls CheckIdleTimeout and
    /// CheckAttractTimeout, which read them without null checks.
    /// </summary>
    private void Awake()
    {
        m_showFPSCounter = BELVONIATestingSettings.ForceShowMemoryAndFPS();

        // Set singleton.
#pragma warning disable 0618
        SetInstance(this);
#pragma warning restore 0618

        // Zone Hub
        m_zoneManager = ZoneManager.Instance;

        // Quest System
        m_questSystem = Singleton<QuestSystem>.Instance;
        
        // The properties that read these variables, such as AllowBola, CaptureMode and
        // IsFoxDeathAFail, check for null so they still answer if called before Awake.
        m_enableDebugSpawns = new ConsoleVariable("debugspawnenable");
        m_limitPlayerSwitch = new ConsoleVariable("limitPlayerSwitch");
        m_foxDeathFail = new ConsoleVariable("foxdeathfail", 1);
        m_maxFPS = new ConsoleVariable("maxfps", VarFlag.Public);
        m_showGamestate = new ConsoleVariable("gs_showgamestate", 0);
        m_showIdleTimer	= new ConsoleVariable("gs_showidletimer", 0);
        m_showAttractTimer = new ConsoleVariable("gs_showattracttimer", 0);
        m_showLastException = new ConsoleVariable("showlastexception");
        m_showLastExceptionCallstack = new ConsoleVariable("showlastexceptioncallstack");

        m_idleTimeout = new ConsoleVariable("idletimeout", 0, VarFlag.Public);
        m_idlePlayerTimeout = new ConsoleVariable("idleplayertimeout", 0, VarFlag.Public);
        m_attractTimeout = new ConsoleVariable("attracttimeout", 0, VarFlag.Public);

        m_disableBola = new ConsoleVariable("disablebola", VarFlag.Public);
        m_disableBrace = new ConsoleVariable("disablebrace", VarFlag.Public);
        m_captureMode = new ConsoleVariable("capturemode");

        // The array is allocated with two empty slots; these lines fill them before
        // ResetIdlePlayerTimers or CheckIdleTimeout dereference them.
        m_idleTimeoutPlayers[0] = new TimerReal();
        m_idleTimeoutPlayers[1] = new TimerReal();

        ResetIdleTimers();
        
        ProhibitPlayerSwitching = false;
        Testing.CreateLog();

        m_prevTimescale = 1.0f;
    }

    /// <summary>
    /// Zone event handlers are attached only while the component is enabled; OnDisable detaches the
    /// same pair.
    /// </summary>
    private void OnEnable()
    {
        GameEventManager.Instance.Subscribe(OnZoneActivated, GameEvent.ZoneActivated);
        GameEventManager.Instance.Subscribe(OnZoneReady, GameEvent.ZoneReady);
    }

    private void OnDisable()
    {
        GameEventManager.Instance.Unsubscribe(OnZoneActivated, GameEvent.ZoneActivated);
        GameEventManager.Instance.Unsubscribe(OnZoneReady, GameEvent.ZoneReady);
    }
    
    /// <summary>
    /// Turns platform notifications into changes to the AI flag, the session users, input devices
    /// and pause. The early returns leave the whole method, which is equivalent to break here
    /// because the switch is its last statement.
    /// </summary>
    public void OnSystemNotification(uint notification, uint subnotification, System.EventArgs args)
    {
        switch (notification)
        {
            case (uint)SystemNotifier.SystemNotification.Mode:
                {
                    // An AIControl mode notice hands the companion to a human and rebuilds control
                    // proxies with the Girl as the active actor.
                    if (subnotification == (uint)SystemNotifier.SystemNotificationMode.AIControl)
                    {
                        m_companionIsAI = false;
                        PlayerManager.SetupPlayerControlProxies(ActorType.Girl);
                    }
                }
                break;

            case (uint)SystemNotifier.SystemNotification.Controller:
                {
                    // Controller notices without UserEventArgs are ignored.
                    SessionManager.UserEventArgs uea = args as SessionManager.UserEventArgs;
                    if (uea == null) break;
                    
                    SessionManager session = Game.Acquire<SessionManager>();
                    if (session == null)
                    {
                        Logging.LogError("[ERROR] - Session Manager does not exist. Make sure the Game object is creating one.");
                        break;
                    }

                    int userCount = session.GetUserCount();
                    if (userCount > 0)
                    {
                        // The first user whose recorded device is no longer found takes over the
                        // new device id, and the method returns. A new user is added only when
                        // every user still has a live device or there are no users. For example,
                        // with two users whose second controller was unplugged, a new controller
                        // binds to user 2 instead of creating a third user.
                        for (int i = 0; i < userCount; ++i)
                        {
                            SessionUser user = session.GetUserAtIndex(i);
                            if (user != null)
                            {
                                InputDevice device = InputSystem.GetDevicebyId(user.DeviceID);
                                if (device == null)
                                {
                                    user.SetDeviceId(uea.DeviceID);
                                    InputSystem.UpdateBindsetAssignments();
                                    return;
                                }
                            }
                        }
                    }

                    session.AddUser(uea.DeviceID);
                    InputSystem.UpdateBindsetAssignments();
                }
                break;

            case (uint)SystemNotifier.SystemNotification.Remove:
                {
                    // The subnotification is offset by 4 to get the device id that the session and
                    // input system use; for example, subnotification 1 becomes device 5.
                    int removeDeviceId = (int)subnotification + 4;
                    SessionManager session = Game.Acquire<SessionManager>();
                    if (session == null)
                    {
                        Logging.Log("no session manager", false);
                        return;
                    }

                    SessionUser removeUser = session.FindUserByDeviceId(removeDeviceId);
                    if (removeUser == null)
                    {
                        Logging.Log("no user with device " + removeDeviceId, false);
                        return;
                    }
                    
                    InputSystem inputSystem = Game.Acquire<InputSystem>();
                    if (inputSystem == null)
                    {
                        Logging.Log("no inputsystem", false);
                        return;
                    }

                    if (inputSystem.InputInterface == null)
                    {
                        Logging.Log("no input interface", false);
                        return;
                    }

                    Logging.Log("Remove Device ID", false);

                    SessionUser masterUser = session.GetMasterUser();
                    // Removing a non-master user's device drops every non-master user; removing
                    // the master's device keeps the users. In both cases the device is removed and
                    // a controller-disconnect dialog is pushed.
                    if (masterUser != null && removeUser != masterUser)
                    {
                        session.RemoveAllUsersExceptMaster();
                    }
                                        
                    inputSystem.InputInterface.RemoveDeviceByID(removeDeviceId);
                    ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.ControllerDisconnect);
                }
                break;

            case (uint)SystemNotifier.SystemNotification.SuspendResume:
                {
                    // Pauses only outside the default zone, and SetPaused acts only when the state
                    // is Playing.
                    if (!ZoneManager.Instance.InDefaultZone)
                        SetPaused(true);

                    MenuPanel.CloseCurrentInsight();
                }
                break;

            case (uint)SystemNotifier.SystemNotification.Resume:
                {
                    // Re-locks the cursor on resume unless the debug console is open or the cursor
                    // is already locked.
                    if (!DebugConsole.Instance.Enabled && !Screen.lockCursor)
                        Screen.lockCursor = true;
                }
                break;
        }
    }

    public void ToggleDebugMode()
    {
        m_debugMode = !m_debugMode; 
    }

    public bool DebugMode
    {
        get { return m_debugMode; }
    }
    
    /// <summary>
    /// On each zone activation this re-arms the one-shot SpawnPlayers event in Update, restarts the
    /// attract timer and starts the bola lockout.
    /// </summary>
    public void OnZoneActivated(GameEvent evt, GameObject instigator, GameEventArgs args)
    {
        // Reset cinematic mode
        CinematicMode = false;
        // Reset spawning flag
        m_canSpawn = true;
        ResetAttractTimeout();
		m_bolaInitTimer.StartTiming();
    }
    
    public void OnZoneReady(GameEvent evt, GameObject instigator, GameEventArgs args)
    {
        // Entering the default zone drops every user except the master.
        if (ZoneManager.Instance.InDefaultZone)
        {
            SessionManager session = Game.Acquire<SessionManager>();
            if (session != null)
            {
                session.RemoveAllUsersExceptMaster();
            }
        }
    }

    private void Start()
    {
        // The first level gets OnLoad from Start; later levels get it from OnLevelWasLoaded.
        SystemNotifier.Instance.Subscribe(this);
        Screen.lockCursor = true;
        OnLoad();
    }

    private void OnDestroy()
    {
        SystemNotifier.Instance.Unsubscribe(this);
        Destroy(m_dynamicObjects);
        Destroy(m_dynamicCharacters);
    }
    
    private void OnLevelWasLoaded(int level)
    {
        // Only the registered instance reacts; any other instance skips the unpause and the
        // container rebuild.
        if (GamestateManager.Instance != null && GamestateManager.Instance == this)
        {
            // Make sure we're unpaused.
            SetPaused(false);
            UIManager uiManager = Game.AcquireComponent<UIManager>();
            if (uiManager != null)
            {
                uiManager.DisplayPauseMenu = false;
            }
            OnLoad();
        }
    }

    /// <summary>
    /// Restarts the shared timer, replaces both containers, forwards the load to the zone manager
    /// and re-arms player spawning.
    /// </summary>
    private void OnLoad()
    {
        m_timer.StartTiming();

        if (m_dynamicObjects != null)
        {
            // Destroy takes effect only at the end of the frame, so the old container is renamed
            // first; until then the new container's name belongs to one live object.
            m_dynamicObjects.name = "null";
            Destroy(m_dynamicObjects);
        }
        m_dynamicObjects = new GameObject(DYNAMIC_OBJECTS);

        if (m_dynamicCharacters != null)
        {
            m_dynamicCharacters.name = "null";
            Destroy(m_dynamicCharacters);
        }
        m_dynamicCharacters = new GameObject(DYNAMIC_CHARACTERS);

        m_zoneManager.OnLoad();

        // Make sure spawning is allowed after loading a level
        m_canSpawn = true;
    }

    private void UpdateSystems()
    {

    }
    
    private void ShutdownSystems()
    {

    }

    private void OnApplicationQuit()
    {
        // Player prefs are flushed only on platforms that support them.
        if (PlatformCaps.SupportsPlayerPrefs())
        {
            PlayerPrefs.Save();
        }

        ShutdownSystems();
    }

    /// <summary>
    /// Called only from the Playing case. Holding Debug above 0.7 and pressing Debug2 steps the
    /// time scale Full, Half, Quarter, Tenth and back to Full by adding one to the enum value and
    /// wrapping after Tenth.
    /// </summary>
    private void UpdateDebug()
    {
        InputDevice dev = InputSystem.MasterInputDevice;
        if (dev == null) return;
        
        if ((dev.GetActionValue(InputAction.Action.Debug) > 0.7f) && (dev.GetActionDown(InputAction.Action.Debug2)))
        {
            if (m_debugTimeScaleMode == DebugTimeScaleMode.Tenth)
                m_debugTimeScaleMode = DebugTimeScaleMode.Full;
            else
                m_debugTimeScaleMode = (DebugTimeScaleMode)(((int)m_debugTimeScaleMode) + 1);

            switch (m_debugTimeScaleMode)
            {
                case DebugTimeScaleMode.Full: 
                    Time.timeScale = 1.0f;
                    break;
                
                case DebugTimeScaleMode.Half: 
                    Time.timeScale = 0.5f;
                    break;
                
                case DebugTimeScaleMode.Quarter:
                    Time.timeScale = 0.25f;
                    break;
                
                case DebugTimeScaleMode.Tenth: 
                    Time.timeScale = 0.1f;
                    break;
            }
        }

        if ((dev.GetActionValue(InputAction.Action.Debug) > 0.7f) && (dev.GetActionDown(InputAction.Action.Debug3)))
        {
            // Debug3 advances the debug game mode by one and wraps to Zero on reaching Count.
            m_debugGameMode = ((DebugGameMode)(((int)m_debugGameMode) + 1));
            if (m_debugGameMode == DebugGameMode.Count)
                m_debugGameMode = DebugGameMode.Zero;

            switch (m_debugGameMode)
            {
                case DebugGameMode.Zero: 
                    break;

                case DebugGameMode.One: 
                    break;

                default: 
                    break;
            }
        }

        // In mode One, Unity's developer console is hidden on every frame it becomes visible.
        switch (m_debugGameMode)
        {
            case DebugGameMode.Zero: 
                break;
            
            case DebugGameMode.One: 
                {
                    if (UnityEngine.Debug.developerConsoleVisible)
                        UnityEngine.Debug.developerConsoleVisible = false;
                }
                break;

            default: 
                break;
        }
    }

    private void UpdateResetCheck()
    {
        // The reset button combination works only in demo builds.
        if (!MIVIRO.Build.DemoBuild) return;

        // Check for a master reset demo button combination.
        if (InputSystem.GetButtonDown("Reset", true))
        {
            ResetGameDemo();
        }
    }

    /// <summary>
    /// Each frame runs in this order: demo reset check, the one-shot spawn event, idle and attract
    /// checks, then the state-specific step.
    /// </summary>
    private void Update()
    {
        // Level reset logic
        UpdateResetCheck();

        // Can only spawn after loading a level and once per level load
        if (m_canSpawn)
        {
            // The flag is cleared before firing, so SpawnPlayers fires on exactly one frame after
            // each OnLoad or zone activation.
            m_canSpawn = false;
            GameEventManager.Instance.FireEvent(GameEvent.SpawnPlayers, null, GameEventManager.DefaultGameEventArgs);
        }

        // Get input devices (could be NULL up until InitializeInput is run).
        InputDevice dev = InputSystem.MasterInputDevice;
        InputDevice dev2 = InputSystem.SecondaryInputDevice;

        UpdateSystems();

        // Check idle timeout.
        CheckIdleTimeout();
        CheckAttractTimeout();
        
        switch (m_gameState)
        {
            case Gamestate.Initializing:
                {
                    // This transition goes through SetGamestate, so unlike the other timed steps
                    // in this switch it restarts the timer and fires GamestateChange.
                    if (m_timer.IsRunElapsed(m_initializingDuration))
                    {
                        SetGamestate(Gamestate.Loading);
                    }
                }
                break;

            case Gamestate.Starting:
                {
                    // Starting ends on timeout or on the first confirm or jump press. It moves
                    // straight to Paused without touching the time scale or firing GamePause.
                    if (m_timer.IsRunElapsed(m_startingDuration) || 
                        InputSystem.GetButtonDown("UI_ENTER") ||
                        InputSystem.GetButtonDown("Jump1") ||
                        (dev != null && dev.GetActionDown(InputAction.Action.Jump)))
                    {
                        m_timer.StopTiming();
                        m_gameState = Gamestate.Paused;
                    }
                }
                break;

            // Needs a session with at least two users, a user at index 1 and that user's device.
            // Jump on that device takes the companion away from AI, and AIControl gives it back;
            // each flip rebuilds proxies with the Girl active.
            case Gamestate.Playing:
                {
                    UpdateDebug();

                    SessionManager sessionManager = Game.Acquire<SessionManager>();
                    if (sessionManager == null)
                    {
                        break;
                    }

                    if (sessionManager.GetUserCount() < 2)
                    {
                        break;
                    }

                    SessionUser companionUser = sessionManager.GetUserAtIndex(1);
                    if (companionUser == null)
                    {
                        break;
                    }

                    InputSystem inputSystem = Game.Acquire<InputSystem>();
                    if (inputSystem == null)
                    {
                        break;
                    }

                    InputDevice dev2local = inputSystem.InputInterface.GetInputDevice(companionUser.DeviceID);
                    if (dev2local == null)
                    {
                        break;
                    }

                    if (m_companionIsAI)
                    {
                        if (dev2local.GetActionDown(InputAction.Action.Jump))
                        {
                            m_companionIsAI = false;
                            PlayerManager.SetupPlayerControlProxies(ActorType.Girl);
                        }
                    }
                    else
                    {
                        if (dev2local.GetActionDown(InputAction.Action.AIControl))
                        {
                            m_companionIsAI = true;
                            PlayerManager.SetupPlayerControlProxies(ActorType.Girl);
                        }
                    }
                }
                break;

            // Nothing happens here; leaving Paused goes through SetPaused(false).
            case Gamestate.Paused:
                {
               }
                break;

            case Gamestate.Ending:
                {
                    CheckForUserCancelConfirm();
                    CheckForUserQuitConfirm();

                    // The timer is restarted after entering Ended, so the Ended progress counts
                    // from this moment.
                    if (m_timer.IsRunElapsed(m_endingDuration))
                    {
                        m_timer.StopTiming();
                        SetGameStateInternal(Gamestate.Ended);
                        m_timer.StartTiming();
                    }
                }
                break;

            case Gamestate.Ended:
                {
                    // Player prefs are saved on every frame spent in Ended.
                    if (PlatformCaps.SupportsPlayerPrefs())
                    {
                        PlayerPrefs.Save();
                    }

                    CheckForUserCancelConfirm();
                    CheckForUserQuitConfirm();
                    
                    if (m_quitOnEnd)
                        Application.Quit();
                }
                break;

            case Gamestate.Waiting:
                {
                    // A confirm or jump press enters Dying, sets the local duration and restarts
                    // the timer, so the death countdown starts from the press.
                    if (InputSystem.GetButtonDown("UI_ENTER") ||
                        (dev != null && dev.GetActionDown(InputAction.Action.Jump)))
                    {
                        SetGameStateInternal(Gamestate.Dying);
                        // Make sure dyingDuration varibale is up to date with information in the animator
                        m_dyingDurationLocal = m_dyingDuration;
                        m_timer.StopTiming();
                        m_timer.StartTiming();
                    }
                }
                break;
            case Gamestate.Dying:
                {
                    // Player input stays ignored for the whole Dying state and is switched back on
                    // below, after players respawn.
                    InputSystem.SetPlayerInputIgnored(true);    // Disable player input for duration of death screen
                    // Zero means Dying was entered without a duration being set, for example
                    // through OverideDyingDuration(0). This starts the skip-wait timer and uses
                    // the full m_dyingDuration.
                    if (m_dyingDurationLocal == 0f)
                    {
                        m_waitToSkipDyingTimer.StartTiming();
                        m_dyingDurationLocal = m_dyingDuration;
                    }
                    // Press jump button auto-skips death screen
                    if (m_waitToSkipDyingTimer.HasElapsed(m_waitToSkipDying))
                    {
                        if (InputSystem.GetButtonDown("UI_ENTER") ||
                           (dev != null && dev.GetActionDown(InputAction.Action.Jump)))
                        {
                            // A zero duration makes the elapsed check just below pass on this same
                            // frame, so the skip takes effect at once.
                            m_dyingDurationLocal = 0f;
                        }
                    }

                    // On timeout the next entry's duration is restored, the state moves to
                    // Respawning, players respawn, the timer restarts for Respawning, audio
                    // ducking is cleared and the bola lockout starts again.
                    if (m_timer.IsRunElapsed(m_dyingDurationLocal))
                    {
                        m_dyingDurationLocal = m_dyingDuration;
                        m_timer.StopTiming();
                        SetGameStateInternal(Gamestate.Respawning);

						SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
						if (slm != null)
						{
							slm.RespawnPlayers();
                        	InputSystem.SetPlayerInputIgnored(false);       // Enable player input once respawn finishes
						}

                        m_timer.StartTiming();
                        AudioController.ClearAllDucking();
						m_bolaInitTimer.StartTiming();
                    }
                }
                break;

            case Gamestate.Respawning:
                {
                    // Waits both durations; with the defaults, 1.0 + 0.25 = 1.25 after the respawn
                    // before play resumes.
                    if (m_timer.IsRunElapsed(m_respawningDuration + m_deadDuration))
                    {
                        m_timer.StopTiming();

                        SetGameStateInternal(Gamestate.Playing);
                    }
                }
                break;

            case Gamestate.ConnectingOut:
                {
                    // Input is ignored throughout the out phase. On timeout the timer is restarted
                    // rather than stopped, so the In phase counts from here, and the callback runs
                    // after the state already reads ConnectingIn.
                    InputSystem.SetPlayerInputIgnored(true);

                    if (m_timer.IsRunElapsed(m_connectingDuration))
                    {
                        m_timer.StartTiming();
                        SetGameStateInternal(Gamestate.ConnectingIn);

                        if (m_onConnectionOutCallback.GetInvocationList().GetLength(0) > 0)
                            m_onConnectionOutCallback();
                    }
                }
                break;

            case Gamestate.ConnectingIn:
                {
                    if (m_timer.IsRunElapsed(m_connectingInDuration))
                    {
                        m_timer.StopTiming();

                        // Input is re-enabled only when the In phase finishes.
                        InputSystem.SetPlayerInputIgnored(false);

                        SetGameStateInternal(Gamestate.Playing);
                    }
                }
                break;

            // The Alt pair uses the same durations, input handling and callback as the plain pair;
            // only the reported states differ.
            case Gamestate.ConnectingOutAlt:
                {
                    InputSystem.SetPlayerInputIgnored(true);

                    if (m_timer.IsRunElapsed(m_connectingDuration))
                    {
                        m_timer.StartTiming();
                        SetGameStateInternal(Gamestate.ConnectingInAlt);

                        if (m_onConnectionOutCallback.GetInvocationList().GetLength(0) > 0)
                            m_onConnectionOutCallback();
                    }
                }
                break;

            case Gamestate.ConnectingInAlt:
                {
                    if (m_timer.IsRunElapsed(m_connectingInDuration))
                    {
                        m_timer.StopTiming();

                        InputSystem.SetPlayerInputIgnored(false);

                        SetGameStateInternal(Gamestate.Playing);
                    }
                }
                break;
        }
    }

    private void LateUpdate()
    {
    }

    public Gamestate GetGamestate()
    {
        return m_gameState;
    }

    /// <summary>
    /// Restarts the timer and fires GamestateChange. SetGameStateInternal, which most of Update's
    /// transitions use, does neither.
    /// </summary>
    public void SetGamestate(Gamestate gameState)
    {
        SetGameStateInternal(gameState);
        m_timer.StartTiming();
        GameEventManager.Instance.FireEvent(GameEvent.GamestateChange, null, null);
    }
    
    private void SetGameStateInternal(Gamestate gameState)
    {
        m_gameState = gameState;
    }

    public bool IsGamePlaying()
    {
        return (m_gameState == Gamestate.Playing);
    }

    public bool IsGamePaused()
    {
        return (m_gameState == Gamestate.Paused);
    }

    public bool IsGameLoading()
    {
        UIManager uiManager = Game.AcquireComponent<UIManager>();
        return uiManager.IsLoading;
    }

    /// <summary>
    /// Pausing works only from Playing, and unpausing only from Paused; in any other state the call
    /// does nothing. The two branches cannot both run in one call, because enable selects one of
    /// them.
    /// </summary>
    public void SetPaused(bool enable, bool player1 = true)
    {
        UIManager uiManager = Game.AcquireComponent<UIManager>();
        if (enable && m_gameState == Gamestate.Playing)
        {
            RenderManager.Instance.PushVSync();

            // Don't set paused while the UI Manager is loading
            if (uiManager.IsLoading) return;

            // In the default zone the time scale is left as it is, and a later unpause writes back
            // whatever m_prevTimescale last held.
            if (!ZoneManager.Instance.InDefaultZone)
            {
                m_prevTimescale = Time.timeScale;
                Time.timeScale = m_pausedTimescale;
            }

            m_player1Paused = player1;
            SetGameStateInternal(Gamestate.Paused);
            GameEventManager.Instance.FireEvent(GameEvent.GamePause, null, GameEventManager.DefaultGameEventArgs);
        }

        if (!enable && m_gameState == Gamestate.Paused)
        {
            RenderManager.Instance.PopVSync();
            Time.timeScale = m_prevTimescale;
            SetGameStateInternal(Gamestate.Playing);
            // Unpausing also hides the pause menu before GameResume fires.
            uiManager.DisplayPauseMenu = false;
            GameEventManager.Instance.FireEvent(GameEvent.GameResume, null, GameEventManager.DefaultGameEventArgs);
        }
    }

    public void ResetIdleTimers()
    {
        ResetIdleTimeout();
        ResetAttractTimeout();
    }

    public void ResetIdleTimeout()
    {
        m_idleTimeoutCounter.StartTiming();
    }

    public void ResetIdlePlayerTimers()
    {
        m_idleTimeoutPlayers[0].StartTiming();
        m_idleTimeoutPlayers[1].StartTiming();
    }
    
    /// <summary>
    /// Does nothing while idletimeout is 0. The counter is restarted on every frame spent outside
    /// scene 1 or during an insight, so only uninterrupted idle time in scene 1 counts. When it
    /// expires, the time scale returns to 1, the demo resets and the counter restarts.
    /// </summary>
    private void CheckIdleTimeout()
    {
        if (m_idleTimeout.Integer == 0)
            return;

        UIManager uiManager = Game.AcquireComponent<UIManager>();
        if (uiManager != null && uiManager.InsightPlaying)
        {
            // Do not idle timeout while an insight is playing
            ResetIdleTimeout();
        }

        if (Application.loadedLevel != 1)
        {
            ResetIdleTimeout();
        }

        if (m_idleTimeoutCounter.IsRunElapsed(m_idleTimeout.Integer))
        {
            // Reset time scale
            Time.timeScale = 1f;

            // Reset game
            ResetGameDemo();

            ResetIdleTimeout();
        }

        if (m_idlePlayerTimeout.Integer == 0)
            return;

        // Per-device idle checks run only in scenes 0 and 1, and only while idleplayertimeout is
        // non-zero.
        if (Application.loadedLevel == 0 || Application.loadedLevel == 1)
        {
            int i = InputSystem.GetDeviceCount();
            // Only device indexes 0 and 1 are tracked. An active device restarts its timer, and a
            // device that turns idle starts one if none is running. After the Float timeout,
            // device 0 idling drops all users and device 1 idling drops all but the master.
            for (int j = 0; j < i && j < m_idleTimeoutPlayers.Length; ++j)
            {
                InputDevice device = InputSystem.GetDeviceByIndex(j);
                if (device == null)
                    continue;
                
                if (device.IsIdle())
                {
                    if (m_idleTimeoutPlayers[j].IsTiming())
                    {
                        if (m_idleTimeoutPlayers[j].HasElapsed(m_idlePlayerTimeout.Float))
                        {
                            if (j == 0)
                                SessionManager.Instance.RemoveAllUsers();
                            else
                                SessionManager.Instance.RemoveAllUsersExceptMaster();
                        }
                    }
                    else
                    {
                        m_idleTimeoutPlayers[j].StartTiming();
                    }
                }
                else
                {
                    m_idleTimeoutPlayers[j].StartTiming();
                }
            }

            // With no devices, both per-device timers are restarted, so a device that comes back
            // starts a fresh idle period.
            if (i == 0)
            {
                ResetIdlePlayerTimers();
            }
        }
    }

    public void ResetAttractTimeout()
    {
        m_attractTimeoutCounter.StartTiming();
    }

    /// <summary>
    /// Runs only for a positive attracttimeout. The counter is restarted on every frame outside
    /// scene 0, and its only action on expiry is restarting itself.
    /// </summary>
    private void CheckAttractTimeout()
    {
        if (m_attractTimeout.Integer > 0)
        {
            if (Application.loadedLevel != 0)
            {
                ResetAttractTimeout();
            }

            if (m_attractTimeoutCounter.IsRunElapsed(m_attractTimeout.Integer))
            {
                ResetAttractTimeout();
            }
        }
    }

    private void CheckForUserCancelConfirm()
    {

    }

    private bool CheckForUserQuitConfirm()
    {
        return false;
    }

    /// <summary>
    /// Returns 1 when the timer is stopped or the state has no timed phase; otherwise elapsed time
    /// divided by the state's duration, clamped to 0..1. For example, Starting with 3.0 and 1.5
    /// elapsed gives 0.5. The zero-duration checks return 1 instead of dividing by zero.
    /// </summary>
    public float GamestateProgress
    {
        get
        {
            if (!m_timer.IsTiming())
            {
                return 1.0f;
            }

            switch (m_gameState)
            {
                case Gamestate.Starting:
                    {
                        if (Mathf.Approximately(m_startingDuration, 0.0f))
                            return 1.0f;

                        return Mathf.Clamp(m_timer.GetElapsed() / m_startingDuration, 0.0f, 1.0f);
                    }

                case Gamestate.Ending:
                    {
                        if (Mathf.Approximately(m_endingDuration, 0.0f))
                            return 1.0f;

                        return Mathf.Clamp(m_timer.GetElapsed() / m_endingDuration, 0.0f, 1.0f);
                    }

                case Gamestate.Ended:
                    {
                        if (Mathf.Approximately(m_endedDuration, 0.0f))
                            return 1.0f;

                        return Mathf.Clamp(m_timer.GetElapsed() / m_endedDuration, 0.0f, 1.0f);
                    }

                case Gamestate.Dying:
                    {
                        if (Mathf.Approximately(m_dyingDuration, 0.0f))
                            return 1.0f;

                        return Mathf.Clamp(m_timer.GetElapsed() / m_dyingDuration, 0.0f, 1.0f);
                    }

                case Gamestate.Respawning:
                    {
                        if (Mathf.Approximately(m_deadDuration, 0.0f))
                            return 1.0f;

                        // Respawning subtracts the dead time first. With 1.0 dead and 0.25
                        // respawning, progress stays 0 for the first 1.0, and 1.1 elapsed gives
                        // 0.1 / 0.25 = 0.4.
                        return Mathf.Clamp((m_timer.GetElapsed() - m_deadDuration) / m_respawningDuration, 0.0f, 1.0f);
                    }

                case Gamestate.ConnectingOut:
                    {
                        if (Mathf.Approximately(m_connectingDuration, 0.0f))
                            return 1.0f;

                        return Mathf.Clamp(m_timer.GetElapsed() / m_connectingDuration, 0.0f, 1.0f);
                    }

                case Gamestate.ConnectingIn:
                    {
                        if (Mathf.Approximately(m_connectingInDuration, 0.0f))
                            return 1.0f;

                        return Mathf.Clamp(m_timer.GetElapsed() / m_connectingInDuration, 0.0f, 1.0f);
                    }

                case Gamestate.ConnectingOutAlt:
                    {
                        if (Mathf.Approximately(m_connectingDuration, 0.0f))
                            return 1.0f;

                        return Mathf.Clamp(m_timer.GetElapsed() / m_connectingDuration, 0.0f, 1.0f);
                    }

                case Gamestate.ConnectingInAlt:
                    {
                        if (Mathf.Approximately(m_connectingInDuration, 0.0f))
                            return 1.0f;

                        return Mathf.Clamp(m_timer.GetElapsed() / m_connectingInDuration, 0.0f, 1.0f);
                    }
            }

            return 1.0f;
        }

		// The setter is empty; assigning progress has no effect.
		set { }
    }

    /// <summary>
    /// Accepted only from Initialized. It sets Starting and restarts the timer but does not fire
    /// GamestateChange.
    /// </summary>
    public bool StartGame()
    {
        if (m_gameState != Gamestate.Initialized)
        {
            Logging.LogWarning("Can not start game when the state is not Initialized!");
            return false;
        }

        SetGameStateInternal(Gamestate.Starting);
        m_timer.StartTiming();

        return true;
    }

    /// <summary>
    /// Accepted only from Playing. It enters Ending with a fresh timer, and the Ending case moves
    /// on to Ended after m_endingDuration.
    /// </summary>
    public bool EndGame()
    {
        if (m_gameState != Gamestate.Playing)
        {
            Logging.LogWarning("Can not stop game when the state is not Playing!");
            return false;
        }

        SetGameStateInternal(Gamestate.Ending);
        m_timer.StartTiming();

        return true;
    }

    /// <summary>
    /// From Initialized the application quits at once. Otherwise it enters Ending with a fresh
    /// timer unless already Ending or Ended, where the running timer is kept. The flag then makes
    /// the Ended case quit.
    /// </summary>
    public void EndGameAndQuit()
    {
        if (m_gameState == Gamestate.Initialized)
        {
            Application.Quit();
            return;
        }

        if (m_gameState != Gamestate.Ending && m_gameState != Gamestate.Ended)
        {
            SetGameStateInternal(Gamestate.Ending);
            m_timer.StartTiming();
        }

        m_quitOnEnd = true;

    }

    /// <summary>
    /// This overload logs missing containers or a missing source but still goes on to instantiate.
    /// It parents the copy under the characters container when character is true and under the
    /// objects container otherwise.
    /// </summary>
    public GameObject InstantiateObject(UnityEngine.Object objToInstantiate, bool character = false)
    {
        if (m_dynamicCharacters == null)
        {
            Logging.LogWarningInEditor("GamestateManager: m_dynamicCharacters is null");
        }
        if (m_dynamicObjects == null)
        {
            Logging.LogWarningInEditor("GamestateManager: m_dynamicObjects is null");
        }
        if (objToInstantiate == null)
        {
            Logging.LogWarningInEditor("GamestateManager: objToInstantiate is null");
        }

        GameObject go = (GameObject)Instantiate(objToInstantiate);
        go.transform.parent = character ? m_dynamicCharacters.transform : m_dynamicObjects.transform;

        return go;
    }

    /// <summary>
    /// This overload returns null at once if either container or the source is missing.
    /// </summary>
    public GameObject InstantiateObject(UnityEngine.Object objToInstantiate, Vector3 position, Quaternion rotation, bool character = false, GameObject spawnedFrom = null)
    {
        if (m_dynamicCharacters == null)
        {
            Logging.LogWarningInEditor("GamestateManager: m_dynamicCharacters is null");
            return null;
        }
        if (m_dynamicObjects == null)
        {
            Logging.LogWarningInEditor("GamestateManager: m_dynamicObjects is null");
            return null;
        }
        if (objToInstantiate == null)
        {
            Logging.LogWarningInEditor("GamestateManager: objToInstantiate is null");
            return null;
        }
        
        UnityEngine.Object instantiatedObject = (UnityEngine.Object)Instantiate(objToInstantiate, position, rotation);
        if (instantiatedObject != null)
        {
            if (instantiatedObject is GameObject)
            {
                GameObject gameObject = instantiatedObject as GameObject;

                // If spawnedFrom's parent is neither container, the new object joins that same
                // parent. When that parent is null, the new object is left at the scene root.
                if (spawnedFrom != null && spawnedFrom.transform.parent != m_dynamicCharacters.transform && spawnedFrom.transform.parent != m_dynamicObjects.transform)
                {
                    // Spawned from is within something, not in the root, so use its owner rather than the root
                    gameObject.transform.parent = spawnedFrom.transform.parent;
                }
                else
                {
                    // Spawned from is in root
                    gameObject.transform.parent = character ? m_dynamicCharacters.transform : m_dynamicObjects.transform;
                }

                return gameObject;
            }
            else if (instantiatedObject is Component)
            {
                // A Component result is parented under the objects container but not returned;
                // execution goes on to the warning and the null return below.
                Component component = instantiatedObject as Component;
                component.transform.parent = m_dynamicObjects.transform;
            }
        }

        Logging.LogWarning("Instantiatead object was null: objToInstantiate=" + objToInstantiate.name);
        return null;
    }

    public GameObject DynamicObjectsContainer
    {
        get { return m_dynamicObjects; }
    }

    public GameObject DynamicCharactersContainer
    {
        get { return m_dynamicCharacters; }
    }

    /// <summary>
    /// Girl maps to 0 and Companion to the difference of their enum values. Anything outside the
    /// Girl..Companion range falls back to 0, although every caller filters that range first.
    /// </summary>
    static private
        int GetPlayerIndex(ActorType actorType)
    {
        if (actorType < ActorType.Girl || actorType > ActorType.Companion)
        {
            return 0;
        }

        return (int)(actorType - ActorType.Girl);
    }

    public void SetPlayer(ActorType type, GameObject theActor)
    {
        if (type < ActorType.Girl || type > ActorType.Companion)
        {
            return;
        }

        // The slot is written only after PlayerManager validates the actor, and the camera manager
        // is then told a player was added. A failed check leaves the previous occupant in place.
        if (PlayerManager.ValidatePlayer(type, theActor))
        {
            m_players[ GetPlayerIndex( type )] = theActor;
            CameraManager.Instance.OnPlayerAdded();
        }
        else
        {
            Logging.LogError("Player failed validation!!! Checkpoint system will fail.");
        }
    }

    public GameObject GetPlayer(ActorType type)
    {
        if (type < ActorType.Girl || type > ActorType.Companion)
        {
            return null;
        }

        return m_players[ GetPlayerIndex( type )];
    }

    /// <summary>
    /// Always fills a new two-element array, Girl first and Companion second; a slot is null where
    /// no player is registered.
    /// </summary>
    public void GetPlayers( out GameObject[] objects )
    {
        objects = new GameObject[2];

        objects[ 0 ] = GetPlayer( ActorType.Girl );
        objects[ 1 ] = GetPlayer( ActorType.Companion );
    }

    public GameObject GetPlayerSpawner(ActorType type)
    {
        if (type < ActorType.Girl || type > ActorType.Companion)
        {
            return null;
        }

        return m_playerSpawners[ GetPlayerIndex( type )];
    }
    
    /// <summary>
    /// Checks run in order: the switching ban, both characters existing, the automaton rule (force
    /// skips only this one) and the cooldown flag. Switching then happens only while the companion
    /// is AI.
    /// </summary>
    public void ToggleActivePlayer(bool force = false)
    {
        if (ProhibitPlayerSwitching)
            return;

        // no switching without a fox, or in a automaton
        if (!PlayerManager.DoGirlAndFoxBothExist())
            return;

        // no switching while in a automaton
        if (PlayerManager.PlayerIsAutomaton() && !PlayerManager.PlayerCanSwitchInAutomaton() && !force)
            return;

        if (!m_canToggle)
            return;
        
        if (m_companionIsAI)
        {
            // With limitPlayerSwitch on, switching also needs the active character to be moving,
            // idle or swimming, or to be the flying Girl; any other state, such as mid-jump,
            // blocks it.
            if (m_limitPlayerSwitch.Integer > 0)
            {
                bool checkPrereqs = false;

                GameObject activePlayerObj = GetActivePlayer();
                if (activePlayerObj != null)
                {
                    CharacterAnimBase animBase = activePlayerObj.GetComponent<CharacterAnimBase>();
                    if (animBase != null)
                    {
                        // Cannot switch while currently jumping, so check for idling or moving.
                        if (animBase.IsInMotionState() || animBase.IsInIdleState() || animBase.IsSwimming)
                        {
                            checkPrereqs = true;
                        }

                        // Switching is also allowed while the girl is flying.
                        if (m_activePlayerType == ActorType.Girl)
                        {
                            GirlAnimController girlAnimController = animBase as GirlAnimController;
                            if (girlAnimController != null && girlAnimController.IsFlying)
                            {
                                checkPrereqs = true;
                            }
                        }
                    }
                }

                if (!checkPrereqs)
                {
                    return;
                }
            }

			m_activePlayerType = (m_activePlayerType == ActorType.Girl ? ActorType.Companion : ActorType.Girl);
            FinishSwitchPlayers();
        
            // The 0.1 cooldown is armed only if a TimerManager exists; without one, m_canToggle
            // stays true and the next call may switch again.
            TimerManager timerManager = Game.Acquire<TimerManager>();
            if (timerManager != null)
            {
                m_canToggle = false;
                timerManager.CreateOneShotTimer(0.1f, OnTimer_TogglePlayer);
            }
        }
    }
    
    private void OnTimer_TogglePlayer()
    {
        m_canToggle = true;
    }

    /// <summary>
    /// If the Girl is already active, this only shows the switch indicator. Otherwise it hides the
    /// indicator and hands control back to the Girl.
    /// </summary>
    public void ResetActivePlayer()
    {
        if (m_activePlayerType == ActorType.Girl)
        {
            PlayerSwap.ShowSwitch = true;
            return;
        }

        PlayerSwap.ShowSwitch = false;
        m_activePlayerType = ActorType.Girl;
        FinishSwitchPlayers();
    }

    public GameObject GetActivePlayer()
    {
        return GetPlayer( m_activePlayerType );
    }

    public GameObject GetInactivePlayer()
    {
        if ( m_activePlayerType == ActorType.Girl )
        {
            return GetPlayer( ActorType.Companion );
        }
        else
        {
            return GetPlayer( ActorType.Girl );
        }
    }
    
    /// <summary>
    /// Any value other than Companion selects the Girl. Unlike ToggleActivePlayer, this ignores the
    /// switching ban, the cooldown and the AI flag.
    /// </summary>
    public void SetActivePlayer(ActorType actorType)
    {
        // no switching without a fox, or in a automaton
        if (!PlayerManager.DoGirlAndFoxBothExist())
            return;
        
        // no switching while in a automaton
        if (PlayerManager.PlayerIsAutomaton())
            return;

        m_activePlayerType = ( (actorType == ActorType.Companion) ? ActorType.Companion : ActorType.Girl );
        FinishSwitchPlayers();
    }

    /// <summary>
    /// Rebuilds control proxies for the active type, then fires GirlSpawned or CompanionSpawned
    /// with this manager's GameObject as instigator.
    /// </summary>
    private void FinishSwitchPlayers()
    {
        if (!PlayerManager.DoGirlAndFoxBothExist())
            return;
        
        PlayerManager.SetupPlayerControlProxies(m_activePlayerType);
        
        GameEvent evt = (m_activePlayerType == ActorType.Girl ? GameEvent.GirlSpawned : GameEvent.CompanionSpawned);
        GameEventManager.Instance.FireEvent(evt, gameObject, GameEventManager.DefaultGameEventArgs);
    }
    
    /// <summary>
    /// Spawners of other actor types are ignored, and the last registration for a type replaces the
    /// earlier one.
    /// </summary>
    public void RegisterPlayerSpawner(PlayerSpawner spawner)
    {
        if (spawner.m_actorType != ActorType.Girl && spawner.m_actorType != ActorType.Companion)
        {
            return;
        }

        m_playerSpawners[ GetPlayerIndex( spawner.m_actorType ) ] = spawner.gameObject;
    }

    public void UnregisterPlayerSpawner(PlayerSpawner spawner)
    {
        if (spawner.m_actorType != ActorType.Girl && spawner.m_actorType != ActorType.Companion)
        {
            return;
        }
        
        // The slot is cleared only while it still holds this spawner, so an older spawner
        // unregistering cannot erase a newer one.
        if ( m_playerSpawners[ GetPlayerIndex( spawner.m_actorType ) ] == spawner.gameObject )
        {
       m_playerSpawners[ GetPlayerIndex( spawner.m_actorType ) ] = null;
        }
    }
    
    /// <summary>
    /// Marks the quit, enters or keeps the ending path, then hides the pause menu and has the UI
    /// manager re-check it.
    /// </summary>
    void Quit()
    {
        m_quitOnEnd = true;
        EndGameAndQuit();

        UIManager uiManager = Game.AcquireComponent<UIManager>();
        if (uiManager != null)
        {
            uiManager.DisplayPauseMenu = false;
            uiManager.CheckPauseMenu(true);
        }
    }

    void Cancel()
    {
        UIManager uiManager = Game.AcquireComponent<UIManager>();
        if (uiManager != null)
        {
            uiManager.DisplayPauseMenu = false;
            uiManager.CheckPauseMenu(true);
        }
    }

    /// <summary>
    /// Lays out Quit and Cancel buttons in one row; windowID is not read.
    /// </summary>
    void DoQuitWindow(int windowID)
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Quit"))
        {
            Quit();
        }
        if (GUILayout.Button("Cancel"))
        {
            Cancel();
        }
        GUILayout.EndHorizontal();
        
    }

    public bool AllowTimescaleOverride()
    {
        return m_allowTimescaleOverride;
    }

    /// <summary>
    /// Write-only. The Dying case counts down from this value, and setting 0 makes it start the
    /// skip-wait timer and fall back to m_dyingDuration.
    /// </summary>
    public float OverideDyingDuration
    {
        set { m_dyingDurationLocal = value; }
    }

    /// <summary>
    /// Also resets m_prevTimescale, so a later unpause writes back 1 instead of an older saved
    /// scale.
    /// </summary>
    public void ResetTimescale()
    {
        Time.timeScale = 1f;
        m_prevTimescale = 1f;
    }
}
