/*
 * Keeps a disabled duplicate of a game object and of its related restorable objects, so that a
 * checkpoint reset can destroy the live objects and respawn fresh copies from those duplicates.
 * Init makes the backups, UpdateOriginal keeps their transforms in step with the live objects, and
 * resetToOriginal destroys the live objects and clones new ones, handing the backup references on
 * to the new copy so it can be reset again. A static dictionary shared by all instances maps UUID
 * strings to live game objects. AddUniqueObject and RemapUniqueObjects fill it, and
 * CanRemapInactive keeps backups and objects being destroyed out of it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// checkpointing related
public class RestoreSupport : MonoBehaviour {

    /// <summary>
    /// The disabled backup clone made by Init. It stays null until Init runs, and each reset copy
    /// receives the same reference, so every generation respawns from one backup.
    /// </summary>
    [NonSerialized]
    private GameObject m_original;

    /// <summary>
    /// Name of the live object at backup time. Reset copies are named from this plus " (Reset)", so
    /// suffixes do not pile up over repeated resets.
    /// </summary>
    [NonSerialized]
    private string m_originalName;

    /// <summary>
    /// Objects destroyed and respawned together with this one. Entries may be null, and index i
    /// matches slot i of m_originalRestorable.
    /// </summary>
    [SerializeField]
    public UniqueObject[] m_relatedRestorableObjects;
    /// <summary>
    /// Disabled backup for each related object at the same index. A slot stays null when its
    /// related entry was null.
    /// </summary>
    private UniqueObject[] m_originalRestorable;
    
    // if this object is reparented, there may be objects which should be forgotten as well
    [NonSerialized]
    public UniqueObject[] m_rememberToDestroyIfReparented;
    
    /// <summary>
    /// Set from outside through IsComplete; while it is true, resetToOriginal leaves the object
    /// alone.
    /// </summary>
    private bool m_complete;

    // used to check if an object is a backup or not
    [NonSerialized]
    private bool m_isOriginal;

    /// <summary>
    /// Set by resetToOriginal right after Destroy is requested, so CanRemapInactive can skip this
    /// object while it still exists.
    /// </summary>
    [NonSerialized]
    private bool m_isDestorying;

    /// <summary>
    /// Each UUID keeps only its latest registration because later adds overwrite earlier ones. Only
    /// RemapUniqueObjects clears it.
    /// </summary>
    private static Dictionary<string, GameObject> m_uniqueObjects = new Dictionary<string, GameObject>();

    /// <summary>
    /// Must run on the live object before any reset. A second call does nothing once m_original is
    /// set, and a call on a backup only logs a warning.
    /// </summary>
    public void Init() {
        if (m_isOriginal) {
            Logging.LogWarning("Trying to backup a backup: " + gameObject.name);
            return;
        }

        if (m_original == null) {

            UniqueObject mainUo = GetComponent<UniqueObject>();

            if (mainUo == null) {
                mainUo = gameObject.AddComponent<UniqueObject>();
            }

            // set up backup of checkpoint reference.
            mainUo.GenerateUUID();

            // Sent before cloning, so whatever receivers change on the object is captured in the
            // backup. OnPostCache follows once all backups exist.
            gameObject.BroadcastMessage("OnPreCache", SendMessageOptions.DontRequireReceiver);

            // duplicate the original object.
            m_original = Instantiate(gameObject) as GameObject;

            // Strips rope joints and hides CES task objects on the clone before it is stored.
            HandleSpecialCases(m_original);

            // Copying the parent and local transform places the backup at the same spot in the
            // hierarchy as the live object.
            m_original.transform.parent = gameObject.transform.parent;
            m_original.transform.localPosition = gameObject.transform.localPosition;
            m_original.transform.localRotation = gameObject.transform.localRotation;
            m_original.transform.localScale = gameObject.transform.localScale;

            RestoreSupport theScript = m_original.GetComponent<RestoreSupport>();
            // Marks the clone's component as the backup. Init called on it then only warns, and
            // CanRemapInactive excludes it and all its descendants from the lookup.
            theScript.m_isOriginal = true;

            // The backup is kept inactive in the scene until a reset clones it.
            m_original.SetActive(false);
            m_originalName = gameObject.name;
            m_original.name = gameObject.name + " (Backup)";

            // store related r23 objects (handles, caps, handle panels, etc)
            m_originalRestorable = new UniqueObject[m_relatedRestorableObjects.Length];

            // A null entry leaves its backup slot null; UpdateOriginal and resetToOriginal both
            // read those nulls later.
            for (int i = 0; i < m_relatedRestorableObjects.Length; i++) {
                if (m_relatedRestorableObjects[i] != null) {

                    UniqueObject relatedObjUniqueObj = m_relatedRestorableObjects[i].GetComponent<UniqueObject>();

                    if (relatedObjUniqueObj == null) {
                        relatedObjUniqueObj = m_relatedRestorableObjects[i].gameObject.AddComponent<UniqueObject>();
                    }

                    // This prevents the scene change step where the guid is not in the sharedasset files after a code change.
                    if (string.IsNullOrEmpty(relatedObjUniqueObj.UUID)) {
                        relatedObjUniqueObj.GenerateUUID();
                    }

                    GameObject relatedObj = Instantiate(m_relatedRestorableObjects[i].gameObject) as GameObject;

                    HandleSpecialCases(relatedObj);

                    relatedObj.transform.parent = m_relatedRestorableObjects[i].transform.parent;
                    relatedObj.transform.localPosition = m_relatedRestorableObjects[i].transform.localPosition;
                    
                    relatedObj.SetActive(false);
                    relatedObj.name = m_relatedRestorableObjects[i].name + " (Restored by " + gameObject.name + ")";

                    UniqueObject uo = relatedObj.GetComponent<UniqueObject>();
                    if (uo != null) {
                        // Flags the related backup so CanRemapInactive never registers it in place
                        // of the live related object.
                        uo.IsOriginalReference = true;
                        m_originalRestorable[i] = uo;
                    } else {
                        Logging.LogError("Related restore object " + relatedObj.gameObject.name + " MUST have a UniqueObject component");
                    }
                } else {
                    // this is not an error because we need prefab designers to be able to test without these links
                    Logging.LogWarning("Related object was null on " + gameObject.name);
                }
            }

            gameObject.BroadcastMessage("OnPostCache", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Copies the current local position, rotation and scale of the live object and its related
    /// objects onto the backups, so the next reset respawns them where they now are. Does nothing
    /// before Init has made a backup.
    /// </summary>
    public void UpdateOriginal()
    {
        if (m_original != null)
        {
            m_original.transform.localPosition = transform.localPosition;
            m_original.transform.localRotation = transform.localRotation;
            m_original.transform.localScale = transform.localScale;

            for (int i = 0; i < m_relatedRestorableObjects.Length; i++)
            {
                // Only pairs where both the live object and the backup exist are synced. A missing
                // live object warns, and a missing backup logs an error.
                if (m_originalRestorable[i] != null && m_relatedRestorableObjects[i] != null)
                {
                    m_originalRestorable[i].transform.localPosition = m_relatedRestorableObjects[i].transform.localPosition;
                    m_originalRestorable[i].transform.localRotation = m_relatedRestorableObjects[i].transform.localRotation;
                    m_originalRestorable[i].transform.localScale = m_relatedRestorableObjects[i].transform.localScale;
                }
                else if (m_relatedRestorableObjects[i] == null)
                {
                    Logging.LogWarning("Missing related object reference (index=" + i + ") in: " + m_original.gameObject.name);
                }
                else
                {
                    Logging.LogError("Can't find original related object (index=" + i + ") for " + m_relatedRestorableObjects[i].UUID);
                }
            }
        }
    }

    /// <summary>
    /// Returns early without change, in this order, when DeleteOnRespawn is set, IsComplete is
    /// true, the CES rules below apply, or no backup exists. Otherwise it destroys this object and
    /// its related objects and spawns replacements from the backups.
    /// </summary>
    public void resetToOriginal() {
        

        // This is where you'd check if its supposed to respawn
        CauseAndEffectSystem ces = gameObject.GetComponent<CauseAndEffectSystem>();
        if (ces == null) {
            // Falls back to a CES found among the children when none is on this object itself.
            ces = gameObject.GetComponentInChildren<CauseAndEffectSystem>();
        }

        UniqueObject uo = GetComponent<UniqueObject>();
        
        if (uo != null)
        {
            if (uo.DeleteOnRespawn)
                return;
        }
        else
        {
            Logging.LogWarning(gameObject.name + " is missing a UniqueObject component.");
        }

        // if this object has a CES and is destroyed upon checkpointing/task completion
        if (IsComplete) {
            return;
        }

        if (ces != null) {
            // With m_finalizeOnCheckpoint the object is kept once its CES is checkpointed; without
            // it, the object is kept once the CES is complete.
            if (ces.m_finalizeOnCheckpoint && ces.IsCheckpointed) {
                return;
            }

            if (!ces.m_finalizeOnCheckpoint && ces.IsComplete) {
                return;
            }
        }

        if (m_original == null) {
            Logging.LogWarning("Tried to restore null object: " + m_originalName + " in " + gameObject.name);
            return;
        }

        // Mark this object and all its descendatns as in the process of being destroyed.
        UniqueObject uO = gameObject.GetComponent<UniqueObject>();
        // IsDeleting is set before Destroy. Because CanRemapInactive walks up through parents,
        // this excludes the object and every descendant from the lookup.
        if (uO != null) {
            uO.IsDeleting = true;
        }

        // Extra objects tied to this one are destroyed along with it.
        foreach (UniqueObject ro in m_rememberToDestroyIfReparented) {
            if (ro != null) {
                ro.IsDeleting = true;
                Destroy(ro.gameObject);
            }
        }

        // Deactivating at once keeps the object out of play while Unity's deferred Destroy is
        // still pending.
        gameObject.SetActive(false);
        Destroy(gameObject);
        m_isDestorying = true;

        // spawn new copy of object.
        GameObject resetObject = Instantiate(m_original) as GameObject;
        // The reset clone gets the same joint and task handling as the backups did.
        HandleSpecialCases(resetObject);

        resetObject.transform.parent = m_original.transform.parent;

        // Backup reference and name are handed to the new copy so it can be reset again.
        // m_isOriginal is cleared so it is not treated as a backup.
        resetObject.GetComponent<RestoreSupport>().m_original = m_original;
        resetObject.GetComponent<RestoreSupport>().m_originalName = m_originalName;
        resetObject.GetComponent<RestoreSupport>().m_isOriginal = false;

        resetObject.name = m_originalName + " (Reset)";
        resetObject.transform.localPosition = m_original.transform.localPosition;
        resetObject.transform.localRotation = m_original.transform.localRotation;
        resetObject.transform.localScale = m_original.transform.localScale;

        // Activated only after its parent and transform match the backup.
        resetObject.SetActive(true);

        // remap the clone to the unique objects lookup
        AddUniqueObject(resetObject.GetComponent<UniqueObject>());

        // Fresh arrays are built for the new copy; slots whose backup is missing stay null in
        // them.
        if (m_originalRestorable != null && m_relatedRestorableObjects != null) {
            resetObject.GetComponent<RestoreSupport>().m_relatedRestorableObjects 
                = new UniqueObject[m_relatedRestorableObjects.Length];
            resetObject.GetComponent<RestoreSupport>().m_originalRestorable
                = new UniqueObject[m_relatedRestorableObjects.Length];

            for (int i = 0; i < m_relatedRestorableObjects.Length; i++) {
                if (m_originalRestorable[i] == null) {
                    if (m_relatedRestorableObjects[i] == null) {
                        Logging.LogWarning("Missing related restorable object in " + gameObject.name);

                    } else {
                        Logging.LogError("Missing original object for: " + m_relatedRestorableObjects[i].name);
                    }
                } else {
                    // The old live related object is flagged, disabled and destroyed, for the same
                    // reasons as the main object above.
                    if (m_relatedRestorableObjects[i] != null) {
                        m_relatedRestorableObjects[i].IsDeleting = true;
                        m_relatedRestorableObjects[i].gameObject.SetActive(false);
                        Destroy(m_relatedRestorableObjects[i].gameObject);
                    }

                    GameObject relatedRestoredObject = Instantiate(m_originalRestorable[i].gameObject) as GameObject;
                    // The clone carries over the backup's IsOriginalReference flag, so it is
                    // cleared; otherwise CanRemapInactive would never register the new object.
                    relatedRestoredObject.GetComponent<UniqueObject>().IsOriginalReference = false;
                    relatedRestoredObject.transform.parent = m_originalRestorable[i].transform.parent;
                    relatedRestoredObject.transform.localPosition = m_originalRestorable[i].transform.localPosition;
                    relatedRestoredObject.transform.localRotation = m_originalRestorable[i].transform.localRotation;
                    relatedRestoredObject.transform.localScale = m_originalRestorable[i].transform.localScale;
                    relatedRestoredObject.SetActive(true);

                    // The new copy shares the same related backup, so later resets respawn from it
                    // again.
                    resetObject.GetComponent<RestoreSupport>().m_originalRestorable[i] = m_originalRestorable[i];
                    resetObject.GetComponent<RestoreSupport>().m_relatedRestorableObjects[i] =
                        relatedRestoredObject.GetComponent<UniqueObject>();

                    AddUniqueObject(relatedRestoredObject.GetComponent<UniqueObject>());

                    // Registers every UniqueObject under the reset copy, inactive ones included.
                    // This runs once per related slot that has a backup, re-adding the same
                    // entries. With no such slot, only the root is registered.
                    UniqueObject[] relatedUOs = resetObject.GetComponentsInChildren<UniqueObject>(true);
                    foreach (UniqueObject obj in relatedUOs) {
                        AddUniqueObject(obj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Calls Reset on each CES on this object and its children, then on the CES components of the
    /// related backup objects, not on the live related ones.
    /// </summary>
    public void ResetCES() {
        CauseAndEffectSystem mainCes = GetComponent<CauseAndEffectSystem>();
        if (mainCes != null) {
            mainCes.Reset();
        }

        CauseAndEffectSystem[] cesArray = GetComponentsInChildren<CauseAndEffectSystem>();
        foreach (CauseAndEffectSystem ces in cesArray) {
            ces.Reset();
        }

        if (GetComponent<RestoreSupport>().m_originalRestorable != null) {
            for (int i = 0; i < GetComponent<RestoreSupport>().m_originalRestorable.Length; ++i) {
                RestoreSupport baseRestorable = GetComponent<RestoreSupport>();
                if (baseRestorable == null) { continue; }

                UniqueObject relatedRestorableObj = baseRestorable.m_originalRestorable[i];
                if (relatedRestorableObj == null) {
                    Logging.LogWarning(baseRestorable.gameObject.name + " has an empty restorable object field");
                    continue;
                }

                mainCes = relatedRestorableObj.GetComponent<CauseAndEffectSystem>();
                if (mainCes != null) {
                    mainCes.Reset();
                }

                cesArray = relatedRestorableObj.GetComponentsInChildren<CauseAndEffectSystem>();
                foreach (CauseAndEffectSystem ces in cesArray) {
                    ces.Reset();
                }
            }
        }
    }
    
    /// <summary>
    /// Returns the existing UniqueObject unchanged, or adds one with a new UUID. If a backup
    /// already exists it logs an error but still returns.
    /// </summary>
    public UniqueObject GenerateRestorableUUID() {
        if (m_original != null) {
            Logging.LogError(gameObject.name + " cannot generate a UUID when a backup copy has already been made");
        }

        UniqueObject uo = GetComponent<UniqueObject>();
        if (uo == null) {
            uo = gameObject.AddComponent<UniqueObject>();
            uo.GenerateUUID();
        }

        return uo;
    }

    public bool IsOriginal {
        get {
            return m_isOriginal;
        }
    }

    /// <summary>
    /// Tells the rest of the logic that the object is Dieing. This is triggered when its RestoreSuppot.resetToOriginal is called, 
    ///     however it exists for a few frames after that.
    /// </summary>
    public bool IsDestroying {
        get {
            return m_isDestorying;
        }
    }
    
    /// <summary>
    /// Written by outside code. While true, resetToOriginal returns early.
    /// </summary>
    public bool IsComplete {
        get {
            return m_complete;
        }
        set {
            m_complete = value;
        }
    }
    

    // standard lookup.
    public static GameObject GetUniqueGameObject(string uuid) {
        // A null or empty id logs an error and returns null. An unknown id returns null without
        // logging.
        if (uuid == null || uuid == string.Empty) {
            Logging.LogError("Missing UUID");
            return null;
        }

        if (m_uniqueObjects.ContainsKey(uuid)) {
            return m_uniqueObjects[uuid];
        }
        
        return null;
    }
    
    /// <summary>
    /// Objects rejected by CanRemapInactive are silently skipped. An existing entry with the same
    /// UUID is replaced, so the newest copy wins.
    /// </summary>
    public static void AddUniqueObject(UniqueObject uo) {
        if (uo == null) {
            Logging.LogError("null object cannot be added to Unique Array");
            return;
        }

        if (CanRemapInactive(uo.gameObject)) {
            m_uniqueObjects[uo.UUID] = uo.gameObject;
        }
    }

    /// <summary>
    /// Rebuilds the lookup from every UniqueObject under the scene's Zone, inactive ones included,
    /// and requires a Zone to exist. The first pass fills the whole map so that the second pass's
    /// reference checks and UpdateOriginal calls see every object.
    /// </summary>
    public static void RemapUniqueObjects()
    {
        m_uniqueObjects.Clear();

        // Get ALL UniqueObject components that are child objects of the Zone object.
        Zone zoneObject = FindObjectOfType(typeof(Zone)) as Zone;


        UniqueObject[] uoArray = zoneObject.GetComponentsInChildren<UniqueObject>(true);
        foreach (UniqueObject uo in uoArray) {
            if (string.IsNullOrEmpty(uo.UUID)) {
                Logging.LogError("Error Remapping " + uo.gameObject + ": UUID was blank");
            } else if (CanRemapInactive(uo.gameObject)) {
                m_uniqueObjects[uo.UUID] = uo.gameObject;
            }
        }
        foreach (UniqueObject uo in uoArray) {
            if (CanRemapInactive(uo.gameObject)) {
                TriggerBase triggerPrefab = (TriggerBase)uo.GetComponent<TriggerBase>();

                if (triggerPrefab != null) {
                    triggerPrefab.CheckUpdatedReference(true);
                }

                RestoreSupport restore = uo.GetComponent<RestoreSupport>();
                if (restore != null) {
                    restore.UpdateOriginal();
                }
            }
        }
    }

    // Unity sends a disable message to objects during scene restore. This causes problems during the restore logic.
    // By limiting this to only disabled inactive objects, we can still pickup those i force to be disabled and not thow a ving dingy.
    private static bool CanRemapInactive(GameObject obj) {
        // Walks from the object up through every ancestor. A child of a "(Backup)" clone is
        // rejected here because its parent's RestoreSupport has m_isOriginal set.
        for (Transform t = obj.transform; t != null; t = t.parent) {
            RestoreSupport restore = t.GetComponent<RestoreSupport>();
            if (restore != null) {
                if (restore.IsDestroying || restore.m_isOriginal) { return false; }
            }

            UniqueObject uo = t.GetComponent<UniqueObject>();
            if (uo != null) {
                if (uo.IsDeleting) { return false; }
                if (uo.IsOriginalReference) { return false; }
            }
        }

        return true;
    }

    /// <summary>
    /// Prepares a fresh clone by destroying every ConfigurableJoint under each UltimateRope and
    /// hiding CES task containers and CESTask objects in the Hierarchy view.
    /// </summary>
    private void HandleSpecialCases(GameObject obj) {
        UltimateRope[] ropePrefabs = obj.GetComponentsInChildren<UltimateRope>();
        foreach (UltimateRope rope in ropePrefabs) {
            ConfigurableJoint[] joints = rope.GetComponentsInChildren<ConfigurableJoint>();
            for (int i = 0; i < joints.Length; i++) {
                Destroy(joints[i]);
            }
        }

        // Make the ces task folders disappear.
        CauseAndEffectSystem[] cesArray = obj.GetComponentsInChildren<CauseAndEffectSystem>();
        foreach (CauseAndEffectSystem ces in cesArray) {
            // FindChild looks among direct children by name, so only a task container directly
            // under the CES object is hidden.
            Transform taskContainer = ces.transform.FindChild(CauseAndEffectSystem.TASK_CONTAINER);
            if (taskContainer != null) {
                taskContainer.gameObject.hideFlags = HideFlags.HideInHierarchy;
            }
        } 
    
        CauseAndEffectSystem mainCes = obj.GetComponent<CauseAndEffectSystem>();
        if (mainCes != null)
        {
			Transform taskContainer = mainCes.transform.FindChild(CauseAndEffectSystem.TASK_CONTAINER);
			if (taskContainer != null) {
				taskContainer.gameObject.hideFlags = HideFlags.HideInHierarchy;
			}
		}

        // Unlike the CES search above, this one includes inactive objects.
        CESTask[] cesTasks = obj.GetComponentsInChildren<CESTask>(true);
        foreach (CESTask tasks in cesTasks) {
            tasks.gameObject.hideFlags = HideFlags.HideInHierarchy;
        } 
    }

    /// <summary>
    /// Returns all ISerializable components on this game object.
    /// Passed as a parameter to set up Json Serializer
    /// </summary>
    public List<ISerializer<MonoBehaviour>> GetSerializableComponents() {
        // Only components implementing ISerializable with exactly the ISerializer<MonoBehaviour>
        // argument are included, in GetComponents order. The list is empty when there are none.
        List<ISerializer<MonoBehaviour>> list = new List<ISerializer<MonoBehaviour>>();

        MonoBehaviour[] components = GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour behaviour in components) {
            if (behaviour is ISerializable<ISerializer<MonoBehaviour>>) {
                ISerializable<ISerializer<MonoBehaviour>> serializableBehaviour =
                    behaviour as ISerializable<ISerializer<MonoBehaviour>>;

                list.Add(serializableBehaviour.GetSerializer());
            }
        }

        return list;
    }
}
