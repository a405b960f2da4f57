using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Payload of zone events: a zone id for zone events, or a build index for scene load events.
/// </summary>
public class ZoneEventArgs : GameEventArgs
{
    bool m_loaded;
    int m_zoneId;

    public ZoneEventArgs( bool loaded, int zoneId ) {
        m_loaded = loaded;
        m_zoneId = zoneId;
    }

    public bool IsLoaded { get { return m_loaded; } }
    public int ZoneID { get { return m_zoneId; } }
}

// ------------------------------------------------------------
// ZoneManager
// Loads the level scenes and keeps the active zone.
// A level is loaded by its build index (LoadScene) additively: SceneLoadCommence,
// then SceneLoadProgress each frame, then SceneLoadComplete once the scene waits for
// activation. LaunchScene removes the zone being left and activates the scene; the
// scene's Zone registers itself (ZoneActivated) and ZoneReady follows on the next update.
// The zone marked default in the zone definitions is the title's; no zone at all
// (the boot scene) counts as the default zone too, but not while a level loads.
// ------------------------------------------------------------
public class ZoneManager : GameSystem
{
    // A level of the game, as the chapter menu, the loading screen and the saves know it
    public class SceneEntry
    {
        public int    m_id = -1;                          // the zone id of the level
        public int    m_index = -1;                       // the build index of its scene
        public string m_title = string.Empty;             // localization key of its title
        public string m_thumb = string.Empty;             // the base name of its thumbnail textures (Resources/Thumbnails)
        public string m_insightId = string.Empty;         // the insight unlocked while it loads
        public string m_insightsContained = string.Empty; // the insights found in it, comma separated
        public string m_loadingKey = string.Empty;        // localization key of its loading screen quote
        public string m_attrKey = string.Empty;           // localization key of the quote's attribution
        public bool   m_playable;                         // counts towards the game's progress
        public bool   m_chapterSelect;                    // listed in the chapter menu
        public bool   m_alwaysUnlocked;                   // selectable before it was reached
    }

    // Resources text asset of the level list: a root object with repeated "entry" records
    public const string LevelsFilename = "Data/Levels.txt";

    public Action<ZoneEventArgs> ZoneEventOccurred;

    private ZoneDefDB             m_zoneDB;
    private int                   m_defaultZone = -1;
    private List<SceneEntry>      m_levels = new List<SceneEntry>();

    private SceneLoadJobManager   m_sceneLoadJobs = new SceneLoadJobManager();
    private SceneLoadJob          m_loadedJob = null;
    private ZoneManagerState      m_state = ZoneManagerState.Idle;
    /// <summary>
    /// True from LaunchScene until the OnLoad that finishes the load.
    /// </summary>
    private bool                  m_launched = false;
    private int                   m_currentScene = -1;
    private int                   m_upcomingScene = -1;

    private int                   m_activeZone = -1;
    private Zone                  m_activeZoneObject = null;
    /// <summary>
    /// ZoneReady is held back to the first update after registration.
    /// </summary>
    private bool                  m_zoneReadyPending = false;

    public ZoneManager() {
        m_zoneDB = new ZoneDefDB();
        ZoneDefList zones = m_zoneDB.Defs as ZoneDefList;
        if(zones != null) {
            m_defaultZone = zones.FindDefaultZone();
        }

        LoadLevels( LevelsFilename );
    }

    public static ZoneManager Instance {
        get { return Game.Acquire<ZoneManager>(); }
    }

    #region Getters
    public DefList Zonelist {
        get { return m_zoneDB.Defs; }
    }

    public List<SceneEntry> Levels {
        get { return m_levels; }
    }

    // The id of the active zone, -1 when there is none
    public int ActiveZone {
        get { return m_activeZone; }
    }

    public Zone ActiveZoneObject {
        get { return m_activeZoneObject; }
    }

    public bool InDefaultZone {
        // Always false while a level loads, even with no zone present.
        get { return m_state != ZoneManagerState.Loading && (m_activeZoneObject == null || m_activeZone == m_defaultZone); }
    }

    // The build index of the level scene that is loaded, -1 when none is
    public int CurrentScene {
        get { return m_currentScene; }
    }

    // The build index of the level scene being loaded, -1 when none is
    public int UpcomingScene {
        get { return m_upcomingScene; }
    }

    public bool IsLoadingScene {
        get { return m_state == ZoneManagerState.Loading; }
    }
    #endregion

    #region Loading
    public void LoadScene( int index ) {
        // A second load while one is in flight is refused, not queued.
        if(m_state == ZoneManagerState.Loading) {
            Logging.LogWarning( "[ZoneManager] - LoadScene " + index + " refused: scene " + m_upcomingScene + " is loading" );
            return;
        }

        Logging.Log( "[ZoneManager] - loading scene " + index );

        m_state = ZoneManagerState.Loading;
        m_upcomingScene = index;
        m_loadedJob = null;
        m_launched = false;

        // Fired before the load starts, so listeners see it even when the load then fails; no
        // completion event follows a failure.
        FireZoneEvent( GameEvent.SceneLoadCommence, null, false, index );

        // The build index also serves as the job's key.
        if(!m_sceneLoadJobs.LoadScene( index, OnSceneLoaded, index, SceneLoadJob.LoadType.ByIndex )) {
            Logging.LogError( "[ZoneManager] - scene " + index + " could not be loaded" );
            m_state = ZoneManagerState.Idle;
            m_upcomingScene = -1;
        }
    }

    // Loads the level at menuIndex in the level list
    public void LoadZoneByMenuIndex( int menuIndex ) {
        if(menuIndex < 0 || menuIndex >= m_levels.Count) {
            Logging.LogError( "[ZoneManager] - no level at menu index " + menuIndex );
            return;
        }

        LoadScene( m_levels[menuIndex].m_index );
    }

    // Loads the playable level that follows the active zone's in the level list
    public void LoadNextZone() {
        // From levels A (playable), B (not playable), C (playable), being in A loads C. If the
        // active zone isn't listed, or no playable level follows it, only a warning is logged.
        for(int i = 0; i < m_levels.Count; ++i) {
            if(m_levels[i].m_id != m_activeZone) {
                continue;
            }

            for(int next = i + 1; next < m_levels.Count; ++next) {
                if(m_levels[next].m_playable) {
                    LoadScene( m_levels[next].m_index );
                    return;
                }
            }
            // Only the first entry with the active zone's id is considered.
            break;
        }

        Logging.LogWarning( "[ZoneManager] - no level follows zone " + m_activeZone );
    }

    /// <summary>
    /// Called from the job manager's update once the scene waits for activation. The job then
    /// leaves the manager, so m_loadedJob is its only reference here.
    /// </summary>
    void OnSceneLoaded( SceneLoadJob job ) {
        m_loadedJob = job;
        FireZoneEvent( GameEvent.SceneLoadComplete, null, true, job.Index );
    }

    // Shows the loaded scene: the zone being left goes away, the new scene activates
    public void LaunchScene() {
        if(m_loadedJob == null) {
            Logging.LogWarning( "[ZoneManager] - LaunchScene: no scene is waiting" );
            return;
        }

        if(m_activeZoneObject != null) {
            // The old Zone's OnDestroy unregisters it only while it is still the active zone.
            UnityEngine.Object.Destroy( m_activeZoneObject.gameObject );
        }

        m_loadedJob.Activate();
        m_loadedJob = null;
        m_launched = true;
    }

    // A level finished loading (GamestateManager calls it at start and after every level load)
    public void OnLoad() {
        // A load finishes only after LaunchScene. A call in between, while still loading, changes
        // nothing.
        if(m_launched) {
            m_launched = false;
            m_state = ZoneManagerState.Idle;
            m_currentScene = m_upcomingScene;
            m_upcomingScene = -1;

            if(m_activeZoneObject == null) {
                // The new scene's Zone is expected to have registered by now.
                Logging.LogError( "[ZoneManager] - scene " + m_currentScene + " has no Zone" );
            }
        }
        else if(m_state == ZoneManagerState.Idle) {
            // a whole level replaced the world: no level scene is loaded
            m_currentScene = -1;
        }
    }

    public override void OnUpdate() {
        m_sceneLoadJobs.Update();

        // Progress fires every update until the job completes; none fires after SceneLoadComplete.
        if(m_state == ZoneManagerState.Loading && m_loadedJob == null && !m_launched) {
            FireZoneEvent( GameEvent.SceneLoadProgress, null, false, m_upcomingScene );
        }

        // Fires at most once per registration, and only while the zone object still exists.
        if(m_zoneReadyPending && m_activeZoneObject != null) {
            m_zoneReadyPending = false;
            FireZoneEvent( GameEvent.ZoneReady, m_activeZoneObject.gameObject, true, m_activeZone );
        }
    }
    #endregion

    #region Zones
    public void RegisterZone( Zone zone ) {
        m_activeZone = zone.ZoneID;
        m_activeZoneObject = zone;
        // The last zone to register wins. An already active zone is replaced without being
        // unregistered.
        m_zoneReadyPending = true;

        Def def = Zonelist.FindByID( m_activeZone );
        if(def != null && GamestateManager.HasInstance()) {
            GamestateManager.Instance.ActiveZoneName = def.Name;
        }

        Logging.Log( "[ZoneManager] - zone " + m_activeZone + " active (" + zone.gameObject.name + ")" );

        FireZoneEvent( GameEvent.ZoneActivated, zone.gameObject, true, m_activeZone );
        if(ZoneEventOccurred != null) {
            ZoneEventOccurred( new ZoneEventArgs( true, m_activeZone ) );
        }
    }

    public void UnregisterZone( Zone zone ) {
        // Ignoring other zones keeps a late destroy of an older zone from clearing a newer
        // registration.
        if(zone != m_activeZoneObject) {
            return;
        }

        int zoneId = m_activeZone;
        m_activeZone = -1;
        m_activeZoneObject = null;
        m_zoneReadyPending = false;

        if(ZoneEventOccurred != null) {
            ZoneEventOccurred( new ZoneEventArgs( false, zoneId ) );
        }
    }
    #endregion

    void FireZoneEvent( GameEvent evt, GameObject instigator, bool loaded, int id ) {
        GameEventManager.Instance.FireEvent( evt, instigator, new ZoneEventArgs( loaded, id ) );
    }

    void LoadLevels( string filename ) {
        m_levels.Clear();

        string json_string = FileSystem.LoadResourceText( filename );
        // An empty file leaves no levels, so menu loads and LoadNextZone only log.
        if(json_string.Length == 0) {
            return;
        }

        JSONObject json = new JSONObject( json_string );
        if(json.type != JSONObject.Type.OBJECT) {
            Logging.LogError( "[ZoneManager] - " + filename + " is not a JSON object" );
            return;
        }

        // Entry order is the menu order and the order LoadNextZone walks. Non-object entries are
        // skipped.
        for(int i = 0; i < json.list.Count; ++i) {
            JSONObject entry = json.list[i];
            if(entry.type != JSONObject.Type.OBJECT) {
                continue;
            }

            SceneEntry level = new SceneEntry();
            level.m_id = JSONUtil.GetInt( entry, "id" );
            level.m_index = JSONUtil.GetInt( entry, "index" );
            level.m_title = JSONUtil.GetString( entry, "title", string.Empty );
            level.m_thumb = JSONUtil.GetString( entry, "thumb", string.Empty );
            level.m_insightId = JSONUtil.GetString( entry, "insight", string.Empty );
            level.m_insightsContained = JSONUtil.GetString( entry, "insights", string.Empty );
            level.m_loadingKey = JSONUtil.GetString( entry, "loading", string.Empty );
            level.m_attrKey = JSONUtil.GetString( entry, "attribution", string.Empty );
            level.m_playable = JSONUtil.GetBool( entry, "playable" );
            level.m_chapterSelect = JSONUtil.GetBool( entry, "chapterselect" );
            level.m_alwaysUnlocked = JSONUtil.GetBool( entry, "alwaysunlocked" );
            m_levels.Add( level );
        }
    }
}
