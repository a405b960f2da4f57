/*
 * Keeps save data and runs the respawn cycle for the Girl and Companion actors. All persistent
 * values go through the GamestateSerializer that GetSerializer takes from the master user profile;
 * they are stored under the prefixed keys below, covering save records, unlocked chapters and
 * insights, view progress and play time. DoCheckpoint captures a baseline: spawner positions,
 * committed variables, camera offsets, fog and ambient light, and swim state. RespawnPlayers tears
 * the players and restorable objects down and raises a flag, and Update acts on that flag at least
 * one frame later to respawn at the checkpoint. OnZoneReady runs Init on each loaded zone, then
 * either replays progress up to the checkpoint that HardLoad stored, or unlocks the chapter and
 * writes a fresh HardSave.
 */
using UnityEngine;
using System.Collections.Generic;
using MIVIRO;
using System;

public class SaveLoadManager : MonoBehaviour, ISystemNotifyReceiver {
    /// <summary>
    /// Single key holding the highest save record id written; HardSave always sets it to 1.
    /// </summary>
    public static string MAX_SAVESLOT_ID = "MAX_SAVESLOT_ID";
    /// <summary>
    /// Slot key prefix: "SAVESLOT_INDEX_" + slot number stores a record id, and the ZONE_ID_,
    /// CHECKPOINT_INDEX_ and TIMESTAMP_ keys are suffixed with that record id rather than with the
    /// slot number.
    /// </summary>
    public static string SAVESLOT_INDEX = "SAVESLOT_INDEX_";
    /// <summary>
    /// Prefixes ending in an underscore are always completed with a record id, insight id or
    /// chapter id; the ones without an underscore name a single key.
    /// </summary>
    private static string ZONE_ID = "ZONE_ID_";
    private static string CHECKPOINT_INDEX = "CHECKPOINT_INDEX_";
    /// <summary>
    /// Holds a comma-joined list of unlocked insight ids, read back by GetUnlockedInsightIds and
    /// filtered to entries that parse as positive numbers.
    /// </summary>
    private static string INSIGHTS_UNLOCKED = "INSIGHTS_UNLOCKED_";
    private static string INSIGHTS_VIEWED = "INSIGHTS_VIEWED_";
    /// <summary>
    /// Per-insight unlock time, stored as the string form of DateTime.ToFileTime, or "0" when
    /// forced old so the insight sorts as earliest.
    /// </summary>
    private static string INSIGHT_UNLOCKED_ON = "INSIGHT_UNLOCKED_ON_";
    private static string INSIGHT_AMOUNT_VIEWED = "INSIGHT_AMOUNT_VIEWED_";
    /// <summary>
    /// Comma-joined list of unlocked chapter ids, the same format as INSIGHTS_UNLOCKED; HasSaveGame
    /// counts its entries.
    /// </summary>
    private static string CHAPTERS_UNLOCKED = "CHAPTERS_UNLOCKED";
    private static string CHAPTERS_UNLOCKED_ON = "CHAPTERS_UNLOCKED_ON_";
    /// <summary>
    /// Accumulated seconds of play, written by SavePlayTime as the stored total plus the running
    /// timer.
    /// </summary>
    private static string TIME_PLAYED = "TIME_PLAYED";
    private static string TIMESTAMP = "TIMESTAMP_";

    /// <summary>
    /// Used by Update as the spawn source after a respawn: it gets DoCheckpointSpawn, and its
    /// respawn points and direction override each active spawner's transform.
    /// </summary>
    public Checkpoint m_checkpoint = null;

    GameObject m_checkpointGirl = null;
    GameObject m_checkpointCompanion = null;
    GameObject m_checkpointGirlSpline = null;
    GameObject m_checkpointCompanionSpline = null;
    CameraDeathEffect m_cameraDeathEffect = CameraDeathEffect.None;

    GamestateSerializer m_gamestateSerializer = null;
    int m_maxSaves = 4;
    /// <summary>
    /// Only ever reset to -1 in the shown code; CurrentSaveSlot exposes it.
    /// </summary>
    int m_currentSaveSlot = -1;
    /// <summary>
    /// Set by HardLoad before the scene loads and read by OnZoneReady: a value above 0 makes the
    /// zone replay up to that checkpoint, and LoadLatestCheckpoint clears it to -1 once the
    /// checkpoint is found.
    /// </summary>
    int m_startAtCheckpointIndex = -1;
    /// <summary>
    /// Record id set by HardLoad so LoadLatestCheckpoint can reload the "VariableDatabase_" + id
    /// JSON; it is reset to -1 after use so a later checkpoint does not load it again.
    /// </summary>
    int m_loadedSaveSlot = -1;

    // Camera
    Vector3 m_lastCameraPositionOffset = Vector3.zero;
    /// <summary>
    /// These offsets are captured from the dynamic camera in DoCheckpoint and written back in
    /// Update and ResetCameras, so the camera after a respawn matches the checkpoint moment.
    /// </summary>
    Vector3 m_lastCameraRotationOffset = Vector3.zero;
    Vector3 m_lastCameraLookatOffset = Vector3.zero;
    /// <summary>
    /// Stays 0 until a checkpoint records DynamicFov; ResetCameras only adjusts the field of view
    /// when this is above 0.
    /// </summary>
    float m_lastFov = 0f;

    // Lighting
    bool m_fog;
    /// <summary>
    /// Fog and ambient values snapshotted from RenderSettings in DoCheckpoint and written back in
    /// RespawnPlayers, but only once m_checkpointed is true.
    /// </summary>
    Color m_fogColor;
    FogMode m_fogMode;
    float m_fogDensity;
    float m_linearFogStart;
    float m_linearFogEnd;
    Color m_ambientLight;
    Vector3 m_directionalLightPosition;
    Quaternion m_directionalLightRotation;
    Color m_directionalLightColor;
    /// <summary>
    /// Light registered through SaveLight; RespawnPlayers restores its position, rotation and
    /// colour when it is not null.
    /// </summary>
    Light m_directionalLight;

    /// <summary>
    /// Started once in OnZoneReady and never restarted while it is timing; SavePlayTime adds its
    /// elapsed time to m_playTime.
    /// </summary>
    Timer m_playTimer = new Timer();

    // Swimming
    SwimTrigger m_checkpointedSwimTriggerGirl;
    /// <summary>
    /// Swim state captured per character at DoCheckpoint; Update sets each spawner's
    /// m_spawnSwimming when either the trigger is non-null or the matching flag is true.
    /// </summary>
    SwimTrigger m_checkpointedSwimTriggerFox;
    bool m_isSwimmingGirl;
    bool m_isSwimmingFox;

    // Players
    public GameObject m_girlPrefab;
    public GameObject m_foxPrefab;
    List<GameObject> m_onscreenGameObjects;
    /// <summary>
    /// Becomes true on the first DoCheckpoint and is never cleared in the shown code; it gates the
    /// lighting restore in RespawnPlayers.
    /// </summary>
    bool m_checkpointed;
    /// <summary>
    /// Raised by RespawnPlayers and cleared at the end of the Update block that respawns the
    /// players.
    /// </summary>
    bool m_initializePlayers;
    /// <summary>
    /// Makes Update skip the frame in which RespawnPlayers ran, so objects passed to Destroy, which
    /// Unity removes only at the end of the frame, are gone before new players spawn.
    /// </summary>
    bool m_thisFrame;
    /// <summary>
    /// Play time loaded from the store when the timer starts; a negative loaded value is clamped to
    /// 0 in OnZoneReady.
    /// </summary>
    float m_playTime;

    // Dynamic Camera
    DynamicCamera m_dynamicCamera;

    // CauseAndEffect Systems
    List<CauseAndEffectSystem> m_causeAndEffects = new List<CauseAndEffectSystem>();

    /// <summary>
    /// Only the active PlayerSpawner components found by Init; DoCheckpoint, Update and
    /// LoadLatestCheckpoint all index into this array.
    /// </summary>
    PlayerSpawner[] m_spawners = null;

    /// <summary>
    /// Adds a system to the tracked list without duplicates; Init and the respawn block in Update
    /// replace the whole list, so additions made before those calls do not survive them.
    /// </summary>
    public void CESEnabled(CauseAndEffectSystem ces)
    {
        if (!m_causeAndEffects.Contains(ces))
        {
            m_causeAndEffects.Add(ces);
        }
    }

    /// <summary>
    /// Removes a tracked system if present; calling it for an unknown system does nothing.
    /// </summary>
    public void CESDisabled(CauseAndEffectSystem ces)
    {
        if (m_causeAndEffects.Contains(ces))
        {
            m_causeAndEffects.Remove(ces);
        }
    }

    /// <summary>
    /// Prepares a freshly loaded zone. Unique ids are generated before any references are gathered
    /// or restorers initialised, and RemapUniqueObjects runs only after every restorer's Init, so
    /// that the remap sees the complete set.
    /// </summary>
    void Init()
    {
        Zone zone = ZoneManager.Instance.ActiveZoneObject;

        // includeInactive is true here, so disabled objects also receive UUIDs and setup and can
        // be restored or remapped later.
        UniqueObject[] objects = zone.GetComponentsInChildren<UniqueObject>(true);
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].GenerateUUID();
        }
        CauseAndEffectSystem[] causeAndEffects = zone.GetComponentsInChildren<CauseAndEffectSystem>(true);
        for (int i = 0; i < causeAndEffects.Length; i++)
        {
            causeAndEffects[i].GatherReferences();
        }

        Checkpoint[] checkPoints = zone.GetComponentsInChildren<Checkpoint>(true);
        for (int i = 0; i < checkPoints.Length; i++)
        {
            checkPoints[i].Setup();
        }

        // System remapping
        RestoreSupport[] restorers = zone.GetComponentsInChildren<RestoreSupport>(true);
        // Each restorer must be initialised before the static RestoreSupport.RemapUniqueObjects
        // call below, which works across all of them at once.
        for (int i = 0; i < restorers.Length; i++)
        {
            restorers[i].Init();
        }
        RestoreSupport.RemapUniqueObjects();

        //it has to start false!
        m_isSwimmingFox = false;
        m_isSwimmingGirl = false;
        // Update reads these swim fields when it spawns players, so values left over from a
        // previous zone would make the first respawn in the new zone start swimming.
        m_checkpointedSwimTriggerGirl = null;
        m_checkpointedSwimTriggerFox = null;

        // Reset wind intensity
        WeatherManager.WindIntensity = 0;

        GameObjectSingleton<GamestateManager>.Instance.ResetActivePlayer();
        // Unlike the searches above, this uses the default overload, so spawners on inactive
        // objects are not included and cannot be moved by DoCheckpoint.
        m_spawners = zone.GetComponentsInChildren<PlayerSpawner>();

        m_causeAndEffects.Clear();
        // Only active cause-and-effect systems are tracked; DoCheckpoint iterates this list to
        // mark finished systems as checkpointed.
        m_causeAndEffects.AddRange(zone.GetComponentsInChildren<CauseAndEffectSystem>());

        // The camera reference is cached per zone; Update, DoCheckpoint and LoadLatestCheckpoint
        // use it for offsets and DynamicSetup.
        m_dynamicCamera = CameraManager.Instance.ActiveCamera.GetComponent<DynamicCamera>();

        CES2ActionTaskRestoreCamera.ResetCameraRestore();
    }

    /// <summary>
    /// Performs the deferred respawn that RespawnPlayers requests, one or more frames later. Order
    /// matters: references are remapped and checkpoint spawning runs before spawners fire, and
    /// triggers and cause-and-effect systems are re-gathered only after new players exist, since
    /// RampTrigger.Reset takes the new girl's transform.
    /// </summary>
    void Update()
    {
        if (m_initializePlayers == true && m_thisFrame == false)
        {
            Zone zone = ZoneManager.Instance.ActiveZoneObject;

            // Destroyed players can leave null entries in trigger occupant lists; these are
            // cleared before anything new spawns into the triggers.
            RemoveNullOccupantsFromTriggers();

            //Remap checkpoints
            Checkpoint[] checkPoints = zone.GetComponentsInChildren<Checkpoint>();
            for (int i = 0; i < checkPoints.Length; i++)
            {
                checkPoints[i].UpdateReferences();
            }
            DebugSpawnPoint[] debugSpawns = zone.GetComponentsInChildren<DebugSpawnPoint>();
            for (int i = 0; i < debugSpawns.Length; i++)
            {
                debugSpawns[i].UpdateReferences();
            }

            // The checkpoint's own spawn logic runs before the spawners below, which then take
            // their positions from the same checkpoint.
            if (m_checkpoint != null)
            {
                m_checkpoint.DoCheckpointSpawn();
            }

            // This return also skips the reset of m_thisFrame and leaves m_initializePlayers set,
            // so the block is tried again on every later frame until spawners exist.
            if (m_spawners == null)
            {
                return;
            }

            for (int i = 0; i < m_spawners.Length; i++)
            {
                PlayerSpawner spawner = m_spawners[i];
                // Inactive spawners are skipped entirely: they are neither moved nor spawned.
                if (spawner.gameObject.activeInHierarchy == true)
                {
                    if (spawner.SpawnActorType == ActorType.Companion)
                    {
                        if (m_checkpointedSwimTriggerFox != null || m_isSwimmingFox)
                        {
                            spawner.m_spawnSwimming = true;
                        }
                        else
                        {
                            spawner.m_spawnSwimming = false;
                        }
                    }
                    if (spawner.SpawnActorType == ActorType.Girl)
                    {
                        if (m_checkpointedSwimTriggerGirl != null || m_isSwimmingGirl)
                        {
                            spawner.m_spawnSwimming = true;
                        }
                        else
                        {
                            spawner.m_spawnSwimming = false;
                        }
                    }

                    // A Unity object is compared through its implicit bool, so a destroyed
                    // checkpoint counts as absent and the spawner keeps its current transform,
                    // such as the position set by DoCheckpoint.
                    Checkpoint checkpoint = m_checkpoint;
                    if (checkpoint)
                    {
                        spawner.transform.position = checkpoint.GetRespawnPoint(spawner.SpawnActorType);
                        spawner.m_direction = checkpoint.m_direction;
                    }
                    spawner.Spawn();
                }
            }
            // These lookups run after Spawn, so they return the newly spawned players.
            GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
            GameObject fox = PlayerManager.GetPlayer(ActorType.Companion);

            // A spline is only set when a checkpoint recorded one; the missing PathController and
            // missing BezierCurve cases are logged and the spline is left unchanged.
            if (m_checkpointGirlSpline != null)
            {
                PathController path = girl.GetComponent<PathController>();
                if (path != null)
                {
                    BezierCurve curve = m_checkpointGirlSpline.GetComponent<BezierCurve>();
                    if (curve != null)
                    {
                        path.pathGuide.SetSpline(curve);
                    }
                    else
                    {
                        Logging.LogError("Tried to respawn GIRL with null path bezier curve");
                    }
                }
                else
                {
                    Logging.LogError("Tried to respawn GIRL with null path");
                }
            }
            if (m_checkpointCompanionSpline != null)
            {
                PathController path = fox.GetComponent<PathController>();
                if (path != null)
                {
                    BezierCurve curve = m_checkpointCompanionSpline.GetComponent<BezierCurve>();
                    if (curve != null)
                    {
                        path.pathGuide.SetSpline(curve);
                    }
                    else
                    {
                        Logging.LogError("Tried to respawn COMPANION with null path bezier curve");
                    }
                }
                else
                {
                    Logging.LogError("Tried to respawn COMPANION with null path");
                }
            }

            // Reset
            RampTrigger[] rampTriggers = zone.GetComponentsInChildren<RampTrigger>();
            // Ramp triggers are reset against the new girl's transform, so this has to stay after
            // the spawn loop above.
            for (int i = 0; i < rampTriggers.Length; i++)
            {
                rampTriggers[i].Reset(girl.transform);
            }

            SpiritObject[] spirits = zone.GetComponentsInChildren<SpiritObject>();
            for (int i = 0; i < spirits.Length; i++)
            {
                spirits[i].Reset();
            }

            // Init
            m_causeAndEffects.Clear();
            // The tracked list is rebuilt from the active systems, and each one re-gathers its
            // references so that links to the destroyed players are replaced by links to the new
            // ones.
            m_causeAndEffects.AddRange(zone.GetComponentsInChildren<CauseAndEffectSystem>());
            for (int i = 0; i < m_causeAndEffects.Count; i++)
            {
                m_causeAndEffects[i].GatherReferences();
            }

            // Reset wind
            WeatherManager.WindIntensity = 0;

            // Perform player health depending on game mode.
            PlayerHealthManager playerHealth = Game.AcquireComponent<PlayerHealthManager>();
            if (playerHealth != null)
            {
                playerHealth.Reset();
            }

            // Camera Reset
            if (m_dynamicCamera != null)
            {
                // Restores the offsets captured at the last checkpoint; before any checkpoint they
                // are Vector3.zero.
                m_dynamicCamera.m_offset.m_offsetPosition = m_lastCameraPositionOffset;
                m_dynamicCamera.m_offset.m_offsetRotation = m_lastCameraRotationOffset;
                m_dynamicCamera.m_offset.m_offsetLookat = m_lastCameraLookatOffset;
            }

            PlayerSwap.ShowSwitch = true;
            // Clearing the flag here ends the request, so the respawn runs once for each
            // RespawnPlayers call.
            m_initializePlayers = false;
            ResetCameras();
            // Unloads assets left unreferenced by the destroyed players and objects; Unity
            // performs this asynchronously.
            Resources.UnloadUnusedAssets();
        }
        // Runs every frame, so a skip caused by RespawnPlayers delays the respawn by exactly one
        // Update.
        m_thisFrame = false;

    }

    /// <summary>
    /// Subscriptions are paired with OnDisable, so the manager only reacts to ZoneReady and system
    /// notifications while it is enabled.
    /// </summary>
    void OnEnable()
    {
        GameEventManager.Instance.Subscribe(OnZoneReady, GameEvent.ZoneReady);
        SystemNotifier.Instance.Subscribe(this);
    }

    void OnDisable()
    {
        GameEventManager.Instance.Unsubscribe(OnZoneReady, GameEvent.ZoneReady);
        SystemNotifier.Instance.Unsubscribe(this);
    }

    /// <summary>
    /// Reacts to profile and sign-in events. Migration and corruption events fetch the serializer
    /// again, because the profile behind it may have changed; the migration cases also reload all
    /// settings and refresh the UI. Notifications with no matching case are ignored.
    /// </summary>
    public void OnSystemNotification(uint notification, uint subnotification, System.EventArgs args)
    {
        UIManager uiManager = Game.AcquireComponent<UIManager>();

        switch (notification)
        {
            case SystemNotifier.SystemNotifyFlags.MentorSignInComplete:
            case SystemNotifier.SystemNotifyFlags.MentorSignInSkipped:
            case SystemNotifier.SystemNotifyFlags.MentorAccountMigrated:
            case SystemNotifier.SystemNotifyFlags.ModalLoginFinished:
            case SystemNotifier.SystemNotifyFlags.ModalLoginTimedOut:
                uiManager.SetupLoggedInPlayers();
                break;
            case SystemNotifier.SystemNotifyFlags.MentorSignInOutEnded:
                uiManager.SetupLoggedInPlayers();
                break;
            case SystemNotifier.SystemNotifyFlags.MigrationFinished:
            case SystemNotifier.SystemNotifyFlags.MigrationAborted:
                // The serializer is fetched before LoadSettings, which passes GetSerializer to
                // Game.OnLoadSetttings and writes insight keys through m_gamestateSerializer.
                m_gamestateSerializer = GetSerializer();
                LoadSettings();
                uiManager.SetupLoggedInPlayers();
                uiManager.RefreshCurrentMenu();
                break;
            case SystemNotifier.SystemNotifyFlags.ProfileStoreSaveFailed:
                Logging.Log("[SaveLoadManager] - Error: Profile save failed due to NoFreeSpace.", false);
                ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.NoFreeSpace);
                break;
            case SystemNotifier.SystemNotifyFlags.ProfileStoreRestoreFailed:
                ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.CorruptSave);
                Logging.Log("[SaveLoadManager] - Error: Profile load failed due to corruption.", false);
                // After a failed restore the cached serializer is replaced with whatever the
                // master profile now provides, which may be null; most callers check for null
                // first.
                m_gamestateSerializer = GetSerializer();
                break;
            case SystemNotifier.SystemNotifyFlags.ProfileStoreCorruptionDetected:
                m_gamestateSerializer = GetSerializer();
                break;
            case SystemNotifier.SystemNotifyFlags.Exiting:
                InputAdvancedSettings.Load();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Walks SystemServices, then UserProfileService, then the master profile, and returns null at
    /// the first missing link; a null result disables most save methods, which check for it.
    /// </summary>
    public GamestateSerializer GetSerializer()
    {
        SystemServices systemService = Game.Acquire<SystemServices>();
        if (systemService == null)
        {
            return null;
        }
        IUserProfileService userProfiles = systemService.UserProfileService;
        if (userProfiles == null)
        {
            return null;
        }
        UserProfile profile = userProfiles.GetMasterProfile();
        if (profile == null)
        {
            return null;
        }
        return profile.GamestateSerializer;
    }

    /// <summary>
    /// Loads each settings group, then hands the serializer to the game for its own settings.
    /// </summary>
    void LoadSettings()
    {
        VideoSettings.Load();
        VideoAdvancedSettings.Load();
        SoundSettings.Load();
        LanguageSettings.Load();
        InputSettings.Load();
        InputAdvancedSettings.Load();
        Game.OnLoadSetttings(GetSerializer());

        // Ensures insights "2" and "1" are in the unlocked list; forceOld sets their unlock time
        // to 0, so GetLatestInsightUnlockedIndex never picks them over insights unlocked in play.
        // If they are already unlocked nothing is written.
        InsightUnlocked("2", false, true);
        InsightUnlocked("1", false, true);
    }

    public int CurrentSaveSlot
    {
        get { return m_currentSaveSlot; }
    }

    /// <summary>
    /// Always returns exactly m_maxSaves entries for slots 1 through m_maxSaves; an empty slot
    /// becomes a placeholder with only m_name set, for example "Save Game 3: Empty".
    /// </summary>
    public List<SaveGame> GetSavedGames()
    {
        List<SaveGame> saves = new List<SaveGame>();

        for (int i = 1; i <= m_maxSaves; ++i)
        {
            SaveGame saveGame = GetSavedGame(i);
            if (saveGame == null)
            {
                saveGame = new SaveGame();
                saveGame.m_name = "Save Game " + i + ": Empty";
            }
            saves.Add(saveGame);
        }

        return saves;
    }

    /// <summary>
    /// Reads one slot through the record id indirection and builds a display name. When no level in
    /// ZoneManager.Levels has the stored zone id, the raw id is used, giving for example "Save Game
    /// 1: 7 ( checkpoint 3 )". It returns null when HasSaveSlot reports no slot.
    /// </summary>
    public SaveGame GetSavedGame(int index)
    {
        if (m_gamestateSerializer.HasSaveSlot(index))
        {
            SaveGame sg = new SaveGame();
            // The slot key holds a record id; every other field of the save is looked up with that
            // id as the suffix.
            sg.m_id = m_gamestateSerializer.LoadInt(SAVESLOT_INDEX + index);
            sg.m_time = m_gamestateSerializer.LoadString(TIMESTAMP + sg.m_id);
            sg.m_checkpointIndex = m_gamestateSerializer.LoadInt(CHECKPOINT_INDEX + sg.m_id);
            sg.m_zoneId = m_gamestateSerializer.LoadInt(ZONE_ID + sg.m_id);
            sg.m_slot = index;

            string name = sg.m_zoneId.ToString();

            ZoneManager zmgr = Game.Acquire<ZoneManager>();
            if (zmgr != null)
            {
                for (int i = 0; i < zmgr.Levels.Count; i++)
                {
                    ZoneManager.SceneEntry level = zmgr.Levels[i];
                    if (level.m_id == sg.m_zoneId)
                    {
                        name = level.m_title;
                        break;
                    }
                }
            }
            // The checkpoint index in the name is the stored value; 0 is the value HardSave writes
            // when no checkpoint was given.
            sg.m_name = "Save Game " + index + ": " + name + " ( checkpoint " + sg.m_checkpointIndex + " )";

            return sg;
        }
        return null;
    }

    /// <summary>
    /// Clears slots 1 through m_maxSaves in turn; nothing is committed here, so the deletions stay
    /// pending until a later Commit.
    /// </summary>
    public void ClearSavedGames()
    {
        for (int i = 1; i <= m_maxSaves; ++i)
        {
            ClearSavedGame(i);
        }
    }

    /// <summary>
    /// The record id is read before any key is deleted, because once the slot key is gone the
    /// record's keys cannot be found.
    /// </summary>
    public void ClearSavedGame(int index)
    {
        int saveIndex = m_gamestateSerializer.LoadInt(SAVESLOT_INDEX + index);

        m_gamestateSerializer.DeleteKey(TIMESTAMP + saveIndex);
        m_gamestateSerializer.DeleteKey(CHECKPOINT_INDEX + saveIndex);
        m_gamestateSerializer.DeleteKey(ZONE_ID + saveIndex);
        m_gamestateSerializer.DeleteKey(SAVESLOT_INDEX + index);
    }

    /// <summary>
    /// Writes the current zone and checkpoint as record 1 and points slot 1 at it, then commits.
    /// Without a serializer or an active zone nothing is written; the zone case logs an error.
    /// </summary>
    public void HardSave(Checkpoint ck = null)
    {
        if (m_gamestateSerializer == null)
        {
            return;
        }

        // Both the record id and the slot are fixed at 1, so each call overwrites the same record.
        int newIndex = 1;
        int saveSlot = 1;
        Zone zone = ZoneManager.Instance.ActiveZoneObject;
        if (zone == null)
        {
            Logging.LogError("Zone not found");
            return;
        }
        m_gamestateSerializer.Save(ZONE_ID + newIndex, zone.ZoneID);
        if (ck == null)
        {
            // A null checkpoint is stored as index 0; OnZoneReady only replays checkpoints when
            // the index is above 0, so such a save restarts the zone from its beginning.
            m_gamestateSerializer.Save(CHECKPOINT_INDEX + newIndex, 0);
        }
        else
        {
            m_gamestateSerializer.Save(CHECKPOINT_INDEX + newIndex, ck.m_index);
        }
        m_gamestateSerializer.Save(TIMESTAMP + newIndex, DateTime.Now.ToString());

        VariableDatabase vdb = Game.Acquire<VariableDatabase>();

        // The whole variable database is saved as JSON next to the record; LoadLatestCheckpoint
        // reads it back with FromJSON on a hard load.
        m_gamestateSerializer.Save("VariableDatabase_" + newIndex, vdb.ToJSON());

        // save our playtime
        SavePlayTime();

        // The slot pointer is written after the record's fields, and Commit below persists
        // everything together.
        m_gamestateSerializer.Save(SAVESLOT_INDEX + saveSlot, newIndex);
        m_gamestateSerializer.Save(MAX_SAVESLOT_ID, newIndex);

        m_gamestateSerializer.Commit();
    }

    /// <summary>
    /// Starts loading a saved game: it resolves the slot to a record, finds the level whose m_id
    /// equals the stored zone id, stores the checkpoint index and record id, and loads that level's
    /// scene. The stored fields are used later by OnZoneReady and LoadLatestCheckpoint.
    /// </summary>
    public void HardLoad(int saveIndex)
    {
        if (!m_gamestateSerializer.HasSaveSlot(saveIndex))
        {
            Logging.LogError("save game " + saveIndex + " not found");
            return;
        }
        // Despite the name, this is the record id read from the slot key, which is what the
        // ZONE_ID_ and CHECKPOINT_INDEX_ keys are suffixed with.
        int slotIndex = m_gamestateSerializer.LoadInt(SAVESLOT_INDEX + saveIndex);
        int zoneId = m_gamestateSerializer.LoadInt(ZONE_ID + slotIndex);
        // Stays -1 when no level matches the saved zone id or no ZoneManager exists, and that
        // value is passed unchanged to LoadScene.
        int nextLevelIndex = -1;
        string levelName = string.Empty;
        ZoneManager zmgr = Game.Acquire<ZoneManager>();
        if (zmgr != null)
        {
            for (int i = 0; i < zmgr.Levels.Count; i++)
            {
                ZoneManager.SceneEntry level = zmgr.Levels[i];
                if (level.m_id == zoneId)
                {
                    nextLevelIndex = level.m_index;
                    levelName = level.m_title;
                    break;
                }
            }
        }

        // A stored index of 0 makes OnZoneReady treat the load as a fresh start rather than a
        // checkpoint replay.
        m_startAtCheckpointIndex = m_gamestateSerializer.LoadInt(CHECKPOINT_INDEX + slotIndex);
        m_loadedSaveSlot = slotIndex;

        Debug.Log("Hard loading level " + levelName + " ( level index " + nextLevelIndex + " ) checkpoint " + m_startAtCheckpointIndex);

        ZoneManager.Instance.LoadScene(nextLevelIndex);
    }

    /// <summary>
    /// Handles a death without ragdoll, input lock or health reset. It only acts in the Playing
    /// state, switches to Dying, then rolls back uncommitted variables and quest progress to the
    /// last checkpoint.
    /// </summary>
    public void SoftResetEx()
    {
        if (GameObjectSingleton<GamestateManager>.Instance.GetGamestate() != GamestateManager.Gamestate.Playing)
        {
            Logging.LogError("Trying to kill a player when not in 'playing' state!");
            return;
        }

        GameObjectSingleton<GamestateManager>.Instance.SetGamestate(GamestateManager.Gamestate.Dying);

        VariableDatabase vdb = Game.Acquire<VariableDatabase>();

        if (vdb != null)
        {
            // RevertUncommitted returns the variables to the values that DoCheckpoint last
            // committed.
            vdb.RevertUncommitted();
        }

        GameObjectSingleton<GamestateManager>.Instance.QuestSystem.Revert();

        GameObjectSingleton<GamestateManager>.Instance.ResetTimescale();
    }

    /// <summary>
    /// Kills a player and rolls the game back to the last checkpoint. The reset type selects the
    /// dying actor; types other than the three death types do not kill anyone and only pull the
    /// companion to the girl. It only acts in the Playing state, and ends by resetting the active
    /// player and time scale.
    /// </summary>
    public void SoftReset(PlayerResetType reset, CameraDeathMode cameraDeath = CameraDeathMode.Nothing, CameraDeathEffect cameraEffect = CameraDeathEffect.None, bool ragdoll = true, bool waitForInput = false)
    {
        if (GameObjectSingleton<GamestateManager>.Instance.GetGamestate() != GamestateManager.Gamestate.Playing)
        {
            Logging.LogError("Trying to kill a player when not in 'playing' state!");
            return;
        }

        Zone zone = ZoneManager.Instance.ActiveZoneObject;
        // A missing zone, or a zone flagged IsScrimshaw, only switches to Dying and locks input;
        // the return also skips the active player and time scale resets at the end.
        if (zone == null || zone.IsScrimshaw)
        {
            GameObjectSingleton<GamestateManager>.Instance.SetGamestate(GamestateManager.Gamestate.Dying);
            InputSystem.SetPlayerInputIgnored(true);
            return;
        }

        GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
        GameObject fox = PlayerManager.GetPlayer(ActorType.Companion);
        GameObject objectToDie = null;

        // DeathActivePlayer uses whoever GamestateManager reports as active; a null result falls
        // through to the no-death branch.
        if (reset == PlayerResetType.DeathActivePlayer)
        {
            objectToDie = GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer();
        }
        else if (reset == PlayerResetType.DeathGirl)
        {
            objectToDie = girl;
        }
        else if (reset == PlayerResetType.DeathFox)
        {
            objectToDie = fox;
        }
        if (objectToDie != null)
        {
            // With waitForInput the state becomes AwaitingInput instead of Dying; player input is
            // ignored in both cases.
            var gamestate = waitForInput ? GamestateManager.Gamestate.AwaitingInput : GamestateManager.Gamestate.Dying;

            GameObjectSingleton<GamestateManager>.Instance.SetGamestate(gamestate); // reset game state
            CameraEffect = cameraEffect;
            InputSystem.SetPlayerInputIgnored(true);

            // Both characters ragdoll whichever one died; the companion is skipped only when it
            // does not exist.
            if (ragdoll)
            {
                CharacterAnimBase ch = girl.GetComponent<CharacterAnimBase>();
                if (ch)
                {
                    ch.Ragdoll();
                }
                if (fox != null)
                {
                    CharacterAnimBase ch2 = fox.GetComponent<CharacterAnimBase>();
                    if (ch2)
                    {
                        ch2.Ragdoll();
                    }
                }
            }

            VariableDatabase vdb = Game.Acquire<VariableDatabase>();

            if (vdb != null)
            {
                // Variables and quests revert to the last checkpoint's committed state, and health
                // resets, so the respawn starts from the baseline.
                vdb.RevertUncommitted();
            }

            GameObjectSingleton<GamestateManager>.Instance.QuestSystem.Revert();

            PlayerHealthManager playerHealth = Game.AcquireComponent<PlayerHealthManager>();

            if (playerHealth != null)
            {
                playerHealth.Reset();
            }

        }
        else
        {
            // With no death, the companion is moved to the girl's position unless she is drowning;
            // this also applies when no girl anim controller is found.
            GirlAnimController girlAnimController = girl.GetComponent<GirlAnimController>();
            if (girlAnimController != null && !girlAnimController.IsInDrownState())
            {
                fox.gameObject.transform.position = girl.gameObject.transform.position;
            }
        }

        // These run in every path that gets past the zone check, dying or not.
        GameObjectSingleton<GamestateManager>.Instance.ResetActivePlayer();
        GameObjectSingleton<GamestateManager>.Instance.ResetTimescale();
    }

    private void ShiftSaves()
    {
        for (int i = m_maxSaves - 1; i >= 0; i--)
        {
            if (m_gamestateSerializer.HasSaveSlot(i))
            {
                m_gamestateSerializer.Save(SAVESLOT_INDEX + (i + 1), m_gamestateSerializer.LoadInt(SAVESLOT_INDEX + i));
                m_gamestateSerializer.Commit();
            }
        }
    }

    Vector3 StringToVector3(string v)
    {
        string trimmed = v.Substring(1, v.Length - 2);
        string[] split = trimmed.Split(",".ToCharArray());
        Vector3 result = new Vector3(float.Parse(split[0]), float.Parse(split[1]), float.Parse(split[2]));
        return result;
    }

    /// <summary>
    /// Restores the active camera object to a respawn state. The dynamic camera follows and snaps
    /// to the player before the checkpoint offsets are applied, and locked, GUI, death-overlay and
    /// death cameras are reset when present. A missing dynamic camera or camera object is logged.
    /// </summary>
    private void ResetCameras()
    {
        GameObject cameraObject = CameraManager.Instance.ActiveCameraObject;
        if (cameraObject != null)
        {
            DynamicCamera dynamicCam = cameraObject.GetComponent<DynamicCamera>();
            if (dynamicCam != null)
            {
                // Follow is turned on before MoveToPlayer so the camera snaps to the new player
                // and keeps tracking them.
                dynamicCam.Follow = true;
                dynamicCam.MoveToPlayer();
                dynamicCam.m_offset.m_offsetLookat = m_lastCameraLookatOffset;
                dynamicCam.m_offset.m_offsetPosition = m_lastCameraPositionOffset;
                dynamicCam.m_offset.m_offsetRotation = m_lastCameraRotationOffset;
                // The field of view is only adjusted after a checkpoint has recorded a positive
                // DynamicFov.
                if (m_lastFov > 0)
                {
                    AspectRatio aspect = dynamicCam.GetComponentInChildren<AspectRatio>();
                    if (aspect != null)
                    {
                        aspect.AdjustFov(m_lastFov);
                    }
                }
                // Clearing m_keepOnScreen drops objects framed before the respawn, including the
                // destroyed players.
                dynamicCam.m_keepOnScreen.Clear();
            }
            else
            {
                Debug.LogError("Dynamic Camera not found on spawn.  Camera position may not be initialized correctly");
            }

            LockedCamera lockedCam = cameraObject.GetComponent<LockedCamera>();
            if (lockedCam != null)
            {
                lockedCam.Reset();
            }

            GUICamera guiCamera = cameraObject.GetComponentInChildren<GUICamera>();
            if (guiCamera != null)
            {
                guiCamera.Reset();
                if (guiCamera.OverlayDeath != null)
                {
                    guiCamera.OverlayDeath.Reset();
                }
            }

            DeathCamera deathCamera = cameraObject.GetComponent<DeathCamera>();
            if (deathCamera != null)
            {
                deathCamera.Reset();
            }

            CameraTransitionController cameraTrans = cameraObject.GetComponent<CameraTransitionController>();
            cameraTrans.Reset();
        }
        else
        {
            Debug.LogError("Camera was null during spawn.  Camera position may not be initialized correctly");
        }
    }

    private void ResetTriggers()
    {
        Zone zone = ZoneManager.Instance.ActiveZoneObject;
        TriggerBase[] triggers = zone.GetComponentsInChildren<TriggerBase>();

        for (int i = 0; i < triggers.Length; ++i)
        {
            triggers[i].ResetTrigger();
        }
    }

    /// <summary>
    /// Called at the start of the deferred respawn in Update, so that trigger occupant lists no
    /// longer contain players that were destroyed.
    /// </summary>
    private void RemoveNullOccupantsFromTriggers()
    {
        Zone zone = ZoneManager.Instance.ActiveZoneObject;
        TriggerBase[] triggers = zone.GetComponentsInChildren<TriggerBase>();

        for (int i = 0; i < triggers.Length; ++i)
        {
            triggers[i].RemoveNullOccupants();
        }
    }

    /// <summary>
    /// Lighter respawn that resets cameras and health and destroys the players and attachments,
    /// without the restorer, cause-and-effect and lighting resets that RespawnPlayers performs.
    /// </summary>
    public void RespawnPlayersLite()
    {
        ResetCameras();

        GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
        var girlAnimController = girl.GetComponent<GirlAnimController>();
        girlAnimController.RagdollCleanup();
        Destroy(girl);
        GameObject fox = PlayerManager.GetPlayer(ActorType.Companion);
        FoxAnimController foxAnimController = null;
        if (fox != null)
        {
            foxAnimController = fox.GetComponent<FoxAnimController>();
            foxAnimController.RagdollCleanup();
            Destroy(fox);
        }


        Zone zone = ZoneManager.Instance.ActiveZoneObject;

        Attachment[] attachments = zone.GetComponentsInChildren<Attachment>();
        foreach (Attachment at in attachments)
        {
            Destroy(at.gameObject);
        }

        // Recreate the player now that the game is baseline
        girl = PlayerManager.GetPlayer(ActorType.Girl);
        fox = PlayerManager.GetPlayer(ActorType.Companion);
        girlAnimController = girl.GetComponent<GirlAnimController>();
        if (fox != null)
        {
            foxAnimController = fox.GetComponent<FoxAnimController>();
        }
        PlayerHealthManager playerHealth = Game.AcquireComponent<PlayerHealthManager>();
        if (playerHealth != null)
        {
            playerHealth.Reset();
        }
    }

    /// <summary>
    /// First half of a full respawn. It destroys the players, attachments and enemy spawner
    /// children, returns restorable objects to their original state, deletes objects marked
    /// DeleteOnRespawn and resets cause-and-effect systems that allow it. It then raises the flags
    /// that make Update spawn new players on a later frame.
    /// </summary>
    public void RespawnPlayers()
    {
        GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
        CharacterAnimBase girlAnimController = null;
        if (girl != null)
        {
            girlAnimController = girl.GetComponent<CharacterAnimBase>();
            girlAnimController.RagdollCleanup();
            // Deactivating before Destroy takes the player out of the active-only component
            // searches for the rest of this frame, since Destroy only takes effect at the end of
            // the frame.
            girl.SetActive(false);
            Destroy(girl);
        }

        GameObject fox = PlayerManager.GetPlayer(ActorType.Companion);
        CharacterAnimBase foxAnimController = null;
        if (fox != null)
        {
            foxAnimController = fox.GetComponent<CharacterAnimBase>();
            foxAnimController.RagdollCleanup();
            fox.SetActive(false);
            Destroy(fox);
        }

        Zone zone = ZoneManager.Instance.ActiveZoneObject;

        // Attachments are destroyed with the players, so the newly spawned players start without
        // any attached objects.
        Attachment[] attachments = zone.GetComponentsInChildren<Attachment>();
        for (int i = 0; i < attachments.Length; ++i)
        {
            Destroy(attachments[i].gameObject);
        }

        // Removes the enemies that the spawners created, so the area is repopulated from its
        // baseline.
        EnemySpawner[] enemySpawners = zone.GetComponentsInChildren<EnemySpawner>();
        for (int i = 0; i < enemySpawners.Length; ++i)
        {
            enemySpawners[i].Infanticide();
        }

        // System remapping
        RestoreSupport[] restorers = zone.GetComponentsInChildren<RestoreSupport>();
        // All restorers are reset before the remap, then searched again and their cause-and-effect
        // links reset after it, so ResetCES sees the remapped objects.
        for (int i = 0; i < restorers.Length; i++)
        {
            restorers[i].resetToOriginal();


        }

        RestoreSupport.RemapUniqueObjects();

        restorers = zone.GetComponentsInChildren<RestoreSupport>();
        for (int i = 0; i < restorers.Length; i++)
        {
            restorers[i].ResetCES();
        }

        // Clean up any generated bundles
        foreach (var uniqueObject in zone.GetComponentsInChildren<UniqueObject>())
        {
            // DeleteOnRespawn is set on objects by LoadLatestCheckpoint for checkpoints at or
            // before the loaded one; they are deactivated first so the active-only searches during
            // the respawn ignore them.
            if (uniqueObject.DeleteOnRespawn)
            {
                uniqueObject.gameObject.SetActive(false);
                Destroy(uniqueObject.gameObject);
            }
        }

        // Also, reset any cause and effect system that should be reset.
        foreach (var ces in zone.GetComponentsInChildren<CauseAndEffectSystem>())
        {
            // References are gathered before the reset check, and only systems flagged
            // m_resetSystemOnTeleport that are not complete return to their start.
            ces.GatherReferences();

            if (ces.m_resetSystemOnTeleport && !ces.IsComplete)
            {
                ces.ResetSystem();
            }
        }

        // Fog and ambient light are restored only after a checkpoint has been taken; before that,
        // the current render settings are left as they are.
        if (m_checkpointed == true)
        {
            RenderSettings.ambientLight = m_ambientLight;
            RenderSettings.fog = m_fog;
            RenderSettings.fogColor = m_fogColor;
            RenderSettings.fogDensity = m_fogDensity;
            RenderSettings.fogEndDistance = m_linearFogEnd;
            RenderSettings.fogMode = m_fogMode;
            RenderSettings.fogStartDistance = m_linearFogStart;
            if (m_directionalLight != null)
            {
                m_directionalLight.transform.position = m_directionalLightPosition;
                m_directionalLight.transform.rotation = m_directionalLightRotation;
                m_directionalLight.color = m_directionalLightColor;
            }
        }

        GameObjectSingleton<GamestateManager>.Instance.ResetActivePlayer();
        // Both flags are raised together so that Update skips the rest of this frame and respawns
        // on the next one.
        m_initializePlayers = true;
        m_thisFrame = true;
    }

    /// <summary>
    /// Records the current state as the respawn baseline. It moves active spawners to the
    /// checkpoint's respawn points, commits the variable database, marks finished cause-and-effect
    /// systems as checkpointed, and snapshots camera offsets, fog, ambient light and swim state.
    /// m_spawners must already have been filled by Init.
    /// </summary>
    public void DoCheckpoint(Checkpoint ckpt, GameObject triggeringObject, bool copyPlayer)
    {
        // This is to indicate that the level respawn function should check this spawn point instead of a player spawner.
        m_checkpointed = true;

        // Acquire the player object
        GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
        GameObject fox = PlayerManager.GetPlayer(ActorType.Companion);

        // Grab the position where the girl should be
        Vector3 girlPosition = ckpt.transform.position;
        // Both actors start at the checkpoint's own position; m_respawnPoint moves both, and
        // m_respawnCompanionPoint then overrides only the companion.
        Vector3 foxPosition = ckpt.transform.position;

        if (ckpt.m_respawnPoint != null)
        {
            girlPosition = ckpt.m_respawnPoint.position;
            foxPosition = ckpt.m_respawnPoint.position;
        }
        if (ckpt.m_respawnCompanionPoint != null)
        {
            foxPosition = ckpt.m_respawnCompanionPoint.position;
        }

        // Update all spawners
        for (int i = 0; i < m_spawners.Length; ++i)
        {
            // Only spawners whose m_actorType is Girl or Companion are moved; any other actor type
            // keeps its position.
            PlayerSpawner spawner = m_spawners[i];
            if (spawner.m_actorType == ActorType.Girl)
            {
                spawner.transform.position = girlPosition;
            }
            else if (spawner.m_actorType == ActorType.Companion)
            {
                spawner.transform.position = foxPosition;
            }
        }

        VariableDatabase vdb = Game.Acquire<VariableDatabase>();

        if (vdb != null)
        {
            // Committing fixes the variables that RevertUncommitted in SoftReset and SoftResetEx
            // will return to.
            vdb.Commit();
        }

        // check all the ces 
        for (int i = 0; i < m_causeAndEffects.Count; i++)
        {
            var ces = m_causeAndEffects[i];
            // A system is checkpointed only when it both finalizes on checkpoint and is already
            // complete; subsystems need their parent's flag plus their own m_disabled.
            if (ces.m_finalizeOnCheckpoint && ces.IsComplete)
            {
                ces.IsCheckpointed = true;
            }

            for (int j = 0; j < ces.SubSystemList.Count; j++)
            {
                var subs = ces.SubSystemList[j];

                if (ces.m_finalizeOnCheckpoint && subs.m_disabled)
                {
                    subs.IsCheckpointed = true;
                }
            }
        }

        // Verify the dynamic camera
        if (m_dynamicCamera != null)
        {
            // Checkpoint the camera status.
            m_lastCameraLookatOffset = m_dynamicCamera.m_offset.m_offsetLookat;
            m_lastCameraPositionOffset = m_dynamicCamera.m_offset.m_offsetPosition;
            m_lastCameraRotationOffset = m_dynamicCamera.m_offset.m_offsetRotation;
            // Captures the camera state that ResetCameras and Update write back after a respawn;
            // if there is no dynamic camera, the previous values are kept.
            m_lastFov = m_dynamicCamera.DynamicFov;
        }

        // Save Lighting status
        m_fog = RenderSettings.fog;
        // The directional light is not captured here; its values come from SaveLight.
        m_fogColor = RenderSettings.fogColor;
        m_fogDensity = RenderSettings.fogDensity;
        m_fogMode = RenderSettings.fogMode;
        m_linearFogEnd = RenderSettings.fogEndDistance;
        m_linearFogStart = RenderSettings.fogStartDistance;
        m_ambientLight = RenderSettings.ambientLight;

        // Check the status of swimming at checkpoint time
        if (((triggeringObject != null) && (girl == triggeringObject)) || (ckpt.m_forceSwimming == true))
        {
            // The swim state is read from the triggering object, so with m_forceSwimming and a
            // null or different triggering object, ch is null or belongs to the other actor, and
            // the flag alone sets swimming to true.
            CharacterAnimBase ch = triggeringObject != null ? triggeringObject.GetComponent<CharacterAnimBase>() : null;
            m_checkpointedSwimTriggerGirl = ch != null ? ch.ActiveSwimTrigger : null;
            // Example: if the girl triggers an unforced checkpoint while swimming, her trigger and
            // flag are stored and the companion branch below clears the fox's state.
            m_isSwimmingGirl = (ch != null && ch.IsSwimming) || ckpt.m_forceSwimming;
        }
        else
        {
            m_checkpointedSwimTriggerGirl = null;
            m_isSwimmingGirl = false;
        }
        // With m_forceSwimming both actors are marked swimming; with a null triggering object and
        // no force, as in LoadLatestCheckpoint, both are cleared.
        if (((triggeringObject != null) && (fox == triggeringObject)) || (ckpt.m_forceSwimming == true))
        {
            CharacterAnimBase ch = triggeringObject != null ? triggeringObject.GetComponent<CharacterAnimBase>() : null;
            m_checkpointedSwimTriggerFox = ch != null ? ch.ActiveSwimTrigger : null;
            m_isSwimmingFox = (ch != null && ch.IsSwimming) || ckpt.m_forceSwimming;
        }
        else
        {
            m_checkpointedSwimTriggerFox = null;
            m_isSwimmingFox = false;
        }
    }

    /// <summary>
    /// Stores the light reference and its current colour and transform; a null light clears the
    /// reference so RespawnPlayers skips the light restore, while the old values stay.
    /// </summary>
    public void SaveLight(Light light)
    {
        m_directionalLight = light;
        if (light != null)
        {
            m_directionalLightColor = light.color;
            m_directionalLightPosition = light.transform.position;
            m_directionalLightRotation = light.transform.rotation;
        }
    }

    /// <summary>
    /// Set by SoftReset from its cameraEffect argument, so other code can read which death effect
    /// to play.
    /// </summary>
    public CameraDeathEffect CameraEffect
    {
        get
        {
            return m_cameraDeathEffect;
        }
        set
        {
            m_cameraDeathEffect = value;
        }
    }

    /// <summary>
    /// Returns the active checkpoints in the zone sorted by ascending m_index with
    /// CheckpointCompare; inactive checkpoints are left out.
    /// </summary>
    public List<Checkpoint> GetOrderedCheckpoints()
    {
        Zone zone = ZoneManager.Instance.ActiveZoneObject;

        Checkpoint[] checkpoints = zone.GetComponentsInChildren<Checkpoint>();

        List<Checkpoint> list = new List<Checkpoint>(checkpoints);
        // List.Sort is not stable, so checkpoints that share an index may come back in any order.
        list.Sort(new CheckpointCompare());
        return list;
    }

    // Fancy hard load
    public void LoadLatestCheckpoint()
    {
        // Replays a hard load: every checkpoint up to the saved index has its objects finalized
        // and its delete-on-respawn objects marked, and the one whose index matches becomes the
        // restart point. If no checkpoint carries the saved index, the loop finishes without
        // restoring variables or entering the Playing state, and m_startAtCheckpointIndex keeps
        // its value.
        List<Checkpoint> list = GetOrderedCheckpoints();


        for (int i = 0; i < list.Count; i++)
        {
            Checkpoint check = list[i];

            // Fire everything before the checkpoint we are going to restart at to
            // properly burn down the level.
            if (check.m_index <= m_startAtCheckpointIndex)
            {
                // Finalizing marks restorers and their cause-and-effect systems complete and
                // inactive, so puzzles already solved before the saved checkpoint stay solved.
                for (int j = 0; j < check.m_finalizeObjects.Length; ++j)
                {
                    RestoreSupport rs = check.m_finalizeObjects[j];
                    if (rs != null)
                    {
                        CauseAndEffectSystem ces = rs.GetComponent<CauseAndEffectSystem>();

                        if (ces != null)
                        {
                            ces.IsActive = false;
                            ces.IsComplete = true;
                        }

                        rs.IsComplete = true;
                    }
                }

                // Only the flag is set here; the objects are actually deleted by the next
                // RespawnPlayers.
                if (check.m_markAsDeleteOnRespawn != null)
                {
                    for (int j = 0; j < check.m_markAsDeleteOnRespawn.Length; j++)
                    {
                        if (check.m_markAsDeleteOnRespawn[j] != null)
                        {
                            check.m_markAsDeleteOnRespawn[j].DeleteOnRespawn = true;
                        }
                    }
                }
            }

            // If its the checkpoint we are restarting at, stop
            if (check.m_index == m_startAtCheckpointIndex)
            {
                // The saved variables are loaded before DoCheckpoint, which commits them as the
                // new baseline.
                if (m_loadedSaveSlot >= 0)
                {
                    // The key is built from the record id stored by HardLoad, matching the
                    // "VariableDatabase_" + id key that HardSave writes.
                    string vdbString = m_gamestateSerializer.LoadString("VariableDatabase_" + m_loadedSaveSlot);
                    VariableDatabase vdb = Game.Acquire<VariableDatabase>();

                    vdb.FromJSON(vdbString);
                    m_loadedSaveSlot = -1;
                }

                // Bring in our values.
                m_startAtCheckpointIndex = -1;

                // Setup for checkpointed restart
                DoCheckpoint(check, null, false);

                // Call any custom setup logic
                check.SetupHardLoad();

                // DoCheckpoint ran with no triggering object, so the swim state is taken from the
                // checkpoint's m_forceSwimming for every spawner.
                for (int j = 0; j < m_spawners.Length; j++)
                {
                    m_spawners[j].m_spawnSwimming = check.m_forceSwimming;
                }

                // Fire the level
                GameObjectSingleton<GamestateManager>.Instance.SetGamestate(GamestateManager.Gamestate.Playing);
                m_dynamicCamera.DynamicSetup();

                // Later checkpoints are never visited, so their objects keep their initial state.
                break;
            }
        }
    }

    /// <summary>
    /// Called when the associated MonoBehaviour is being destroyed.
    /// </summary>
    ///
    /// <remarks>
    /// OnDestroy will only be called on game objects that have previously been active.
    /// </remarks>
    public void OnDestroy()
    {
        // save our playtime
        if (m_gamestateSerializer != null)
        {
            // The play time is stored and committed only when a serializer exists, and
            // SavePlayTime writes only while the timer runs.
            SavePlayTime();
            m_gamestateSerializer.Commit();
        }
    }

    /// <summary>
    /// Runs after every zone load. A gameplay zone is initialised and then either replays the saved
    /// checkpoint or is recorded as an unlocked chapter with a fresh HardSave. The default zone
    /// only clears the pending load and re-enables input. Both paths then start the play timer once
    /// and set v-sync.
    /// </summary>
    public void OnZoneReady(GameEvent evt, GameObject instigator, GameEventArgs args)
    {
        if (!ZoneManager.Instance.InDefaultZone)
        {
            Init();
            // A checkpoint index of 0, which HardSave writes without a checkpoint, falls to the
            // fresh-start branch below.
            if (m_startAtCheckpointIndex > 0)
            {
                LoadLatestCheckpoint();
            }
            else
            {
                // Clear m_startAtCheckpoint to be safe.
                m_startAtCheckpointIndex = -1;
                m_currentSaveSlot = -1;

                // When loading in a chapter, always save
                // this chapter.
                ZoneManager zmanager = Game.Acquire<ZoneManager>();
                ChapterUnlocked(zmanager.ActiveZone.ToString());
                // The chapter is unlocked before HardSave, and HardSave commits; the Commit after
                // ResetCameras persists anything written since then.
                HardSave();

                ResetCameras();
                if (m_gamestateSerializer != null)
                {
                    m_gamestateSerializer.Commit();
                }
            }
        }
        else // In default zone - immediately after title sequence.
        {
            m_startAtCheckpointIndex = -1;
            m_currentSaveSlot = -1;
            InputSystem.SetPlayerInputIgnoredPaused(false);
            InputSystem.SetPlayerInputIgnored(false);
            // Only in a demo build, returning to the default zone wipes insight progress.
            if (MIVIRO.Build.DemoBuild)
            {
                ResetInsights();
            }
        }

        // Start keeping track of our playing time.
        if (m_playTimer.IsTiming() == false)
        {
            // The stored total is read only when the timer starts. For example, a stored 120 plus
            // 30 elapsed seconds makes SavePlayTime write 150.
            m_playTime = GetPlayTime();
            if (m_playTime < 0)
            {
                m_playTime = 0;
            }
            m_playTimer.StartTiming();
        }

        // Enable/disable v-sync.
        RenderManager.Instance.ClearVSync();
        // V-sync is cleared on every zone and pushed again only for zones flagged IsScrimshaw.
        Zone zone = ZoneManager.Instance.ActiveZoneObject;
        if (zone.IsScrimshaw)
        {
            RenderManager.Instance.PushVSync();
        }
    }

    /// <summary>
    /// Parses CHAPTERS_UNLOCKED into ids. A missing key is created as an empty string, and entries
    /// that do not parse as positive numbers are dropped: "3,,abc,-2,5" gives ["3","5"]. With no
    /// serializer it returns an empty list.
    /// </summary>
    public List<string> GetUnlockedChapterIds()
    {
        if (m_gamestateSerializer == null)
        {
            Logging.LogError("Serializer is null!");
            return new List<string>();
        }

        // Gets the saved string of unlocked chapters and their data.
        string data = m_gamestateSerializer.LoadString(CHAPTERS_UNLOCKED);
        // Saving the empty value creates the key but does not commit it.
        if (data == null)
        {
            data = string.Empty;
            m_gamestateSerializer.Save(CHAPTERS_UNLOCKED, data);
        }

        // Splits the chapters by a comma so we can get individual chapters.
        List<string> unlockedChapters = new List<string>(data.Split(',')); //separator
        // Remove only takes out the first empty entry; any others fail to parse below and are
        // removed there.
        unlockedChapters.Remove(string.Empty);

        // Checks for proper entries and removes invalid ones (non-positive values).
        string[] chaps = unlockedChapters.ToArray();
        for (int i = 0; i < chaps.Length; i++)
        {
            float parsed = -1f;
            // TryParse sets the output to 0 on failure, so unparseable entries fall under the <= 0
            // test.
            float.TryParse(chaps[i], out parsed);
            if (parsed <= 0)
            {
                unlockedChapters.Remove(chaps[i]);
            }
        }
        return unlockedChapters;
    }

    /// <summary>
    /// Adds the chapter id to the unlocked list with a file-time timestamp if it is new, and
    /// returns whether it was new. Either way it pushes the chapter count and progress stats to the
    /// online service. Nothing is committed here.
    /// </summary>
    public bool ChapterUnlocked(string id)
    {
        if (m_gamestateSerializer == null)
        {
            Logging.LogError("Serializer is null!");
            return false;
        }

        bool isNewChapter = false;
        List<string> unlockedChapters = GetUnlockedChapterIds();
        if (!unlockedChapters.Contains(id))
        {
            unlockedChapters.Add(id);
            // The whole list is joined and saved again, with its order preserved and the new id
            // last.
            m_gamestateSerializer.Save(CHAPTERS_UNLOCKED, string.Join(",", unlockedChapters.ToArray()));
            long time = DateTime.Now.ToFileTime();
            // The timestamp is stored as a string so GetLatestChapterUnlockedIndex can parse it
            // back with long.TryParse.
            m_gamestateSerializer.Save(CHAPTERS_UNLOCKED_ON + id, time + string.Empty);
            isNewChapter = true;
        }

        // Update chapters completed stat.
        SystemServices services = Game.Acquire<SystemServices>();
        if (services != null)
        {
            IOnlineService service = services.OnlineService;
            if (service != null)
            {
                // Stats are sent on every call, including repeats, so they always reflect the
                // stored list.
                service.SetIntStat(Stat.Chapters_Completed, GetTotalChaptersCompleted());
            }
        }

        // Update game progess stat.
        if (services != null)
        {
            IOnlineService service = services.OnlineService;
            if (service != null)
            {
                float progress = GetTotalChapterPercentageUnlocked();
                // The progress stat is a percentage: 3 of 12 playable chapters gives 0.25, sent as
                // 25.
                service.SetFloatStat(Stat.Game_Progress, progress * 100f);
            }
            else
            {
                Logging.LogError("Error sending hero stat! " + service);
            }
        }
        else
        {
            Logging.LogError("Error sending hero stat! " + services);
        }

        return isNewChapter;
    }

    /// <summary>
    /// Same parsing as GetUnlockedChapterIds, applied to INSIGHTS_UNLOCKED: a missing key is
    /// created empty, and entries that are not positive numbers are dropped.
    /// </summary>
    public List<string> GetUnlockedInsightIds()
    {
        if (m_gamestateSerializer == null)
        {
            Logging.LogError("Serializer is null!");
            return new List<string>();
        }

        // Gets the saved string of unlocked insights and their data.
        string data = m_gamestateSerializer.LoadString(INSIGHTS_UNLOCKED);
        if (data == null)
        {
            data = string.Empty;
            m_gamestateSerializer.Save(INSIGHTS_UNLOCKED, data);
        }

        // Splits the insights by a comma so we can get individual insights.
        List<string> unlockedInsights = new List<string>(data.Split(',')); //separator
        unlockedInsights.Remove(string.Empty);

        // Checks for proper entries and removes invalid ones (non-positive values).
        string[] insights = unlockedInsights.ToArray();
        for (int i = 0; i < insights.Length; i++)
        {
            float parsed = -1f;
            float.TryParse(insights[i], out parsed);
            if (parsed <= 0)
            {
                unlockedInsights.Remove(insights[i]);
            }
        }
        return unlockedInsights;
    }

    /// <summary>
    /// Builds one record per unlocked insight id, with its unlock time and, for viewed ids, its
    /// saved viewing fraction. A missing or unparseable time becomes 0, and an unviewed insight
    /// keeps the record's default amount.
    /// </summary>
    public List<Insight.UnlockedInsight> GetUnlockedInsights()
    {
        List<Insight.UnlockedInsight> list = new List<Insight.UnlockedInsight>();
        if (m_gamestateSerializer == null)
        {
            Logging.LogError("Serializer is null!");
            return list;
        }

        // This list is the time-sensitive, saved data. We need to populate
        // an entire list of Insights because some need their entry to
        // be there, due to how they are shown in the menu.
        List<string> unlocked = GetUnlockedInsightIds();
        List<string> viewed = GetViewedInsightIds();

        for (int i = 0; i < unlocked.Count; i++)
        {
            string id = unlocked[i];

            Insight.UnlockedInsight u = new Insight.UnlockedInsight();
            u.m_id = id;

            // Gets the saved value of the time at which an insight was seen.
            string timeStr = m_gamestateSerializer.LoadString(INSIGHT_UNLOCKED_ON + id);
            long time = 0;
            // TryParse leaves time at 0 when the key is missing, so such an insight counts as the
            // oldest.
            long.TryParse(timeStr, out time);
            u.m_unlockedOn = time;

            // Checks to see if the insight has been viewed at all - if not, take 0.0f.
            if (viewed.Contains(id))
            {
                // The amount is read only for ids in the viewed list; a stored value that fails to
                // parse gives 0.
                string percentStr = m_gamestateSerializer.LoadString(INSIGHT_AMOUNT_VIEWED + id);
                float viewedPercent = 0f;
                float.TryParse(percentStr, out viewedPercent);
                u.m_amountViewed = viewedPercent;
            }
            list.Add(u);
        }

        return list;
    }

    /// <summary>
    /// Returns the list position of the chapter with the largest stored unlock time; 0 is returned
    /// for an empty list.
    /// </summary>
    public int GetLatestChapterUnlockedIndex(List<string> unlocked)
    {
        long timestamp = -1;
        int index = 0;
        for (int i = 0; i < unlocked.Count; i++)
        {
            string timestampStr = m_gamestateSerializer.LoadString(CHAPTERS_UNLOCKED_ON + unlocked[i]);
            long parsedStamp = 0;
            long.TryParse(timestampStr, out parsedStamp);
            // Only a strictly larger stamp wins, so on ties the earliest position is kept; stamps
            // that are missing parse to 0, which still beats the starting -1.
            if (parsedStamp > timestamp)
            {
                timestamp = parsedStamp;
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// Same selection over UnlockedInsight records using m_unlockedOn: for times [0, 50, 50] it
    /// returns 1, and for an empty list it returns 0.
    /// </summary>
    public int GetLatestInsightUnlockedIndex(List<Insight.UnlockedInsight> unlocked)
    {
        long timestamp = -1;
        int index = 0;
        for (int i = 0; i < unlocked.Count; i++)
        {
            if (unlocked[i].m_unlockedOn > timestamp)
            {
                timestamp = unlocked[i].m_unlockedOn;
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// Returns INSIGHTS_VIEWED split on commas with no validation, unlike the unlocked lists; a
    /// null or empty value gives an empty list.
    /// </summary>
    public List<string> GetViewedInsightIds()
    {
        if (m_gamestateSerializer == null)
        {
            Logging.LogError("Serializer is null!");
            return new List<string>();
        }

        // Gets the saved string of viewed insights and their data.
        string data = m_gamestateSerializer.LoadString(INSIGHTS_VIEWED);
        if (string.IsNullOrEmpty(data))
        {
            return new List<string>();
        }

        // Splits the insights by a comma so we can get individual insights.
        return new List<string>(data.Split(',')); //separator
    }

    /// <summary>
    /// Unlocks an insight id that appears in the Insight.Insights catalog; unknown ids return
    /// false. It returns true when the id was newly added, or when forceLatest restamps an id that
    /// is already unlocked. forceOld writes a time of 0. Only a new unlock updates the online stat.
    /// Nothing is committed.
    /// </summary>
    public bool InsightUnlocked(string id, bool forceLatest = false, bool forceOld = false)
    {
        bool v = false;
        List<Insight.InsightEntry> insights = Insight.Insights;
        // Linear search of the static catalog; the first matching m_id validates the id.
        for (int i = 0; i < insights.Count; i++)
        {
            if (insights[i].m_id == id)
            {
                v = true;
                break;
            }
        }
        if (!v)
            return false; // Presented an invalid unlockable

        List<string> unlocked = GetUnlockedInsightIds();
        // Whether the id was present decides both the list write and whether the stat is updated
        // below.
        bool contains = unlocked.Contains(id);
        if (!contains)
        {
            unlocked.Add(id);
            if (m_gamestateSerializer != null)
            {
                m_gamestateSerializer.Save(INSIGHTS_UNLOCKED, string.Join(",", unlocked.ToArray()));
            }
            else
            {
                Logging.LogError("Serializer is null: Can't save latest insight");
            }
        }
        // Example: an id already unlocked with forceLatest true saves the unchanged list again,
        // stamps the current time, skips the stat and returns true.
        if (!contains || forceLatest)
        {
            if (m_gamestateSerializer != null)
            {
                m_gamestateSerializer.Save(INSIGHTS_UNLOCKED, string.Join(",", unlocked.ToArray()));
                long time = DateTime.Now.ToFileTime();
                if (forceOld)
                {
                    // A time of 0 makes the insight lose every comparison in
                    // GetLatestInsightUnlockedIndex.
                    time = 0;
                }
                m_gamestateSerializer.Save(INSIGHT_UNLOCKED_ON + id, time + string.Empty);
            }
            else
            {
                Logging.LogError("Serializer is null: Can't save latest insight unlock time");
            }
            // The stat counts the records that GetUnlockedInsights returns, which already include
            // this id.
            if (!contains)
            {
                SystemServices services = Game.Acquire<SystemServices>();
                if (services != null)
                {
                    IOnlineService service = services.OnlineService;
                    if (service != null)
                    {
                        List<Insight.UnlockedInsight> u = GetUnlockedInsights();
                        service.SetIntStat(Stat.Insights_Unlocked, u.Count);
                    }
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Records that an insight was viewed and keeps the highest fraction seen so far, then checks
    /// the all-watched achievement and commits. It does nothing without a serializer.
    /// </summary>
    public void InsightViewed(string id, float percentage)
    {
        if (m_gamestateSerializer == null)
        {
            return;
        }

        // First, check if we've viewed it at all - we should have.
        List<string> viewed = GetViewedInsightIds();
        // The id is added to the viewed list only once, and the online stat is the size of that
        // list.
        if (!viewed.Contains(id))
        {
            viewed.Add(id);
            m_gamestateSerializer.Save(INSIGHTS_VIEWED, string.Join(",", viewed.ToArray()));

            // Update insights viewed stat.
            SystemServices services = Game.Acquire<SystemServices>();
            if (services != null)
            {
                IOnlineService service = services.OnlineService;
                if (service != null)
                {
                    service.SetIntStat(Stat.Insights_Watched, viewed.Count);
                }
            }
        }

        // This is the new percent, as opposed to the total watched. Only save it if it's larger than the last
        // amount seen.

        float lastPercentage = m_gamestateSerializer.LoadFloat(INSIGHT_AMOUNT_VIEWED + id);
        // A smaller fraction never overwrites a larger one, so rewatching part of an insight does
        // not lower its progress.
        if (percentage > lastPercentage)
        {
            m_gamestateSerializer.Save(INSIGHT_AMOUNT_VIEWED + id, percentage);
        }

        // Update the achievement of watching them all if we need to.
        float totalPercentage = GetTotalInsightPercentageWatched();

        // NOTE: We need to use some value that is sort of close to,
        // but not quite 1.0, due to the fact that the numbers stored in the gamestate will
        // trucate the percentages, due to the digit size restrictions.
        if (totalPercentage >= 0.99f)
        {
            SystemServices services = Game.Acquire<SystemServices>();
            if (services != null)
            {
                IOnlineService service = services.OnlineService;
                if (service != null)
                {
                    service.SetAchievement(Achievement.Insights_All);
                }
            }
        }

        // Unlike the unlock methods, this commits straight away.
        m_gamestateSerializer.Commit();
    }

    // Convenience search function
    public Insight.InsightEntry GetInsight(string id)
    {
        // Returns the catalog entry whose m_id equals the id, or null when none matches.
        List<Insight.InsightEntry> v = Insight.Insights;
        for (int i = 0; i < v.Count; i++)
        {
            Insight.InsightEntry entry = v[i];
            if (id == entry.m_id)
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// Compares counts only, so it is true when more ids are unlocked than viewed.
    /// </summary>
    public bool HasUnviewedInsights()
    {
        // Gets our unlocked/viewed array lengths and compares them.
        List<string> unlocked = GetUnlockedInsightIds();
        List<string> viewed = GetViewedInsightIds();
        return unlocked.Count > viewed.Count;
    }

    /// <summary>
    /// Unlocked count minus viewed count; the viewed list is not validated, so this can be 0 or
    /// negative when viewed ids are not among the unlocked ones.
    /// </summary>
    public int GetUnviewedInsightCount()
    {
        List<string> unlocked = GetUnlockedInsightIds();
        List<string> viewed = GetViewedInsightIds();
        return (unlocked.Count - viewed.Count);
    }

    /// <summary>
    /// Deletes the per-insight keys for viewed ids, then both lists; unlock times of insights that
    /// were never viewed are not deleted. Nothing is committed here.
    /// </summary>
    public void ResetInsights()
    {
        // Gets our viewed insights list so we around the deleting that needs to happen.
        List<string> viewed = GetViewedInsightIds();
        for (int i = 0; i < viewed.Count; i++)
        {
            string id = viewed[i];
            m_gamestateSerializer.DeleteKey(INSIGHT_AMOUNT_VIEWED + id);
            m_gamestateSerializer.DeleteKey(INSIGHT_UNLOCKED_ON + id);
        }

        m_gamestateSerializer.DeleteKey(INSIGHTS_VIEWED);
        m_gamestateSerializer.DeleteKey(INSIGHTS_UNLOCKED);
    }

    /// <summary>
    /// Calls InsightUnlocked for every catalog entry, so already unlocked ones keep their times and
    /// each new one updates the stat.
    /// </summary>
    public void UnlockAllInsights()
    {
        List<Insight.InsightEntry> entries = Insight.Insights;
        for (int i = 0; i < entries.Count; i++)
        {
            Insight.InsightEntry entry = entries[i];
            InsightUnlocked(entry.m_id);
        }
    }

    /// <summary>
    /// Deletes every chapter's unlock time and then the list itself, without committing.
    /// </summary>
    public void ResetChapters()
    {
        // Gets our viewed chapters list so we around the deleting that needs to happen.
        List<string> unlocked = GetUnlockedChapterIds();
        for (int i = 0; i < unlocked.Count; i++)
        {
            string id = unlocked[i];
            m_gamestateSerializer.DeleteKey(CHAPTERS_UNLOCKED_ON + id);
        }

        m_gamestateSerializer.DeleteKey(CHAPTERS_UNLOCKED);
    }

    /// <summary>
    /// Unlocks every level's m_id, playable or not, through ChapterUnlocked, so stats are pushed
    /// once per level.
    /// </summary>
    public void UnlockAllChapters()
    {
        ZoneManager mgr = Game.Acquire<ZoneManager>();
        List<ZoneManager.SceneEntry> entries = mgr.Levels;
        for (int i = 0; i < entries.Count; i++)
        {
            ZoneManager.SceneEntry entry = entries[i];
            ChapterUnlocked(entry.m_id.ToString());
        }
    }

    /// <summary>
    /// True only when more than one chapter id is stored; without a serializer it logs an error and
    /// returns false.
    /// </summary>
    public bool HasSaveGame()
    {
        if (m_gamestateSerializer == null)
        {
            Logging.LogError("Serializer is null!");
            return false;
        }
        // We always have one chapter unlocked.
        return (GetUnlockedChapterIds().Count > 1);
    }

    /// <summary>
    /// Clears everything in the store and commits straight away.
    /// </summary>
    public void ResetAllSavedData()
    {
        if (m_gamestateSerializer == null)
        {
            Logging.LogError("Serializer is null!");
            return;
        }
        m_gamestateSerializer.Reset();
        m_gamestateSerializer.Commit();
    }

    /// <summary>
    /// Writes the stored total plus the timer's elapsed time, with negative elapsed clamped to 0.
    /// It does nothing when no serializer exists or the timer was never started, and it does not
    /// commit.
    /// </summary>
    public void SavePlayTime()
    {
        if (m_gamestateSerializer != null && m_playTimer.IsTiming())
        {
            //player may never have entered the game and thus not be timing
            float time = m_playTimer.GetElapsed() > 0 ? m_playTimer.GetElapsed() : 0;
            m_gamestateSerializer.Save(TIME_PLAYED, time + m_playTime);
        }
    }

    /// <summary>
    /// Returns the TIME_PLAYED value from the store, or 0 with an error logged when no serializer
    /// exists.
    /// </summary>
    public float GetPlayTime()
    {
        if (m_gamestateSerializer == null)
        {
            Logging.LogError("Serializer is null!");
            return 0f;
        }

        return m_gamestateSerializer.LoadFloat(TIME_PLAYED);
    }

    /// <summary>
    /// Fraction of the whole catalog that has been viewed: unlocked insights with a viewing
    /// fraction above 0.001 are counted and divided by the catalog size. 9 viewed of 10 gives 0.9.
    /// With an empty catalog the float division gives NaN.
    /// </summary>
    public float GetTotalInsightPercentageWatched()
    {
        List<Insight.InsightEntry> insights = Insight.Insights;
        int totalInsights = insights.Count;

        List<Insight.UnlockedInsight> unlocked = GetUnlockedInsights();
        int amountViewed = 0;
        for (int i = 0; i < unlocked.Count; i++)
        {
            Insight.UnlockedInsight u = unlocked[i];
            // The 0.001 threshold counts any insight that was started at all as watched.
            if (u.m_amountViewed > 0.001f)
            {
                amountViewed += 1;
            }
        }

        float fi = (float)amountViewed;
        float ti = (float)totalInsights;
        // Returning a fraction lets InsightViewed compare it with 0.99 rather than requiring
        // exactly 1.
        return fi / ti;
    }

    /// <summary>
    /// Fraction of playable levels whose m_id appears in the unlocked chapter list; non-playable
    /// levels are skipped. Example: 3 of 12 gives 0.25. With no playable levels the result is NaN,
    /// since NaN &gt; 1 is false and passes through.
    /// </summary>
    public float GetTotalChapterPercentageUnlocked()
    {
        ZoneManager mgr = Game.Acquire<ZoneManager>();

        List<ZoneManager.SceneEntry> entries = mgr.Levels;
        List<string> unlocked = GetUnlockedChapterIds();

        int amountUnlocked = 0;
        int playableChapters = 0;

        for (int i = 0; i < entries.Count; i++)
        {
            if (entries[i].m_playable == true)
            {
                ++playableChapters;
                for (int j = 0; j < unlocked.Count; j++)
                {
                    // Each unlocked id is parsed with int.Parse, and the first match counts the
                    // level once, even if the list has duplicates.
                    if (int.Parse(unlocked[j]) == entries[i].m_id)
                    {
                        amountUnlocked += 1;
                        break;
                    }
                }
            }
        }

        float unlock = (float)amountUnlocked;
        float chapters = (float)playableChapters;
        float ret = unlock / chapters;
        // Keeps the result at or below 1.
        return ret > 1 ? 1 : ret;
    }

    /// <summary>
    /// Gets the total number of chapters the player has completed.
    /// </summary>
    /// <returns>Total number of chapters completed.</returns>
    public int GetTotalChaptersCompleted()
    {
        ZoneManager mgr = Game.Acquire<ZoneManager>();

        List<ZoneManager.SceneEntry> entries = mgr.Levels;
        List<string> unlocked = GetUnlockedChapterIds();

        int amountUnlocked = 0;
        int playableChapters = 0;

        // Uses the same matching as GetTotalChapterPercentageUnlocked, returning the count instead
        // of the fraction.
        for (int i = 0; i < entries.Count; i++)
        {
            if (entries[i].m_playable == true)
            {
                ++playableChapters;
                for (int j = 0; j < unlocked.Count; j++)
                {
                    if (int.Parse(unlocked[j]) == entries[i].m_id)
                    {
                        amountUnlocked += 1;
                        break;
                    }
                }
            }
        }
        return amountUnlocked;
    }

    /// <summary>
    /// Count of records built by GetUnlockedInsights, which is one per valid unlocked id.
    /// </summary>
    public int GetTotalInsightsUnlocked()
    {
        List<Insight.UnlockedInsight> totalUnlocked = GetUnlockedInsights();
        return totalUnlocked.Count;
    }

    /// <summary>
    /// Returns the comma-split insight ids of the level whose m_index equals chapterId; it returns
    /// null when no level matches or the level lists no insights.
    /// </summary>
    public List<string> GetInsightsInChapter(int chapterId)
    {
        List<ZoneManager.SceneEntry> entries = ZoneManager.Instance.Levels;
        ZoneManager.SceneEntry zone = null;
        for (int i = 0; i < entries.Count; i++)
        {
            // The lookup is by m_index, not by m_id as elsewhere in this class.
            if (entries[i].m_index == chapterId)
            {
                zone = entries[i];
                break;
            }
        }
        if (zone == null || string.IsNullOrEmpty(zone.m_insightsContained))
        {
            return null;
        }
        List<string> insights = new List<string>();
        insights.AddRange(zone.m_insightsContained.Split(','));
        return insights;
    }

    /// <summary>
    /// Orders checkpoints by ascending m_index for GetOrderedCheckpoints.
    /// </summary>
    public class CheckpointCompare : Comparer<Checkpoint>
    {
        public override int Compare(Checkpoint a, Checkpoint b)
        {
            // Two different checkpoints with the same index log a warning and compare as equal; a
            // checkpoint compared with itself reaches the final branch and returns 0 without a
            // warning.
            if (a != b && a.m_index == b.m_index)
            {
                Logging.LogWarning("Checkpoints " + a.gameObject.name + " and " + b.gameObject.name + " have the same index!");
                return 0;
            }

            // Example: indexes 2 and 5 return -1 for (2, 5) and 1 for (5, 2).
            if (a.m_index > b.m_index)
            {
                return 1;
            }
            else if (a.m_index < b.m_index)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }
}
