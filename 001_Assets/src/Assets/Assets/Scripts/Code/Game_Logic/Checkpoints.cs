/*
 * Records player progress at trigger points. When a checkpoint with a higher index than the last
 * one is reached, it becomes the SaveLoadManager's current checkpoint. It then applies forced
 * variable-database values, marks its listed objects complete or delete-on-respawn, lets its
 * listed cause-and-effect systems evaluate once, and may queue a hard save for LateUpdate. Setup
 * caches the UUIDs of all referenced objects, so UpdateReferences can point at fresh instances
 * after RestoreSupport recreates them. DoCheckpointSpawn and SetupHardLoad reapply the
 * checkpoint's respawn and hard-load state.
 */
using UnityEngine;
using System.Collections.Generic;

public class Checkpoint : MonoBehaviour {
    /// <summary>
    /// Static, so every checkpoint shares it. It holds the UUID of the last checkpoint reached,
    /// which lets UpdateReferences recognise a recreated copy of that checkpoint.
    /// </summary>
    private static string m_uuid;
	public Transform m_respawnPoint;
    public Transform m_respawnCompanionPoint;
    public CurrentDirection m_direction;

	public RestoreSupport[] m_finalizeObjects;
	public UniqueObject[] m_markAsDeleteOnRespawn;
	public CauseAndEffectSystem[] m_updatedCES;

    /// <summary>
    /// These arrays run parallel to the public arrays, index for index. A slot stays null where the
    /// reference was null or had no UniqueObject.
    /// </summary>
    string[] m_markAsDeleteOnRespawnUUIDs;
    string[] m_finalizeObjectsUUIDs;
    string[] m_updatedCESUUIDs;

    /// <summary>
    /// The two flags choose when a value is written. With neither flag set, it is written when the
    /// checkpoint is reached. With only m_setOnRespawn set, it is written in DoCheckpointSpawn.
    /// With m_setOnHardLoad set, it is written in SetupHardLoad whatever m_setOnRespawn says. So a
    /// record with both flags true is written only on a hard load.
    /// </summary>
    [System.Serializable]
    public class VarDBRecord 
    {
        public string m_varName;
        public string m_varValue;
        public bool m_setOnRespawn;
        public bool m_setOnHardLoad;
    }

    public VarDBRecord[] m_forceDbValues;

    public Light m_directionalLight;
    /// <summary>
    /// Progress order. Suppose the last checkpoint has index 3: reaching index 3 or 2 does nothing,
    /// and reaching index 4 proceeds.
    /// </summary>
    public int m_index = 0;
	public bool m_hardSave;
    public bool m_updatePlayerCopy = false;

    /// <summary>
    /// DoCheckpoint sets this flag and LateUpdate clears it, so the hard save runs after this
    /// frame's Update work.
    /// </summary>
    bool m_doSave = false;
    public bool m_forceSwimming = false;

    public delegate void CheckpointHandler(Checkpoint ckpt);
    public CheckpointHandler CheckpointOccurred;

    PlayerSpawner[] m_spawners;

    /// <summary>
    /// Must run before UpdateReferences, which reads the UUID arrays built here. It gives this
    /// checkpoint a UniqueObject with a new UUID if it lacks one. It also needs ZoneManager to have
    /// an active zone.
    /// </summary>
    public void Setup() {
        UniqueObject uobj = GetComponent<UniqueObject>();
        if (uobj == null) {
            uobj = gameObject.AddComponent<UniqueObject>();
            uobj.GenerateUUID();
        }

        m_markAsDeleteOnRespawnUUIDs = new string[m_markAsDeleteOnRespawn.Length];
        for (int i = 0; i < m_markAsDeleteOnRespawnUUIDs.Length; i++) {
            if (m_markAsDeleteOnRespawn[i] != null) {
                m_markAsDeleteOnRespawnUUIDs[i] = m_markAsDeleteOnRespawn[i].UUID;
            }
        }

        m_finalizeObjectsUUIDs = new string[m_finalizeObjects.Length];
        for (int i = 0; i < m_finalizeObjectsUUIDs.Length; i++) {
            if (m_finalizeObjects[i] == null) {
                Logging.LogWarning("Null restore support object in checkpoint " + gameObject.name + ".  Did you mean to finalize an object?");
                continue;
            }
            else {
                UniqueObject uObj = m_finalizeObjects[i].GetComponent<UniqueObject>();
                if (uObj != null) {
                    m_finalizeObjectsUUIDs[i] = uObj.UUID;
                }
                else {
                    Logging.LogError("Cannot finalize " + m_finalizeObjects[i].gameObject.name + ": Missing UniqueObject component");
                }
            }
        }

        m_updatedCESUUIDs = new string[m_updatedCES.Length];
        for (int i = 0; i < m_updatedCESUUIDs.Length; i++) {
            if (m_updatedCES[i] != null) {                
                UniqueObject uObj = m_updatedCES[i].GetComponent<UniqueObject>();
                if (uObj != null) {
                    m_updatedCESUUIDs[i] = uObj.UUID;
                }
                else {
                    Logging.LogError("Cannot map " + m_updatedCES[i].gameObject.name + ": Missing UniqueObject component");
                }
            }
        }

        Zone zone = ZoneManager.Instance.ActiveZoneObject;
        m_spawners = zone.GetComponentsInChildren<PlayerSpawner>();
    }

    public void DoCheckpoint(GameObject triggeringObject) {
        SaveLoadManager savemanager = Game.AcquireComponent<SaveLoadManager>();

        //triggering the same checkpoint
        if (!savemanager) return;
        Checkpoint last = savemanager.m_checkpoint;
        // Stops when the new index is not higher than the last one, which also covers reaching the
        // same checkpoint again.
        if (last && m_index <= last.m_index) return;

        //save last checkpoint id //save this checkpoint
        savemanager.m_checkpoint = this;

        // m_checkpoint is this object here, so the UUID stored is this checkpoint's own.
        UniqueObject uobj = savemanager.m_checkpoint.GetComponent<UniqueObject>();
        if (uobj != null) {
            m_uuid = uobj.UUID;
        }
        else {
            Logging.LogError("Checkpoint " + gameObject.name + " is missing a UniqueObject component.  It may not restore properly");
        }
        // IN CASE SOMEHOW THE CHARACTER IS DEAD, DO NOT LET THE CHECKPOINT MARK THE BLOCK BOX AS "COMPLETE"
        PlayerHealthManager phm = Game.AcquireComponent<PlayerHealthManager>();
        // This check runs after m_checkpoint and m_uuid are already set. A dead player therefore
        // still moves the checkpoint forward, but skips forced values, saving, finalization and
        // the UI notice.
        if (phm != null && phm.CurrentHealth <= 0) {
          Debug.LogError("Can't checkpoint dead player!");
          return;
        }

        // A checkpoint with no respawn transforms falls back to its own transform, and the
        // companion falls back to the player's point. These fields keep the fallbacks afterwards.
        if (m_respawnPoint == null)
            m_respawnPoint = gameObject.transform;

        if (m_respawnCompanionPoint == null)
            m_respawnCompanionPoint = m_respawnPoint;

        // Set all the variables that are to be respawned.
        VariableDatabase vardb = Game.Acquire<VariableDatabase>();
        // Writes only the records with neither flag set.
        if (m_forceDbValues != null) {
            foreach (VarDBRecord record in m_forceDbValues) {
                if (record != null) {
                    if (!record.m_setOnRespawn && !record.m_setOnHardLoad) {
                        vardb.Set(record.m_varName, record.m_varValue, false);
                    }
                }
            }
        }

        if (savemanager) {
            savemanager.DoCheckpoint(this, triggeringObject, m_updatePlayerCopy);
            savemanager.SaveLight(m_directionalLight);
        }


        /// set the devious logic
        foreach (RestoreSupport rs in m_finalizeObjects) {
            if (rs == null){
                Logging.LogWarning("[CHECKPOINT] restore support object in finalize objects list is NULL!");
                continue;
            }
            // Each finalized object is turned off and marked complete, together with any
            // CauseAndEffectSystem on it.
            CauseAndEffectSystem ces = rs.GetComponent<CauseAndEffectSystem>();
            if (ces != null) {
                ces.IsActive = false;
                ces.IsComplete = true;
            }
            rs.IsComplete = true;
        }

        // These objects are only flagged here. Deleting them happens elsewhere, when the player
        // respawns.
        foreach (UniqueObject uObj in m_markAsDeleteOnRespawn) {
            if (uObj != null) {
                uObj.DeleteOnRespawn = true;
            }
        }

		//tell the CauseAndEffectSystems to check for new evidence
        List<CauseAndEffectSystem> activeList = new List<CauseAndEffectSystem>();
		// Inactive systems are switched on for a moment and remembered in activeList. Systems that
		// were already active are left as they are.
		foreach (CauseAndEffectSystem tmp in m_updatedCES)
		{
			if (tmp != null && !tmp.IsActive)
            {
                tmp.IsActive = true;
                activeList.Add(tmp);
            }
		}

        // Handlers run after the temporary activation and before the systems update, so they see
        // them active.
        if (CheckpointOccurred != null) {
            CheckpointOccurred(this);
        }

		// Each listed system evaluates once, including ones that were briefly activated.
		foreach (CauseAndEffectSystem tmp in m_updatedCES)
		{
			if (tmp != null) 
            {
                tmp.Update();
			}
		}

        // Only the systems switched on above are turned off again, so each one ends in its earlier
        // inactive state.
        foreach (CauseAndEffectSystem tmp in activeList)
        {
			if (tmp != null) {
                tmp.IsActive = false;
			}
		}

        UIManager uiman = Game.AcquireComponent<UIManager>();
        if (null != uiman)
        {
            uiman.OnSave(m_hardSave);
        }

        var gsm = GameObjectSingleton<GamestateManager>.Instance;


        var currentGS = gsm.GetGamestate();

        // A hard save is queued only for hard-save checkpoints, and only while the game state is
        // Playing.
        if (m_hardSave && last != savemanager.m_checkpoint && currentGS == GamestateManager.Gamestate.Playing) {
            m_doSave = true;
        }
    }

    /// <summary>
    /// Hands the hard save to the SaveLoadManager, then clears the flag so it runs once per
    /// request.
    /// </summary>
    void LateUpdate() {
        if (m_doSave) {
            var manager = Game.AcquireComponent<SaveLoadManager>();
            manager.HardSave(this);
            m_doSave = false;
        }
    }

	/// <summary>
	/// Swaps each cached UUID for the component on the object that now carries it. A slot whose
	/// UUID no longer resolves keeps its old reference.
	/// </summary>
	public void UpdateReferences() {
		if (m_markAsDeleteOnRespawnUUIDs == null) {
            Logging.LogWarning("'Items marked to be deleted' list was null in checkpoint " + gameObject.name);
		}
		else {
		for (int i = 0; i < m_markAsDeleteOnRespawnUUIDs.Length; i++) {
			if (m_markAsDeleteOnRespawnUUIDs[i] != null)
            {
				GameObject obj = RestoreSupport.GetUniqueGameObject(m_markAsDeleteOnRespawnUUIDs[i]);
				if (obj != null)
                {
					UniqueObject unique = obj.GetComponent<UniqueObject>();
					if (unique != null)
                    {
						m_markAsDeleteOnRespawn[i] = unique;
					}
				}
			}
		}
		}

        if (m_finalizeObjectsUUIDs != null) {
            for (int i = 0; i < m_finalizeObjectsUUIDs.Length; i++) {
                // Empty slots include the ones Setup left blank because the object had no
                // UniqueObject.
                if (string.IsNullOrEmpty(m_finalizeObjectsUUIDs[i])) {
                    Logging.LogWarning("Empty UUID reference in " + gameObject.name);
                    continue;
                }

                GameObject obj = RestoreSupport.GetUniqueGameObject(m_finalizeObjectsUUIDs[i]);
                if (obj != null) {
                    RestoreSupport rs = obj.GetComponent<RestoreSupport>();
                    if (rs != null) {
                        m_finalizeObjects[i] = rs;
                    }
                }
            }
        }

		if (m_updatedCESUUIDs != null) {
			for (int i = 0; i < m_updatedCESUUIDs.Length; i++)
            {
				if (m_updatedCESUUIDs[i] != null)
                {
					GameObject obj = RestoreSupport.GetUniqueGameObject(m_updatedCESUUIDs[i]);
					if (obj != null)
                    {
						UniqueObject unique = obj.GetComponent<UniqueObject>();
						if (unique != null)
                        {
							m_updatedCES[i] = unique.GetComponent<CauseAndEffectSystem>();
						}
					}
				}
			}
		}


        UniqueObject uObj = GetComponent<UniqueObject>();
        // A match means this instance is a recreated copy of the current checkpoint, so the
        // SaveLoadManager is pointed at it.
        if (uObj != null && !string.IsNullOrEmpty(m_uuid) && m_uuid == uObj.UUID) {
            Logging.Log("Current Checkpoint was regenerated due to RestoreSupport.  The reference has been updated.", false);
            SaveLoadManager manager = Game.AcquireComponent<SaveLoadManager>();
            if (manager) {
                manager.m_checkpoint = this;
            }
        }
    }

    /// <summary>
    /// A companion uses its own point when one is set. Every other case uses m_respawnPoint, or
    /// this object's position if that is null. Example: a companion with neither point set gets
    /// transform.position.
    /// </summary>
    public Vector3 GetRespawnPoint(ActorType type) {
        if (type == ActorType.Companion) {
            if (m_respawnCompanionPoint != null) {
                return m_respawnCompanionPoint.position;
            }
        }

        if (m_respawnPoint == null) {
            return gameObject.transform.position;
        }
        return m_respawnPoint.position;
    }

    /// <summary>
    /// Moves the Girl and Companion spawners in the active zone to this checkpoint's respawn
    /// points, then writes and commits the respawn-only variables. Spawners for other actor types
    /// are not moved.
    /// </summary>
    public void DoCheckpointSpawn() {
        Zone zone = ZoneManager.Instance.ActiveZoneObject;

        m_spawners = zone.GetComponentsInChildren<PlayerSpawner>();

        Vector3 playerPos = transform.position;
        // The companion defaults to the player's position and moves to its own point only when
        // m_respawnCompanionPoint is set.
        Vector3 companionPos = transform.position;
        if (m_respawnPoint != null) {
            playerPos = m_respawnPoint.position;
            companionPos = m_respawnPoint.position;
        }
        if (m_respawnCompanionPoint != null) {
            companionPos = m_respawnCompanionPoint.position;
        }

        for (int i = 0; i < m_spawners.Length; i++) {
            PlayerSpawner spawner = m_spawners[i];
            if (spawner.m_actorType == ActorType.Girl) {
                spawner.transform.position = playerPos;
            }
            else if (spawner.m_actorType == ActorType.Companion) {
                spawner.transform.position = companionPos;
            }
        }

        // Set all the variables that are to be respawned.
        VariableDatabase vardb = Game.Acquire<VariableDatabase>();
        if (m_forceDbValues != null) {
            for (int i = 0; i < m_forceDbValues.Length; i++) {
                VarDBRecord record = m_forceDbValues[i];
                if (record != null) {
                    if (record.m_setOnRespawn && !record.m_setOnHardLoad) {
                        vardb.Set(record.m_varName, record.m_varValue, false);
                    }
                }
            }
        }
        vardb.Commit();
    }

    /// <summary>
    /// Writes and commits every record flagged for hard load, whatever its respawn flag says.
    /// </summary>
    public void SetupHardLoad() {
        // Set all the variables that are to be respawned.
        VariableDatabase vardb = Game.Acquire<VariableDatabase>();
        if (m_forceDbValues != null) {
            foreach (VarDBRecord record in m_forceDbValues) {
                if (record != null) {
                    if (record.m_setOnHardLoad) {
                        vardb.Set(record.m_varName, record.m_varValue, false);
                    }
                }
            }
        }
        vardb.Commit();
    }
}
