/*
 * Base node of a cause and effect graph, identified by m_cesID. Prerequisite ids sit in a list
 * with a matching array of link types. Update resolves those ids to objects through the owning
 * system, applies Enable and Disable links, and then activates the node once its plain
 * prerequisites are complete, after an optional randomized delay. While activated, it waits out a
 * post-completion delay on the same timer before marking the node complete. Reset clears the flags
 * so the node can run again. The node also records unique ids of the objects mapped into task
 * fields, so that it can find them again when they come back as new instances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base of every node of a cause and effect system: activation through prerequisites,
/// delays before activation and after completion, subscriptions and reference mappings.
/// </summary>
[Serializable]
public abstract class CES2Object {
	public static string SCRUB_PERCENTAGE_NAME = "Scrub Pct";

	/// <summary>
	/// Set from system.CurrentID++ at construction. Prerequisite and subscription lists refer to
	/// other nodes by this value.
	/// </summary>
	public int					m_cesID;
	public string				m_name;
	/// <summary>
	/// Editor window rectangle. It starts at the origin with WindowWidth by WindowHeight.
	/// </summary>
	public Rect					m_rc;
	public bool					m_disabled			= false;
	public CESSubjectType		m_subjectType;
	public CESInterruptType		m_interruptType;

	// delay before activation (only where CanDoPreTimer) and after completion (only where CanDoPostTimer)
	public float				m_preDelay			= 0.0f;
	/// <summary>
	/// A fraction of m_preDelay: the real delay varies by up to this fraction either way (see
	/// Update).
	/// </summary>
	public float				m_preDelayRandom	= 0.0f;
	public float				m_postDelay			= 0.0f;
	public float				m_postDelayRandom	= 0.0f;

	/// <summary>
	/// Stays -1 until set through SubSystemID.
	/// </summary>
	[SerializeField] protected int						m_subSystemID		= -1;
	[SerializeField] protected List<int>				m_prerequisites		= new List<int>();
	/// <summary>
	/// Matched by index to m_prerequisites. CachePrerequisites resizes it to the same length, and
	/// any new entries get the enum's default value.
	/// </summary>
	[SerializeField] protected CESPrereqType[]			m_prereqTypes		= new CESPrereqType[0];
	[SerializeField] protected List<int>				m_subscriptions		= new List<int>();
	/// <summary>
	/// Owning system, used to make unique names, hand out ids and resolve prerequisite ids.
	/// </summary>
	[SerializeField] private CauseAndEffectSystem		m_system;

	// unique ids of the objects mapped into task fields, by field name
	[SerializeField] private List<string>				m_mappingNames		= new List<string>();
	/// <summary>
	/// Matched by index to m_mappingNames.
	/// </summary>
	[SerializeField] private List<string>				m_mappingUUIDs		= new List<string>();

	/// <summary>
	/// Resolved prerequisite objects, matched by index to m_prerequisites. Unity does not serialize
	/// this field, and prerequisite edits set it to null, so Update rebuilds it whenever it is
	/// null.
	/// </summary>
	protected CES2Object[]		m_cachedPrerequisites;
	/// <summary>
	/// One timer serves both delays. IsActivated tells which one is running: the pre-delay runs
	/// before activation and the post-delay after it.
	/// </summary>
	protected Timer				m_delayTimer		= new Timer();
	protected float				m_realPreDelayTime;
	protected float				m_realPostDelayTime;

	private bool				m_isActivated;
	private bool				m_isComplete;
	/// <summary>
	/// Keeps Update from starting activation twice while prerequisites stay met. It is cleared when
	/// prerequisites stop being met, by Init and Reset, and when IsComplete goes from true to
	/// false.
	/// </summary>
	private bool				m_activationAttempted;

	public CES2Object() {}
	/// <summary>
	/// Needs a non-null system, and uses up one id from it.
	/// </summary>
	public CES2Object(string name, CauseAndEffectSystem system) {
		m_system = system;
		m_name = system.GetUniqueName(name);
		m_cesID = system.CurrentID++;
		m_rc = new Rect(0, 0, WindowWidth, WindowHeight);
	}

	public abstract CESObjectType GetCESType();

	public static string GetTaskCategoryName(CESTaskCategory category) {
		return category.ToString();
	}

	public virtual bool CanDoPreTimer()			{ return false; }
	public virtual bool CanDoPostTimer()		{ return false; }
	public virtual bool CanSubscribe()			{ return false; }
	public virtual bool CanBeInterrupted()		{ return false; }
	public virtual bool IsInverted()			{ return false; }
	public virtual bool IsOneShot()				{ return false; }
	public virtual bool IsInvertedOneShot()		{ return false; }
	public virtual bool IsRecurring()			{ return false; }
	public virtual bool SkipActivation()		{ return false; }
	/// <summary>
	/// True only while disabled. An Enable link therefore resets the node once, not on every frame
	/// its source stays complete.
	/// </summary>
	public virtual bool CanEnable()				{ return m_disabled; }
	public virtual Color GetDefaultColor()		{ return Color.white; }
	public virtual CESTask GetTask()			{ return null; }

	public virtual string GetTaskIconPath() {
		CESTask task = GetTask();
		return task != null ? task.GetTaskIconPath() : string.Empty;
	}

	public virtual void GatherReferences(ref List<CESReferenceObject> referenceList) {
		CESTask task = GetTask();
		if (task != null)
			task.AddReferences(this, ref referenceList);
	}

	#region Layout

	public virtual float WindowWidth			{ get { return 160; } }
	public virtual float WindowHeight			{ get { return 80; } }
	public virtual Rect EditButtonRect			{ get { return new Rect(4, 18, 150, 18); } }
	public virtual Rect ExpandButtonRect		{ get { return new Rect(0, 0, 0, 0); } }
	public virtual Rect ConnButtonRect			{ get { return new Rect(68, 45, 24, 24); } }
	public virtual Rect TaskIconRect			{ get { return new Rect(4, 42, 32, 32); } }

	public virtual Rect GetRect() {
		return m_rc;
	}

	#endregion

	#region Runtime

	public CauseAndEffectSystem System {
		get { return m_system; }
		set { m_system = value; }
	}

	public bool IsSystemActive {
		get { return m_system != null && m_system.IsActive; }
	}

	public virtual bool IsActivated {
		get { return m_isActivated; }
		set { m_isActivated = value; }
	}

	public bool IsComplete {
		get { return m_isComplete; }
		set {
			// a completed object that is reset may be activated again
			if (m_isComplete && !value)
				m_activationAttempted = false;
			m_isComplete = value;
		}
	}

	/// <summary>
	/// Drops invalid prerequisite ids, then rebuilds the cache.
	/// </summary>
	public virtual void Init() {
		m_activationAttempted = false;
		ValidatePrerequisites();
	}

	public virtual void Reset() {
		// Clearing IsComplete through the property also clears the attempt flag. Stopping the
		// timer cancels any pending delay.
		IsActivated = false;
		IsComplete = false;
		m_activationAttempted = false;
		m_delayTimer.StopTiming();
	}

	public virtual void Term() {
		CESTask task = GetTask();
		if (task != null)
			task.Term();
	}

	public virtual void DoFixedUpdate() {}

	public virtual void Update() {
		if (m_cachedPrerequisites == null)
			CachePrerequisites();

		// Links are applied before the disabled check, so an Enable link can revive a disabled
		// node.
		UpdateEnableLinks();
		if (m_disabled)
			return;

		if (!IsActivated) {
			if (m_delayTimer.IsTiming()) {
				// waiting out the delay before activation
				if (m_delayTimer.HasElapsed(m_realPreDelayTime)) {
					m_delayTimer.StopTiming();
					IsActivated = true;
				}
			} else if (!PrerequisitesMet()) {
				m_activationAttempted = false;
			} else if (!IsComplete && !m_activationAttempted && !SkipActivation()) {
				m_activationAttempted = true;
				if (CanDoPreTimer() && m_preDelay > 0.0f) {
					// offsetValue is uniform in [-random, +random]. For example, with m_preDelay 2
					// and m_preDelayRandom 0.25, offsetValue lies in [-0.25, 0.25], so the real
					// delay lies between 1.5 and 2.5 seconds.
					float offsetValue = UnityEngine.Random.value * m_preDelayRandom * 2.0f - m_preDelayRandom;
					m_realPreDelayTime = m_preDelay + (offsetValue * m_preDelay);
					m_delayTimer.StartTiming();
				} else {
					IsActivated = true;
				}
			}
		} else if (!IsComplete && m_delayTimer.IsTiming()) {
			// waiting out the delay after completion
			if (m_delayTimer.HasElapsed(m_realPostDelayTime)) {
				// This branch runs only while the timer is timing after activation. Starting it is
				// left to whoever sets m_realPostDelayTime.
				m_delayTimer.StopTiming();
				IsComplete = true;
			}
		}
	}

	private bool PrerequisitesMet() {
		// Only entries typed Prerequisite count here, and an id that did not resolve blocks
		// activation. An empty list counts as met. This relies on CachePrerequisites having made
		// the type array as long as the cache.
		for (int i = 0; i < m_cachedPrerequisites.Length; ++i) {
			if (m_prereqTypes[i] == CESPrereqType.Prerequisite && (m_cachedPrerequisites[i] == null || !m_cachedPrerequisites[i].IsComplete))
				return false;
		}
		return true;
	}

	private void UpdateEnableLinks() {
		// This runs every frame, and only for links whose source is complete. Disable sets the
		// flag again each time. If both kinds fire in one frame, the later entry in the list
		// decides the final state.
		for (int i = 0; i < m_cachedPrerequisites.Length; ++i) {
			if (m_cachedPrerequisites[i] == null || !m_cachedPrerequisites[i].IsComplete)
				continue;

			if (m_prereqTypes[i] == CESPrereqType.Disable) {
				m_disabled = true;
			} else if (m_prereqTypes[i] == CESPrereqType.Enable && CanEnable()) {
				m_disabled = false;
				Reset();
			}
		}
	}

	#endregion

	#region Prerequisites

	public List<int> PrerequisiteList {
		get { return m_prerequisites; }
	}

	public void ReplacePrerequisite(int index, int newID) {
		// Keeps the link type stored at that index. The new id is not checked until the next
		// ValidatePrerequisites.
		m_prerequisites[index] = newID;
		m_cachedPrerequisites = null;
	}

	public void RemovePrerequisite(int id) {
		List<CESPrereqType> types = new List<CESPrereqType>(m_prereqTypes);
		// The loop runs backwards so that RemoveAt never shifts entries still to be visited. Every
		// copy of the id goes, along with its type entry where one exists.
		for (int i = m_prerequisites.Count - 1; i >= 0; --i) {
			if (m_prerequisites[i] == id) {
				m_prerequisites.RemoveAt(i);
				if (i < types.Count)
					types.RemoveAt(i);
			}
		}
		m_prereqTypes = types.ToArray();
		m_cachedPrerequisites = null;
	}

	// culls prerequisites that point nowhere (or to ourselves) and keeps one type per prerequisite
	public void ValidatePrerequisites() {
		if (m_system != null) {
			// An entry pointing at this node or at no node is dropped and logged. Without a system
			// nothing is culled, and the cache then holds only nulls.
			List<int> invalidIDs = m_prerequisites.FindAll(id => id == m_cesID || m_system.FindObjectByID(id) == null);
			for (int i = 0; i < invalidIDs.Count; ++i) {
				Logging.LogWarning("CES " + m_system.name + ": " + m_name + " dropped invalid prerequisite " + invalidIDs[i]);
				RemovePrerequisite(invalidIDs[i]);
			}
		}
		CachePrerequisites();
	}

	private void CachePrerequisites() {
		if (m_prereqTypes == null)
			m_prereqTypes = new CESPrereqType[0];
		// Array.Resize truncates extra types or pads missing ones with the default type.
		if (m_prereqTypes.Length != m_prerequisites.Count)
			Array.Resize(ref m_prereqTypes, m_prerequisites.Count);

		m_cachedPrerequisites = new CES2Object[m_prerequisites.Count];
		for (int i = 0; i < m_prerequisites.Count; ++i) {
			// An unresolved id stays null: it blocks activation as a Prerequisite and is skipped
			// as an Enable or Disable link.
			m_cachedPrerequisites[i] = (m_system != null) ? m_system.FindObjectByID(m_prerequisites[i]) : null;
		}
	}

	#endregion

	#region Subscriptions

	public List<int> SubscriptionList {
		get { return m_subscriptions; }
	}

	public virtual void RemoveSubscription(int id) {
		// Removes every copy of the id.
		m_subscriptions.RemoveAll(x => x == id);
	}

	public virtual void ClearSubscriptions() {
		m_subscriptions.Clear();
	}

	#endregion

	#region Hierarchy

	public int SubSystemID {
		get { return m_subSystemID; }
		set { m_subSystemID = value; }
	}

	public bool IsSubSystem {
		get { return GetCESType() == CESObjectType.SubSystem; }
	}

	public CES2Object CopyObject() {
		// MemberwiseClone is shallow. The copy keeps m_cesID, name, system, rectangle and state
		// flags, and only the collections and the timer below are made new, so editing the copy's
		// lists leaves the original alone. Clearing the cache makes the copy resolve its own
		// prerequisites.
		CES2Object copy = (CES2Object)MemberwiseClone();
		copy.m_prerequisites = new List<int>(m_prerequisites);
		copy.m_prereqTypes = (CESPrereqType[])m_prereqTypes.Clone();
		copy.m_subscriptions = new List<int>(m_subscriptions);
		copy.m_mappingNames = new List<string>(m_mappingNames);
		copy.m_mappingUUIDs = new List<string>(m_mappingUUIDs);
		copy.m_cachedPrerequisites = null;
		copy.m_delayTimer = new Timer();
		return copy;
	}

	#endregion

	#region Reference mapping

	/// <summary>
	/// Remembers the unique id of the object mapped into a task field and, when the reference was lost
	/// (the object was restored as a new instance), maps the field to the object now holding that id.
	/// </summary>
	public T ValidateCESMapping<T>(string fieldName, T mappedObject) where T : UnityEngine.Object {
		// With an object given, this records its unique id under the field name and returns it
		// unchanged. With none, it looks the recorded id up again and returns that GameObject, or
		// its component of type T.
		int idx = m_mappingNames.IndexOf(fieldName);

		UnityEngine.Object theObject = mappedObject;
		// Unity's null test treats destroyed objects as null, so a destroyed mapping takes the
		// lookup path.
		if (theObject != null) {
			GameObject go = (mappedObject is Component) ? (mappedObject as Component).gameObject : mappedObject as GameObject;
			// An object that is neither a Component nor a GameObject is returned without being
			// recorded.
			if (go == null)
				return mappedObject;

			UniqueObject unique = go.GetComponent<UniqueObject>();
			if (unique == null)
				unique = go.AddComponent<UniqueObject>();
			if (string.IsNullOrEmpty(unique.UUID))
				unique.GenerateUUID();

			if (idx < 0) {
				m_mappingNames.Add(fieldName);
				m_mappingUUIDs.Add(unique.UUID);
			} else {
				m_mappingUUIDs[idx] = unique.UUID;
			}
			return mappedObject;
		}

		// With no record for this field, or an empty id, there is nothing to restore and the null
		// passes through.
		if (idx < 0 || string.IsNullOrEmpty(m_mappingUUIDs[idx]))
			return mappedObject;

		GameObject restored = RestoreSupport.GetUniqueGameObject(m_mappingUUIDs[idx]);
		if (restored == null) {
			Logging.LogError("CES object " + m_name + " could not remap " + fieldName + " (" + m_mappingUUIDs[idx] + ")");
			return mappedObject;
		}

		UniqueObject restoredUnique = restored.GetComponent<UniqueObject>();
		// Objects marked as deleting or as original references are refused, and the null is
		// returned.
		if (restoredUnique.IsDeleting || restoredUnique.IsOriginalReference) {
			Logging.LogError("CES object " + m_name + " is attempting to map " + fieldName + " to a deleted or backup object!");
			return mappedObject;
		}

		if (typeof(T) == typeof(GameObject))
			return restored as T;
		return restored.GetComponent(typeof(T)) as T;
	}

	#endregion
}
