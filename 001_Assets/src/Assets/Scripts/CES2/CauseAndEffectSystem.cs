/*
 * Holds a graph of cause-and-effect objects in one flat list per kind: events, conditions,
 * actions, terminators, publishers, formulas and subsystems. It runs them in play and also serves
 * the graph editor. Awake registers the component with the scheduler, and Start builds the timers.
 * The first time IsActive becomes true, the objects are initialized. After that, Update ticks each
 * list in a fixed order on a throttled frame count. Editing calls add, duplicate, remove, search
 * and sort objects, take IDs from CurrentID, and rebuild a nested subsystem tree from each
 * object's SubSystemID.
 */
using System.Collections.Generic;
using UnityEngine;

public class CauseAndEffectSystem : MonoBehaviour, ISerializable<CauseAndEffectSerializer>
{
	/// <summary>
	/// The task container child is created under this name and later found again by this name in
	/// SetTaskParentContainer. The two paths only agree while this string stays the same.
	/// </summary>
	public static string TASK_CONTAINER = "Tasks";

	public delegate void CESActivationHandler( CauseAndEffectSystem system, CESActivationArgs args );

	[SerializeField]
	private List<CES2Event> m_eventList = new List<CES2Event>();

	[SerializeField]
	private List<CES2Condition> m_conditionList = new List<CES2Condition>();

	[SerializeField]
	private List<CES2Action> m_actionList = new List<CES2Action>();

	[SerializeField]
	private List<CES2Terminator> m_terminatorList = new List<CES2Terminator>();

	[SerializeField]
	private List<CES2SubSystem> m_subSystemList = new List<CES2SubSystem>();

	[SerializeField]
	private List<CES2Publisher> m_publisherList = new List<CES2Publisher>();

	[SerializeField]
	private List<CES2Formula> m_formulaList = new List<CES2Formula>();

	[SerializeField]
	private int m_currentId = 0;

	[SerializeField]
	private List<string> m_timerNames = new List<string>();

	public CESLayoutStyle m_newObjectLayoutStyle;

	/// <summary>
	/// When set, Update makes the system active once. That happens on the first tick where players
	/// are initialized, or at once if m_canInitWithoutPlayers allows starting without them.
	/// </summary>
	public bool m_activateOnLevelLoad;
	public bool m_canInitWithoutPlayers = false;

	public bool m_displayNavigator;

	public bool m_dontAnimateConnections = false;

	public bool m_showGrid = false;

	public int m_gridSpacing = 25;

	/// <summary>
	/// Read by SyncSubSystems. When false, checkpointed subsystems of another system are not
	/// mirrored into this one.
	/// </summary>
	public bool m_checkpointSubSystems = true;

	// performance related config
	public CESPriority m_priority;
	public bool m_resetSystemOnTeleport = false;

	public bool m_finalizeOnCheckpoint = false;

	public bool IsCheckpointed
	{
		get
		{
			return m_isCheckpointed;
		}
		set
		{
			m_isCheckpointed = value;
		}
	}

	public bool IsInitialized
	{
		get
		{
			return m_initialized;
		}
	}

	/// <summary>
	/// Counts Update calls since the last real tick. Update increments it and resets it to zero
	/// each time it reaches a multiple of the priority rate.
	/// </summary>
	public int UpdateFrame { get; set; }

	/// <summary>
	/// Creates the child that holds task GameObjects, hidden in the hierarchy and deactivated.
	/// Unity treats children of an inactive object as inactive, so every task parented here is
	/// inactive in the hierarchy too.
	/// </summary>
	public void CreateTaskContainer()
	{
		GameObject go = new GameObject( TASK_CONTAINER );
		go.hideFlags = HideFlags.HideInHierarchy;
		go.SetActive( false );
		m_taskContainer = go.transform;

		m_taskContainer.transform.parent = this.transform;
	}

	/// <summary>
	/// Moves a task GameObject under the container. If the cached transform is null, it first looks
	/// for an existing child by name and only creates a new container when none is found. This
	/// keeps a single container per system.
	/// </summary>
	public void SetTaskParentContainer( GameObject taskGO )
	{
		if ( m_taskContainer == null )
		{
			m_taskContainer = this.transform.FindChild( TASK_CONTAINER );
		}

		if ( m_taskContainer == null )
		{
			CreateTaskContainer();
		}

		taskGO.transform.parent = m_taskContainer;
	}

	/// <summary>
	/// Registers with the scheduler and caches the UI and save-load managers. Unity runs Awake
	/// before OnEnable, so m_slm is already set when OnEnable uses it.
	/// </summary>
	private void Awake()
	{
		CES2Scheduler scheduler = Game.Acquire<CES2Scheduler>();
		if ( scheduler != null )
		{
			scheduler.AddSystem( this );
		}

		m_observedUiManager = Game.AcquireComponent<UIManager>();

		m_slm = Game.AcquireComponent<SaveLoadManager>();
	}

	/// <summary>
	/// CompletionType is set back to Other every time Start runs.
	/// </summary>
	private void Start()
	{
		CompletionType = CESCompletionType.Other;

		// build our timers
		m_timers = new List<Timer>();
		// Builds one Timer per declared name, in the same order, so a name's index in m_timerNames
		// also indexes its Timer.
		int num_timers = m_timerNames.Count;
		for ( int i = 0; i < num_timers; ++i )
		{
			m_timers.Add( new Timer() );
		}

		// Fixed-step updates are turned on for the whole system as soon as one action's task asks
		// for them. FixedUpdate checks this flag, and it is only computed here.
		for ( int idx = 0; idx < m_actionList.Count; ++idx )
		{
			if ( m_actionList[idx].Task.UsesFixedUpdateLoop )
			{
				m_useFixedUpdateLoop = true;
				break;
			}
		}
	}

	/// <summary>
	/// Tells the save-load manager when this system is enabled and, below, when it is disabled.
	/// </summary>
	private void OnEnable()
	{
		m_slm.CESEnabled( this );
	}

	private void OnDisable()
	{
		m_slm.CESDisabled( this );
	}

	/// <summary>
	/// Runs GatherReferences, then Init on every kind except subsystems, in this order: events,
	/// conditions, actions, publishers, formulas, terminators. It sets m_hasBeenInitialized, which
	/// Terminate checks. It does not set m_initialized; the IsActive setter sets that after calling
	/// this.
	/// </summary>
	public void Initialize()
	{
		GatherReferences();

		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			m_eventList[i].Init();
		}

		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			m_conditionList[i].Init();
		}

		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			m_actionList[i].Init();
		}

		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			m_publisherList[i].Init();
		}

		for ( int i = 0; i < m_formulaList.Count; ++i )
		{
			m_formulaList[i].Init();
		}

		for ( int i = 0; i < m_terminatorList.Count; ++i )
		{
			m_terminatorList[i].Init();
		}

		m_hasBeenInitialized = true;
	}

	/// <summary>
	/// Points each task back at the object that owns it. Formulas pass this on to their own
	/// HookupParents. Terminators and subsystems are not visited, and objects with no task are
	/// skipped.
	/// </summary>
	public void HookupParents()
	{
		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			HookupEventParent( m_eventList[i] );
		}

		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			HookupConditionParent( m_conditionList[i] );
		}

		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			HookupActionParent( m_actionList[i] );
		}

		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			HookupPublisherParent( m_publisherList[i] );
		}

		for ( int i = 0; i < m_formulaList.Count; ++i )
		{
			HookupFormulaParents( m_formulaList[i] );
		}
	}

	private void HookupEventParent( CES2Event ev )
	{
		if ( ev.Task != null )
		{
			ev.Task.SetParent( ev );
		}
	}

	private void HookupConditionParent( CES2Condition cn )
	{
		if ( cn.Task != null )
		{
			cn.Task.SetParent( cn );
		}
	}

	private void HookupActionParent( CES2Action ac )
	{
		if ( ac.Task != null )
		{
			ac.Task.SetParent( ac );
		}
	}

	private void HookupPublisherParent( CES2Publisher pb )
	{
		if ( pb.Task != null )
		{
			pb.Task.SetParent( pb );
		}
	}

	private void HookupFormulaParents( CES2Formula fm )
	{
		fm.HookupParents();
	}

	/// <summary>
	/// Reparents every existing task under the container via SetTaskParentContainer, creating the
	/// container if needed. This includes the tasks of publishers held inside formulas.
	/// </summary>
	public void CleanupTaskHierarchy()
	{
		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			CESEventTask task = m_eventList[i].Task;
			if ( task != null )
			{
				SetTaskParentContainer( task.gameObject );
			}
		}

		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			CESConditionTask task = m_conditionList[i].Task;
			if ( task != null )
			{
				SetTaskParentContainer( task.gameObject );
			}
		}

		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			CESActionTask task = m_actionList[i].Task;
			if ( task != null )
			{
				SetTaskParentContainer( task.gameObject );
			}
		}

		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			CESPublisherTask task = m_publisherList[i].Task;
			if ( task != null )
			{
				SetTaskParentContainer( task.gameObject );
			}
		}

		for ( int formIdx = 0; formIdx < m_formulaList.Count; ++formIdx )
		{
			CES2Formula form = m_formulaList[formIdx];

			for ( int i = 0; i < form.PublisherList.Count; ++i )
			{
				CESPublisherTask task = form.PublisherList[i].Task;
				if ( task != null )
				{
					SetTaskParentContainer( task.gameObject );
				}
			}
		}
	}

	/// <summary>
	/// Toggles the container and all task GameObjects together, including formula-held publishers.
	/// The current state is read from the container alone: if it is hidden, everything gets None;
	/// otherwise everything gets HideInHierarchy. With no container, nothing changes.
	/// </summary>
	public void ToggleTaskVisibility()
	{
		if ( m_taskContainer == null )
		{
			return;
		}

		// True when the container is currently hidden, so the toggle is about to show it. Any
		// other flag value counts as shown and leads to hiding.
		bool visible = ( m_taskContainer.gameObject.hideFlags == HideFlags.HideInHierarchy );
		HideFlags newFlags = visible ? HideFlags.None : HideFlags.HideInHierarchy;
		m_taskContainer.gameObject.hideFlags = newFlags;

		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			CESEventTask task = m_eventList[i].Task;
			if ( task != null )
			{
				task.gameObject.hideFlags = newFlags;
			}
		}

		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			CESConditionTask task = m_conditionList[i].Task;
			if ( task != null )
			{
				task.gameObject.hideFlags = newFlags;
			}
		}

		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			CESActionTask task = m_actionList[i].Task;
			if ( task != null )
			{
				task.gameObject.hideFlags = newFlags;
			}
		}

		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			CESPublisherTask task = m_publisherList[i].Task;
			if ( task != null )
			{
				task.gameObject.hideFlags = newFlags;
			}
		}

		for ( int formIdx = 0; formIdx < m_formulaList.Count; ++formIdx )
		{
			CES2Formula form = m_formulaList[formIdx];

			for ( int i = 0; i < form.PublisherList.Count; ++i )
			{
				CESPublisherTask task = form.PublisherList[i].Task;
				if ( task != null )
				{
					task.gameObject.hideFlags = newFlags;
				}
			}
		}
	}

	/// <summary>
	/// Calls Reset on every object kind except subsystems. This component's own active, complete
	/// and initialized flags are left as they are.
	/// </summary>
	public void RefreshSystem()
	{
		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			m_eventList[i].Reset();
		}

		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			m_conditionList[i].Reset();
		}

		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			m_actionList[i].Reset();
		}

		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			m_publisherList[i].Reset();
		}

		for ( int i = 0; i < m_formulaList.Count; ++i )
		{
			m_formulaList[i].Reset();
		}

		for ( int i = 0; i < m_terminatorList.Count; ++i )
		{
			m_terminatorList[i].Reset();
		}
	}

	// refreshes the system and then gathers references again
	public void ResetSystem()
	{
		RefreshSystem();
		GatherReferences();
	}

	/// <summary>
	/// Skips the whole tick while the UI manager reports Insight playing. This happens before the
	/// level-load activation check, so activation also waits.
	/// </summary>
	public void Update()
	{
		if ( m_observedUiManager != null && m_observedUiManager.InsightPlaying )
		{
			return;  // trying to avoid a frame of pop-in at the end of insight
		}

		// One-shot activation: m_zoneLoaded stays true afterwards, so a later deactivation is not
		// undone here.
		if ( m_activateOnLevelLoad && !m_zoneLoaded )
		{
			if ( m_canInitWithoutPlayers || PlayerManager.PlayersAreInitialized() )
			{
				IsActive = true;
				m_zoneLoaded = true;
			}
		}

		// Inactive or complete systems do no work. The IsActive setter ignores changes while the
		// system is complete, so completion holds until IsComplete is cleared.
		if ( !m_isActive || m_isComplete )
		{
			return;
		}

		// performance throttling, based on client priority
		if ( ( ++UpdateFrame % CES2Scheduler.GetPriorityRate( (int)m_priority ) ) == 0 )
		{
			// The rate comes from m_priority. A tick runs only when the incremented counter is a
			// multiple of that rate. With a rate of 3, the counter goes 1 (return), 2 (return), 3
			// (run, reset to 0), so objects update every third frame. A rate of 1 runs every
			// frame, and the rate must be nonzero for the modulo.
			UpdateFrame = 0;
		}
		else
		{
			return;
		}

		// Objects are ticked kind by kind in a fixed order: events, conditions, actions,
		// publishers, formulas, then terminators. Subsystems are not ticked. Each block has its
		// own profiling section, so every BeginProfile must keep its matching EndProfile.
		DebugTools.BeginProfile( "Update Events" );

		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			m_eventList[i].Update();
		}

		DebugTools.EndProfile();

		DebugTools.BeginProfile( "Update Conditions" );

		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			m_conditionList[i].Update();
		}

		DebugTools.EndProfile();

		DebugTools.BeginProfile( "Update Actions" );

		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			m_actionList[i].Update();
		}

		DebugTools.EndProfile();

		DebugTools.BeginProfile( "Update Publishers" );

		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			m_publisherList[i].Update();
		}

		DebugTools.EndProfile();

		DebugTools.BeginProfile( "Update Formulas" );

		for ( int i = 0; i < m_formulaList.Count; ++i )
		{
			m_formulaList[i].Update();
		}

		DebugTools.EndProfile();

		DebugTools.BeginProfile( "Update Terminators" );

		for ( int i = 0; i < m_terminatorList.Count; ++i )
		{
			m_terminatorList[i].Update();
		}

		DebugTools.EndProfile();
	}

	/// <summary>
	/// Only actions get fixed-step updates, and only when Start found an action task that uses the
	/// fixed loop.
	/// </summary>
	private void FixedUpdate()
	{
		if ( !m_isActive || m_isComplete || !m_useFixedUpdateLoop )
		{
			return;
		}

		// only actions might want fixed-time updates, for now
		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			m_actionList[i].DoFixedUpdate();
		}
	}

	/// <summary>
	/// Always unregisters from the scheduler first. It then calls Term on every object kind except
	/// subsystems, but only if Initialize has ever run, so a system that never activated skips
	/// Term. OnDestroy calls this, so a direct call followed by destruction runs it twice.
	/// </summary>
	public void Terminate()
	{
		CES2Scheduler scheduler = Game.Acquire<CES2Scheduler>();
		if ( scheduler != null )
		{
			scheduler.RemoveSystem( this );
		}

		if ( !m_hasBeenInitialized )
		{
			return;
		}

		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			m_eventList[i].Term();
		}

		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			m_conditionList[i].Term();
		}

		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			m_actionList[i].Term();
		}

		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			m_publisherList[i].Term();
		}

		for ( int i = 0; i < m_formulaList.Count; ++i )
		{
			m_formulaList[i].Term();
		}

		for ( int i = 0; i < m_terminatorList.Count; ++i )
		{
			m_terminatorList[i].Term();
		}
	}

	private void OnDestroy()
	{
		Terminate();
	}

	// properties
	public CESCompletionType CompletionType { get; set; }

	public bool IsComplete
	{
		get
		{
			return m_isComplete;
		}
		set
		{
			m_isComplete = value;
		}
	}

	/// <summary>
	/// Setting this is ignored while the system is complete. Turning it on runs Initialize only
	/// when m_initialized is false. Turning it off clears m_initialized so the next activation
	/// initializes again. It also clears IsActivated on all events, conditions and terminators.
	/// Actions are cleared only when m_resetOnSystemDeactivate is set, and those also lose
	/// IsComplete.
	/// </summary>
	public bool IsActive
	{
		get
		{
			return m_isActive;
		}
		set
		{
			if ( IsComplete )
			{
				return;
			}

			m_isActive = value;

			if ( m_isActive && !m_initialized )
			{
				Initialize();
				m_initialized = true;
			}
			else if ( !m_isActive )
			{
				// request a re-init the next time we're set active
				m_initialized = false;

				for ( int i = 0; i < m_actionList.Count; ++i )
				{
					CES2Action ac = m_actionList[i];
					if ( ac.m_resetOnSystemDeactivate )
					{
						ac.IsActivated = false;
						ac.IsComplete = false;
					}
				}

				for ( int i = 0; i < m_eventList.Count; ++i )
				{
					CES2Event ev = m_eventList[i];
					ev.IsActivated = false;
				}

				for ( int i = 0; i < m_terminatorList.Count; ++i )
				{
					CES2Terminator tm = m_terminatorList[i];
					tm.IsActivated = false;
				}

				for ( int i = 0; i < m_conditionList.Count; ++i )
				{
					CES2Condition cn = m_conditionList[i];
					cn.IsActivated = false;
				}
			}
		}
	}

	/// <summary>
	/// The getter always returns a value above every ID in use. For example, with IDs 3 and 7 in
	/// use and m_currentId at 5, it returns 8. CurrentID++ in the Duplicate methods gives the new
	/// object 8 and stores 9 through the setter. With no objects the highest ID counts as 0, so the
	/// first value is at least 1.
	/// </summary>
	public int CurrentID
	{
		get
		{
			int highID = GetHighestInUseID();
			if ( m_currentId <= highID )
			{
				m_currentId = highID + 1;
			}

			return m_currentId;
		}
		set
		{
			m_currentId = value;
		}
	}

	/// <summary>
	/// Returns a new array each call, so changing it does not change the stored names.
	/// </summary>
	public string[] TimerNames
	{
		get
		{
			return m_timerNames.ToArray();
		}
	}

	/// <summary>
	/// Only adds a name. The matching Timer objects are created from the names in Start.
	/// </summary>
	public void AddTimer( string name )
	{
		m_timerNames.Add( name );
	}

	/// <summary>
	/// Any out-of-range index, negative ones included, returns an empty string.
	/// </summary>
	public string GetTimerName( int idx )
	{
		if ( idx < 0 || idx >= m_timerNames.Count )
		{
			return string.Empty;
		}

		return m_timerNames[idx];
	}

	/// <summary>
	/// Names are matched exactly with IndexOf, so if a name is repeated only its first timer is
	/// reached. Unknown names are ignored.
	/// </summary>
	public void StartTimer( string name )
	{
		int timerIdx = m_timerNames.IndexOf( name );
		if ( timerIdx >= 0 )
		{
			Timer t = m_timers[timerIdx];
			t.StartTiming();
		}
	}

	public void StopTimer( string name )
	{
		int timerIdx = m_timerNames.IndexOf( name );
		if ( timerIdx >= 0 )
		{
			Timer t = m_timers[timerIdx];
			t.StopTiming();
		}
	}

	public bool IsTiming( string name )
	{
		int timerIdx = m_timerNames.IndexOf( name );
		if ( timerIdx >= 0 )
		{
			Timer t = m_timers[timerIdx];
			return t.IsTiming();
		}

		return false;
	}

	/// <summary>
	/// An unknown name returns false, the same as a timer whose time has not elapsed.
	/// </summary>
	public bool IsTimerElapsed( string name, float time )
	{
		int timerIdx = m_timerNames.IndexOf( name );
		if ( timerIdx >= 0 )
		{
			Timer t = m_timers[timerIdx];
			return t.IsRunElapsed( time );
		}

		return false;
	}

	/// <summary>
	/// Returns null for an unknown name, or when the timer list has not been built yet.
	/// </summary>
	public Timer GetTimer( string name )
	{
		int timerIdx = m_timerNames.IndexOf( name );
		if ( timerIdx >= 0 && m_timers != null )
		{
			Timer t = m_timers[timerIdx];
			return t;
		}

		return null;
	}

	/// <summary>
	/// Formats the elapsed time with one decimal using the current culture, for example 12.345 as
	/// "12.3". A timer that is not running gives "0.0", and an unknown name gives an empty string.
	/// </summary>
	public string GetTimerElapsedString( string name )
	{

		int timerIdx = m_timerNames.IndexOf( name );
		if ( timerIdx >= 0 )
		{
			Timer t = m_timers[timerIdx];
			if ( t.IsTiming() )
			{
				return t.GetElapsed().ToString( "N1" );
			}
			else
			{
				return "0.0";
			}
		}

		return string.Empty;
	}

	// object management
	public List<CES2Event> EventList
	{
		// The list properties return the live lists. Objects added through them skip the Add
		// methods, which are what set each object's System.
		get
		{
			return m_eventList;
		}
	}

	public List<CES2Action> ActionList
	{
		get
		{
			return m_actionList;
		}
	}

	public List<CES2Condition> ConditionList
	{
		get
		{
			return m_conditionList;
		}
	}

	public List<CES2Terminator> TerminatorList
	{
		get
		{
			return m_terminatorList;
		}
	}

	public List<CES2Publisher> PublisherList
	{
		get
		{
			return m_publisherList;
		}
	}

	public List<CES2Formula> FormulaList
	{
		get
		{
			return m_formulaList;
		}
	}

	public List<CES2SubSystem> SubSystemList
	{
		get
		{
			return m_subSystemList;
		}
	}

	public bool MarqueeDragging { get; set; }

	public bool SnapToGridMode { get; set; }

	/// <summary>
	/// Builds a new list in one pass. Each object is placed right after its latest prerequisite
	/// that is already in the new list, or at the end if none is there yet. Example: A(1), B(2),
	/// C(3, needs 1) gives [A], then [A,B], then C goes after A for [A,C,B]. A prerequisite that
	/// comes later in the input is not yet placed, so it is ignored.
	/// </summary>
	private List<T> SortCESObjectList<T>( List<T> objectList ) where T : CES2Object
	{
		List<T> sortedList = new List<T>();

		foreach ( T o in objectList )
		{
			int insertPos = -1;

			foreach ( int preReq in o.PrerequisiteList )
			{
				// find out if the prereq is already in our list
				int index = sortedList.FindIndex( x => x.m_cesID == preReq );

				if ( index == -1 )
				{
					// not in the current list, can skip
				}
				else if ( index > insertPos )
				{
					// if the prereq is found later than our current insert pos we need to bump ourselves up
					insertPos = index;
				}
			}

			if ( insertPos == -1 )
			{
				sortedList.Add( o );
			}
			else
			{
				sortedList.Insert( insertPos + 1, o );
			}
		}

		return sortedList;
	}

	/// <summary>
	/// Sorts every list, subsystems included, and replaces each list with a new instance. Lists
	/// taken earlier from the properties keep the old order.
	/// </summary>
	public void SortCESObjectLists()
	{
		m_eventList = SortCESObjectList( m_eventList );
		m_conditionList = SortCESObjectList( m_conditionList );
		m_actionList = SortCESObjectList( m_actionList );
		m_terminatorList = SortCESObjectList( m_terminatorList );
		m_publisherList = SortCESObjectList( m_publisherList );
		m_formulaList = SortCESObjectList( m_formulaList );
		m_subSystemList = SortCESObjectList( m_subSystemList );
	}

	/// <summary>
	/// Sets the object's System to this component before listing it. The Duplicate methods and
	/// CopySystem also add objects through these Add methods.
	/// </summary>
	public void AddEvent( CES2Event ev )
	{
		ev.System = this;
		m_eventList.Add( ev );
	}

	/// <summary>
	/// Copies the object and clones its task into the task container. The copy gets a fresh ID from
	/// CurrentID, and its rect is moved 50 units in x and y so it does not sit exactly over the
	/// original in the graph.
	/// </summary>
	public CES2Object DuplicateEvent( CES2Event obj )
	{
		CES2Event dupEvent = obj.CopyObject() as CES2Event;

		// clone the task as well
		if ( obj.Task != null )
		{
			dupEvent.CopyTask( obj.Task );
			SetTaskParentContainer( dupEvent.Task.gameObject );
		}

		dupEvent.m_cesID = CurrentID++;
		dupEvent.m_rc.x += 50;
		dupEvent.m_rc.y += 50;

		AddEvent( dupEvent );

		return dupEvent;
	}

	/// <summary>
	/// Strips prerequisites that point at this object from events, conditions, actions and
	/// terminators before removing it. Its task GameObject is then destroyed at once with
	/// DestroyImmediate.
	/// </summary>
	public void RemoveEvent( CES2Event ev )
	{
		// cull any prereqs pointing to this object
		RemovePrerequisiteById( ev.m_cesID );

		m_eventList.Remove( ev );
		MonoBehaviour.DestroyImmediate( ev.Task.gameObject );
	}

	public void AddAction( CES2Action ac )
	{
		ac.System = this;
		m_actionList.Add( ac );
	}

	public CES2Object DuplicateAction( CES2Action obj )
	{
		CES2Action dupAction = obj.CopyObject() as CES2Action;

		// clone the task as well
		if ( obj.Task != null )
		{
			dupAction.CopyTask( obj.Task );
			SetTaskParentContainer( dupAction.Task.gameObject );
		}

		dupAction.m_cesID = CurrentID++;
		dupAction.m_rc.x += 50;
		dupAction.m_rc.y += 50;

		AddAction( dupAction );

		return dupAction;
	}

	public void RemoveAction( CES2Action ac )
	{
		// cull any prereqs pointing to this object
		RemovePrerequisiteById( ac.m_cesID );

		m_actionList.Remove( ac );
		MonoBehaviour.DestroyImmediate( ac.Task.gameObject );
	}

	public void AddCondition( CES2Condition cn )
	{
		cn.System = this;
		m_conditionList.Add( cn );
	}

	public CES2Object DuplicateCondition( CES2Condition obj )
	{
		CES2Condition dupCondition = obj.CopyObject() as CES2Condition;

		// clone the task as well
		if ( obj.Task != null )
		{
			dupCondition.CopyTask( obj.Task );
			SetTaskParentContainer( dupCondition.Task.gameObject );
		}

		dupCondition.m_cesID = CurrentID++;
		dupCondition.m_rc.x += 50;
		dupCondition.m_rc.y += 50;

		AddCondition( dupCondition );

		return dupCondition;
	}

	public void RemoveCondition( CES2Condition cn )
	{
		// cull any prereqs pointing to this object
		RemovePrerequisiteById( cn.m_cesID );

		m_conditionList.Remove( cn );
		MonoBehaviour.DestroyImmediate( cn.Task.gameObject );
	}

	public void AddTerminator( CES2Terminator tm )
	{
		tm.System = this;
		m_terminatorList.Add( tm );
	}

	/// <summary>
	/// No task is cloned here; the copy only gets a new ID and the 50-unit offset. DuplicateFormula
	/// works the same way.
	/// </summary>
	public CES2Object DuplicateTerminator( CES2Terminator obj )
	{
		CES2Terminator dupTerminator = obj.CopyObject() as CES2Terminator;

		dupTerminator.m_cesID = CurrentID++;
		dupTerminator.m_rc.x += 50;
		dupTerminator.m_rc.y += 50;

		AddTerminator( dupTerminator );

		return dupTerminator;
	}

	public void RemoveTerminator( CES2Terminator tm )
	{
		// cull any prereqs pointing to this object
		RemovePrerequisiteById( tm.m_cesID );
		m_terminatorList.Remove( tm );
	}

	public void AddSubSystem( CES2SubSystem ss )
	{
		ss.System = this;
		m_subSystemList.Add( ss );
	}

	/// <summary>
	/// The copy is added first, so it already has its new ID and owning system when
	/// DuplicateChildren receives both.
	/// </summary>
	public CES2Object DuplicateSubSystem( CES2SubSystem obj )
	{
		CES2SubSystem dupSubSystem = obj.CopyObject() as CES2SubSystem;
		dupSubSystem.m_cesID = CurrentID++;
		dupSubSystem.m_rc.x += 50;
		dupSubSystem.m_rc.y += 50;

		AddSubSystem( dupSubSystem );

		obj.DuplicateChildren( dupSubSystem.m_cesID, dupSubSystem.System );

		return dupSubSystem;
	}

	/// <summary>
	/// removeChildren chooses between deleting the subsystem's children and promoting them. The
	/// children are handled before the subsystem leaves the list, and no prerequisites are culled
	/// here.
	/// </summary>
	public void RemoveSubSystem( CES2SubSystem ss, bool removeChildren )
	{
		// cull children
		if ( removeChildren )
		{
			ss.DeleteChildren();
		}
		else
		{
			ss.PromoteChildren();
		}

		m_subSystemList.Remove( ss );
	}

	/// <summary>
	/// Sets the disabled flag and calls DisableSystem on the subsystem with this ID. An unknown ID,
	/// or an ID that belongs to another kind of object, is ignored.
	/// </summary>
	public void DisableSubSystem( int ssID, bool disable )
	{
		CES2Object checkObj = FindObjectByID( ssID );
		if ( checkObj != null && checkObj.IsSubSystem )
		{
			CES2SubSystem ss = (CES2SubSystem)checkObj;
			ss.m_disabled = disable;
			ss.DisableSystem( disable );
		}
	}

	public void AddPublisher( CES2Publisher pb )
	{
		pb.System = this;
		m_publisherList.Add( pb );
	}

	public CES2Object DuplicatePublisher( CES2Publisher obj )
	{
		CES2Publisher dupPublisher = obj.CopyObject() as CES2Publisher;

		// clone the task as well
		if ( obj.Task != null )
		{
			dupPublisher.CopyTask( obj.Task );
			SetTaskParentContainer( dupPublisher.Task.gameObject );
		}

		dupPublisher.m_cesID = CurrentID++;
		dupPublisher.m_rc.x += 50;
		dupPublisher.m_rc.y += 50;

		AddPublisher( dupPublisher );

		return dupPublisher;
	}

	/// <summary>
	/// Other objects refer to publishers through subscriptions, not prerequisites. So removing one
	/// strips subscriptions to its ID from every action before its task GameObject is destroyed.
	/// </summary>
	public void RemovePublisher( CES2Publisher pb )
	{
		// cull any subscriptions pointing to this object
		RemoveSubscriptionById( pb.m_cesID );
		m_publisherList.Remove( pb );
		MonoBehaviour.DestroyImmediate( pb.Task.gameObject );
	}

	public void AddFormula( CES2Formula fm )
	{
		fm.System = this;
		m_formulaList.Add( fm );
	}

	public CES2Object DuplicateFormula( CES2Formula obj )
	{
		CES2Formula dupFormula = obj.CopyObject() as CES2Formula;

		dupFormula.m_cesID = CurrentID++;
		dupFormula.m_rc.x += 50;
		dupFormula.m_rc.y += 50;

		AddFormula( dupFormula );

		return dupFormula;
	}

	/// <summary>
	/// Strips subscriptions to the formula's ID and destroys the task GameObjects of the publishers
	/// it holds. Each of those publishers is also removed from the system's publisher list;
	/// List.Remove does nothing for one that is not there.
	/// </summary>
	public void RemoveFormula( CES2Formula fm )
	{
		// cull any subscriptions pointing to this object
		RemoveSubscriptionById( fm.m_cesID );

		// cull any publishers owned by our formula

		foreach ( CES2Publisher pub in fm.PublisherList )
		{
			// some may not have tasks yet, make sure they do
			if ( pub.Task != null )
			{
				MonoBehaviour.DestroyImmediate( pub.Task.gameObject );
			}

			m_publisherList.Remove( pub );
		}

		m_formulaList.Remove( fm );
	}

	/// <summary>
	/// Runs CheckSubSystemValidity over events, conditions, actions and terminators. That check
	/// sets any SubSystemID pointing at a missing or non-subsystem object back to -1, and the
	/// hierarchy may then be rebuilt. Publishers, formulas and subsystems are not checked here.
	/// </summary>
	public void SubSystemSafetyCheck()
	{
		bool changed = true;

		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			if ( CheckSubSystemValidity( m_eventList[i] ) )
			{
				changed = false;
			}
		}

		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			if ( CheckSubSystemValidity( m_conditionList[i] ) )
			{
				changed = false;
			}
		}

		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			if ( CheckSubSystemValidity( m_actionList[i] ) )
			{
				changed = false;
			}
		}

		for ( int i = 0; i < m_terminatorList.Count; ++i )
		{
			if ( CheckSubSystemValidity( m_terminatorList[i] ) )
			{
				changed = false;
			}
		}

		if ( !changed )
		{
			BuildHierarchy();
		}
	}

	/// <summary>
	/// Returns false only after fixing a bad parent: a SubSystemID of 0 or more whose object is
	/// absent or not a subsystem becomes -1, the top level. Top-level objects and objects with a
	/// valid parent return true.
	/// </summary>
	private bool CheckSubSystemValidity( CES2Object obj )
	{
		if ( obj.SubSystemID >= 0 )
		{
			// check the subsystem, probably safer to not trust it and just do some integrity checks.
			CES2Object checkObj = FindObjectByID( obj.SubSystemID );
			if ( checkObj == null || !checkObj.IsSubSystem )
			{
				obj.SubSystemID = -1;
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Only actions hold subscriptions, so only the action list is visited.
	/// </summary>
	public void RemoveSubscriptionById( int id )
	{
		foreach ( CES2Action ac in m_actionList )
		{
			ac.RemoveSubscription( id );
		}
	}

	/// <summary>
	/// Only events, conditions, actions and terminators hold prerequisites here. Publishers,
	/// formulas and subsystems are not visited.
	/// </summary>
	public void RemovePrerequisiteById( int id )
	{
		foreach ( CES2Event ev in m_eventList )
		{
			ev.RemovePrerequisite( id );
		}

		foreach ( CES2Condition cn in m_conditionList )
		{
			cn.RemovePrerequisite( id );
		}

		foreach ( CES2Action ac in m_actionList )
		{
			ac.RemovePrerequisite( id );
		}

		foreach ( CES2Terminator tm in m_terminatorList )
		{
			tm.RemovePrerequisite( id );
		}
	}

	/// <summary>
	/// Asks the same four kinds of object to validate their own prerequisite lists, in the same
	/// order as RemovePrerequisiteById.
	/// </summary>
	public void ValidatePrerequisites()
	{
		foreach ( CES2Event ev in m_eventList )
		{
			ev.ValidatePrerequisites();
		}

		foreach ( CES2Condition cn in m_conditionList )
		{
			cn.ValidatePrerequisites();
		}

		foreach ( CES2Action ac in m_actionList )
		{
			ac.ValidatePrerequisites();
		}

		foreach ( CES2Terminator tm in m_terminatorList )
		{
			tm.ValidatePrerequisites();
		}
	}

	/// <summary>
	/// A linear search in this order: events, actions, conditions, terminators, publishers,
	/// formulas, subsystems. The first match wins, so if two objects shared an ID, the one in the
	/// earlier list would hide the other. Returns null when nothing matches.
	/// </summary>
	public CES2Object FindObjectByID( int id )
	{
		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			if ( m_eventList[i].m_cesID == id )
			{
				return m_eventList[i];
			}
		}

		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			if ( m_actionList[i].m_cesID == id )
			{
				return m_actionList[i];
			}
		}

		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			if ( m_conditionList[i].m_cesID == id )
			{
				return m_conditionList[i];
			}
		}

		for ( int i = 0; i < m_terminatorList.Count; ++i )
		{
			if ( m_terminatorList[i].m_cesID == id )
			{
				return m_terminatorList[i];
			}
		}

		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			if ( m_publisherList[i].m_cesID == id )
			{
				return m_publisherList[i];
			}
		}

		for ( int i = 0; i < m_formulaList.Count; ++i )
		{
			if ( m_formulaList[i].m_cesID == id )
			{
				return m_formulaList[i];
			}
		}

		for ( int i = 0; i < m_subSystemList.Count; ++i )
		{
			if ( m_subSystemList[i].m_cesID == id )
			{
				return m_subSystemList[i];
			}
		}

		return null;
	}

	public CES2Publisher FindPublisherByID( int id )
	{
		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			if ( m_publisherList[i].m_cesID == id )
			{
				return m_publisherList[i];
			}
		}

		return null;
	}

	public CES2Formula FindFormulaByID( int id )
	{
		for ( int i = 0; i < m_formulaList.Count; ++i )
		{
			if ( m_formulaList[i].m_cesID == id )
			{
				return m_formulaList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Matches m_name by case-insensitive substring across all seven lists and appends matches to
	/// results without clearing it. Example: "door" matches "Open Door" and "DOORWAY". In .NET,
	/// IndexOf of an empty string returns 0, so an empty search matches every object.
	/// </summary>
	public void FindObjectsByName( string searchName, ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			if ( m_eventList[i].m_name.IndexOf( searchName, System.StringComparison.OrdinalIgnoreCase ) >= 0 )
			{
				results.Add( m_eventList[i] );
			}
		}

		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			if ( m_actionList[i].m_name.IndexOf( searchName, System.StringComparison.OrdinalIgnoreCase ) >= 0 )
			{
				results.Add( m_actionList[i] );
			}
		}

		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			if ( m_conditionList[i].m_name.IndexOf( searchName, System.StringComparison.OrdinalIgnoreCase ) >= 0 )
			{
				results.Add( m_conditionList[i] );
			}
		}

		for ( int i = 0; i < m_terminatorList.Count; ++i )
		{
			if ( m_terminatorList[i].m_name.IndexOf( searchName, System.StringComparison.OrdinalIgnoreCase ) >= 0 )
			{
				results.Add( m_terminatorList[i] );
			}
		}

		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			if ( m_publisherList[i].m_name.IndexOf( searchName, System.StringComparison.OrdinalIgnoreCase ) >= 0 )
			{
				results.Add( m_publisherList[i] );
			}
		}

		for ( int i = 0; i < m_formulaList.Count; ++i )
		{
			if ( m_formulaList[i].m_name.IndexOf( searchName, System.StringComparison.OrdinalIgnoreCase ) >= 0 )
			{
				results.Add( m_formulaList[i] );
			}
		}

		for ( int i = 0; i < m_subSystemList.Count; ++i )
		{
			if ( m_subSystemList[i].m_name.IndexOf( searchName, System.StringComparison.OrdinalIgnoreCase ) >= 0 )
			{
				results.Add( m_subSystemList[i] );
			}
		}
	}

	/// <summary>
	/// Gathers a fresh reference list for each object. The object is added once, at the first
	/// reference whose m_gameObj equals refObj. Terminators and subsystems are not searched.
	/// Formulas are searched through their publishers, and the formula is added once for each of
	/// its publishers that matches.
	/// </summary>
	public void FindObjectsByReference( GameObject refObj, ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			List<CESReferenceObject> refObjects = new List<CESReferenceObject>();
			m_eventList[i].GatherReferences( ref refObjects );

			for ( int r = 0; r < refObjects.Count; ++r )
			{
				if ( refObjects[r].m_gameObj == refObj )
				{
					results.Add( m_eventList[i] );
					break;
				}
			}
		}

		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			List<CESReferenceObject> refObjects = new List<CESReferenceObject>();
			m_actionList[i].GatherReferences( ref refObjects );

			for ( int r = 0; r < refObjects.Count; ++r )
			{
				if ( refObjects[r].m_gameObj == refObj )
				{
					results.Add( m_actionList[i] );
					break;
				}
			}
		}

		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			List<CESReferenceObject> refObjects = new List<CESReferenceObject>();
			m_conditionList[i].GatherReferences( ref refObjects );

			for ( int r = 0; r < refObjects.Count; ++r )
			{
				if ( refObjects[r].m_gameObj == refObj )
				{
					results.Add( m_conditionList[i] );
					break;
				}
			}
		}

		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			List<CESReferenceObject> refObjects = new List<CESReferenceObject>();
			m_publisherList[i].GatherReferences( ref refObjects );

			for ( int r = 0; r < refObjects.Count; ++r )
			{
				if ( refObjects[r].m_gameObj == refObj )
				{
					results.Add( m_publisherList[i] );
					break;
				}
			}
		}

		for ( int formIdx = 0; formIdx < m_formulaList.Count; ++formIdx )
		{
			for ( int i = 0; i < m_formulaList[formIdx].PublisherList.Count; ++i )
			{
				List<CESReferenceObject> refObjects = new List<CESReferenceObject>();
				m_formulaList[formIdx].PublisherList[i].GatherReferences( ref refObjects );

				for ( int r = 0; r < refObjects.Count; ++r )
				{
					if ( refObjects[r].m_gameObj == refObj )
					{
						results.Add( m_formulaList[formIdx] );
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// These Find methods append to results without clearing it, so callers can collect across
	/// several calls. Matching is an exact m_taskType comparison.
	/// </summary>
	public void FindActionsByType( ActionTaskType type, ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			if ( m_actionList[i].m_taskType == type )
			{
				results.Add( m_actionList[i] );
			}
		}
	}

	public void FindEventsByType( EventTaskType type, ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			if ( m_eventList[i].m_taskType == type )
			{
				results.Add( m_eventList[i] );
			}
		}
	}

	public void FindConditionsByType( ConditionTaskType type, ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			if ( m_conditionList[i].m_taskType == type )
			{
				results.Add( m_conditionList[i] );
			}
		}
	}

	public void FindPublishersByType( PublisherTaskType type, ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			if ( m_publisherList[i].m_taskType == type )
			{
				results.Add( m_publisherList[i] );
			}
		}
	}

	/// <summary>
	/// Appends every object of one kind with no filtering. The FindAll methods below work the same
	/// way for the other kinds.
	/// </summary>
	public void FindAllActions( ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_actionList.Count; ++i )
		{
			results.Add( m_actionList[i] );
		}
	}

	public void FindAllEvents( ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_eventList.Count; ++i )
		{
			results.Add( m_eventList[i] );
		}
	}

	public void FindAllConditions( ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_conditionList.Count; ++i )
		{
			results.Add( m_conditionList[i] );
		}
	}

	public void FindAllPublishers( ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_publisherList.Count; ++i )
		{
			results.Add( m_publisherList[i] );
		}
	}

	public void FindAllFormulas( ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_formulaList.Count; ++i )
		{
			results.Add( m_formulaList[i] );
		}
	}

	public void FindAllSubSystems( ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_subSystemList.Count; ++i )
		{
			results.Add( m_subSystemList[i] );
		}
	}

	public void FindAllTerminators( ref List<CES2Object> results )
	{
		for ( int i = 0; i < m_terminatorList.Count; ++i )
		{
			results.Add( m_terminatorList[i] );
		}
	}

	/// <summary>
	/// Sends the object to the Remove method for its CES type. deleteChildren only matters for
	/// subsystems, and unknown types are ignored.
	/// </summary>
	public void RemoveObject( CES2Object obj, bool deleteChildren = true )
	{
		switch ( obj.GetCESType() )
		{
			case CESObjectType.Action:
				RemoveAction( obj as CES2Action );
				break;
			case CESObjectType.Condition:
				RemoveCondition( obj as CES2Condition );
				break;
			case CESObjectType.Event:
				RemoveEvent( obj as CES2Event );
				break;
			case CESObjectType.Terminator:
				RemoveTerminator( obj as CES2Terminator );
				break;
			case CESObjectType.Publisher:
				RemovePublisher( obj as CES2Publisher );
				break;
			case CESObjectType.Formula:
				RemoveFormula( obj as CES2Formula );
				break;
			case CESObjectType.SubSystem:
				RemoveSubSystem( obj as CES2SubSystem, deleteChildren );
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Replaces every list with a new one and fills it with CopyObject copies of the source's
	/// objects. Each copy goes through the Add methods, so its System points at this component.
	/// Unlike the Duplicate methods, this gives no new IDs, no offsets and no task clones. srcCES
	/// is never reassigned.
	/// </summary>
	public void CopySystem( ref CauseAndEffectSystem srcCES )
	{
		m_eventList = new List<CES2Event>();
		m_actionList = new List<CES2Action>();
		m_conditionList = new List<CES2Condition>();
		m_terminatorList = new List<CES2Terminator>();
		m_publisherList = new List<CES2Publisher>();
		m_formulaList = new List<CES2Formula>();
		m_subSystemList = new List<CES2SubSystem>();

		for ( int i = 0; i < srcCES.EventList.Count; ++i )
		{
			CES2Event ev = srcCES.EventList[i].CopyObject() as CES2Event;
			AddEvent( ev );
		}

		for ( int i = 0; i < srcCES.ActionList.Count; ++i )
		{
			CES2Action ac = srcCES.ActionList[i].CopyObject() as CES2Action;
			AddAction( ac );
		}

		for ( int i = 0; i < srcCES.ConditionList.Count; ++i )
		{
			CES2Condition cn = srcCES.ConditionList[i].CopyObject() as CES2Condition;
			AddCondition( cn );
		}

		for ( int i = 0; i < srcCES.TerminatorList.Count; ++i )
		{
			CES2Terminator tm = srcCES.TerminatorList[i].CopyObject() as CES2Terminator;
			AddTerminator( tm );
		}

		for ( int i = 0; i < srcCES.PublisherList.Count; ++i )
		{
			CES2Publisher pb = srcCES.PublisherList[i].CopyObject() as CES2Publisher;
			AddPublisher( pb );
		}

		for ( int i = 0; i < srcCES.FormulaList.Count; ++i )
		{
			CES2Formula fm = srcCES.FormulaList[i].CopyObject() as CES2Formula;
			AddFormula( fm );
		}

		for ( int i = 0; i < srcCES.SubSystemList.Count; ++i )
		{
			CES2SubSystem ss = srcCES.SubSystemList[i].CopyObject() as CES2SubSystem;
			AddSubSystem( ss );
		}
	}

	/// <summary>
	/// Returns null when the object's type matches none of the cases.
	/// </summary>
	public CES2Object DuplicateObject( CES2Object obj )
	{
		CES2Object dupObj = null;
		switch ( obj.GetCESType() )
		{
			case CESObjectType.Action:
				dupObj = DuplicateAction( obj as CES2Action );
				break;
			case CESObjectType.Condition:
				dupObj = DuplicateCondition( obj as CES2Condition );
				break;
			case CESObjectType.Event:
				dupObj = DuplicateEvent( obj as CES2Event );
				break;
			case CESObjectType.Terminator:
				dupObj = DuplicateTerminator( obj as CES2Terminator );
				break;
			case CESObjectType.Publisher:
				dupObj = DuplicatePublisher( obj as CES2Publisher );
				break;
			case CESObjectType.Formula:
				dupObj = DuplicateFormula( obj as CES2Formula );
				break;
			case CESObjectType.SubSystem:
				dupObj = DuplicateSubSystem( obj as CES2SubSystem );
				break;
		}

		return dupObj;
	}

	/// <summary>
	/// Collects direct children only, meaning objects whose SubSystemID equals parentID. Any
	/// negative ID, including the top level's -1, returns nothing.
	/// </summary>
	public void GetObjectsOfSubSystem( int parentID, ref List<CES2Object> children )
	{
		if ( parentID < 0 )
		{
			return; // invalid
		}

		foreach ( CES2Event ev in m_eventList )
		{
			if ( ev.SubSystemID == parentID )
			{
				children.Add( ev );
			}
		}

		foreach ( CES2Condition cn in m_conditionList )
		{
			if ( cn.SubSystemID == parentID )
			{
				children.Add( cn );
			}
		}

		foreach ( CES2Action ac in m_actionList )
		{
			if ( ac.SubSystemID == parentID )
			{
				children.Add( ac );
			}
		}

		foreach ( CES2Terminator tm in m_terminatorList )
		{
			if ( tm.SubSystemID == parentID )
			{
				children.Add( tm );
			}
		}

		foreach ( CES2Publisher pb in m_publisherList )
		{
			if ( pb.SubSystemID == parentID )
			{
				children.Add( pb );
			}
		}

		foreach ( CES2Formula form in m_formulaList )
		{
			if ( form.SubSystemID == parentID )
			{
				children.Add( form );
			}
		}

		foreach ( CES2SubSystem ss in m_subSystemList )
		{
			if ( ss.SubSystemID == parentID )
			{
				children.Add( ss );
			}
		}
	}

	// spacially calculate the total extents in graph space (x,y) of the CES
	public Vector2 GetExtents()
	{
		// The result is the largest xMax and the largest yMax over all objects, starting from
		// zero. An empty system gives (0, 0), and objects wholly at negative coordinates never
		// lower it. Example: rects ending at (300, 80) and (120, 400) give (300, 400).
		Vector2 vExtents = Vector2.zero;

		foreach ( CES2Object obj in m_eventList )
		{
			UpdateExtents( obj, ref vExtents );
		}

		foreach ( CES2Object obj in m_conditionList )
		{
			UpdateExtents( obj, ref vExtents );
		}

		foreach ( CES2Object obj in m_actionList )
		{
			UpdateExtents( obj, ref vExtents );
		}

		foreach ( CES2Object obj in m_terminatorList )
		{
			UpdateExtents( obj, ref vExtents );
		}

		foreach ( CES2Object obj in m_publisherList )
		{
			UpdateExtents( obj, ref vExtents );
		}

		foreach ( CES2Object obj in m_formulaList )
		{
			UpdateExtents( obj, ref vExtents );
		}

		foreach ( CES2Object obj in m_subSystemList )
		{
			UpdateExtents( obj, ref vExtents );
		}

		return vExtents;
	}

	private void UpdateExtents( CES2Object obj, ref Vector2 vExtents )
	{
		if ( obj.m_rc.xMax > vExtents.x )
		{
			vExtents.x = obj.m_rc.xMax;
		}

		if ( obj.m_rc.yMax > vExtents.y )
		{
			vExtents.y = obj.m_rc.yMax;
		}
	}

	/// <summary>
	/// Only clears m_initialized, so Initialize runs again the next time IsActive is set to true.
	/// </summary>
	public void Reset()
	{
		m_initialized = false;
	}

	// hierarchy is an in-memory representation of the flat lists that holds the graph data above
	public CES2SubSystem Hierarchy
	{
		get
		{
			return m_topLevelSubSystem;
		}
	}

	/// <summary>
	/// Replaces the top-level subsystem on each call and clears every subsystem's inner lists
	/// before refilling them. Objects with SubSystemID -1 go under the top level; others go under
	/// the subsystem with that ID, which also nests subsystems. An object whose parent ID names a
	/// missing or non-subsystem object is left out of the tree.
	/// </summary>
	public void BuildHierarchy()
	{
		// build a new hierarchy
		m_topLevelSubSystem = new CES2SubSystem( "TopLevel", this );

		// add all CESObjects to the hierarchy

		List<CES2Object> heirObjects = new List<CES2Object>();

		foreach ( CES2Object obj in m_eventList )
		{
			heirObjects.Add( obj );
		}

		foreach ( CES2Object obj in m_conditionList )
		{
			heirObjects.Add( obj );
		}

		foreach ( CES2Object obj in m_actionList )
		{
			heirObjects.Add( obj );
		}

		foreach ( CES2Object obj in m_terminatorList )
		{
			heirObjects.Add( obj );
		}

		foreach ( CES2Object obj in m_publisherList )
		{
			heirObjects.Add( obj );
		}

		foreach ( CES2Object obj in m_formulaList )
		{
			heirObjects.Add( obj );
		}

		foreach ( CES2SubSystem obj in m_subSystemList )
		{
			// clear the subsystem's inner lists - these will be populated as part of the step below
			obj.ClearHierarchy();
			heirObjects.Add( obj );
		}

		// if an object is parented to anything but -1 (top) it is not in the root-level list
		// it will be populated when we pass through subsystems
		for ( int i = 0; i < heirObjects.Count; ++i )
		{
			CES2Object curObj = heirObjects[i];
			if ( curObj.SubSystemID == -1 )
			{
				m_topLevelSubSystem.AddToHierarchy( curObj );
			}
			else
			{
				CES2Object checkObj = FindObjectByID( curObj.SubSystemID );
				if ( checkObj != null && checkObj.IsSubSystem )
				{
					CES2SubSystem parentSS = (CES2SubSystem)checkObj;
					parentSS.AddToHierarchy( curObj );
				}
			}
		}
	}

	// removes all references to subsystems so that the lists are flattened
	public void Flatten()
	{
		// Moves all non-subsystem objects to the top level and empties the subsystem list.
		// Hierarchy keeps the old tree until BuildHierarchy runs again.
		foreach ( CES2Object obj in m_eventList )
		{
			obj.SubSystemID = -1;
		}

		foreach ( CES2Object obj in m_conditionList )
		{
			obj.SubSystemID = -1;
		}

		foreach ( CES2Object obj in m_actionList )
		{
			obj.SubSystemID = -1;
		}

		foreach ( CES2Object obj in m_terminatorList )
		{
			obj.SubSystemID = -1;
		}

		foreach ( CES2Object obj in m_publisherList )
		{
			obj.SubSystemID = -1;
		}

		foreach ( CES2Object obj in m_formulaList )
		{
			obj.SubSystemID = -1;
		}

		m_subSystemList.Clear();
	}

	// Name Management

	public bool IsNameUnique( string objName, CES2Object ignoreObj = null )
	{
		// Compares names exactly and case-sensitively across all seven lists. ignoreObj is
		// skipped, so an object being renamed does not clash with its own current name.
		foreach ( CES2Object obj in m_eventList )
		{
			if ( obj != ignoreObj && obj.m_name == objName )
			{
				return false;
			}
		}

		foreach ( CES2Object obj in m_conditionList )
		{
			if ( obj != ignoreObj && obj.m_name == objName )
			{
				return false;
			}
		}

		foreach ( CES2Object obj in m_actionList )
		{
			if ( obj != ignoreObj && obj.m_name == objName )
			{
				return false;
			}
		}

		foreach ( CES2Object obj in m_terminatorList )
		{
			if ( obj != ignoreObj && obj.m_name == objName )
			{
				return false;
			}
		}

		foreach ( CES2Object obj in m_publisherList )
		{
			if ( obj != ignoreObj && obj.m_name == objName )
			{
				return false;
			}
		}

		foreach ( CES2Object obj in m_formulaList )
		{
			if ( obj != ignoreObj && obj.m_name == objName )
			{
				return false;
			}
		}

		foreach ( CES2Object obj in m_subSystemList )
		{
			if ( obj != ignoreObj && obj.m_name == objName )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Covers all seven lists. The search starts at 0, so negative IDs never raise the result.
	/// </summary>
	private int GetHighestInUseID()
	{
		int highestID = 0;
		foreach ( CES2Object obj in m_eventList )
		{
			if ( obj.m_cesID > highestID )
			{
				highestID = obj.m_cesID;
			}
		}

		foreach ( CES2Object obj in m_conditionList )
		{
			if ( obj.m_cesID > highestID )
			{
				highestID = obj.m_cesID;
			}
		}

		foreach ( CES2Object obj in m_actionList )
		{
			if ( obj.m_cesID > highestID )
			{
				highestID = obj.m_cesID;
			}
		}

		foreach ( CES2Object obj in m_terminatorList )
		{
			if ( obj.m_cesID > highestID )
			{
				highestID = obj.m_cesID;
			}
		}

		foreach ( CES2Object obj in m_publisherList )
		{
			if ( obj.m_cesID > highestID )
			{
				highestID = obj.m_cesID;
			}
		}

		foreach ( CES2Object obj in m_formulaList )
		{
			if ( obj.m_cesID > highestID )
			{
				highestID = obj.m_cesID;
			}
		}

		foreach ( CES2Object obj in m_subSystemList )
		{
			if ( obj.m_cesID > highestID )
			{
				highestID = obj.m_cesID;
			}
		}

		return highestID;
	}

	/// <summary>
	/// Returns desiredName if it is free. Otherwise it appends a space and the smallest free
	/// counter starting from 0. Example: with "Door" and "Door 0" taken, it returns "Door 1". Each
	/// candidate rechecks all lists.
	/// </summary>
	public string GetUniqueName( string desiredName, CES2Object ignoreObj = null )
	{
		if ( !IsNameUnique( desiredName, ignoreObj ) )
		{
			int count = 0;
			while ( !IsNameUnique( desiredName + " " + count, ignoreObj ) )
			{
				count++;
			}

			return desiredName + " " + count;
		}

		return desiredName;
	}

	// Data Management

	public CauseAndEffectSerializer GetSerializer()
	{
		// Each call creates a new serializer filled from this component's current state.
		CauseAndEffectSerializer serializer = new CauseAndEffectSerializer();
		serializer.Fill( this );

		return serializer;
	}

	/// <summary>
	/// Matches the task's exact runtime type, so tasks whose type derives from t are not returned.
	/// Actions with no task are skipped.
	/// </summary>
	public CES2Action[] GetActionsOfTaskType( System.Type t )
	{
		List<CES2Action> result = new List<CES2Action>();

		foreach ( CES2Action action in m_actionList )
		{
			if ( action.Task != null && action.Task.GetType() == t )
			{
				result.Add( action );
			}
		}

		return result.ToArray();
	}

	/// <summary>
	/// When m_checkpointSubSystems is on, each subsystem marked checkpointed in the given system is
	/// disabled in this one, matched by ID. A null argument does nothing.
	/// </summary>
	public void SyncSubSystems( CauseAndEffectSystem checkpointedCES )
	{
		if ( m_checkpointSubSystems && checkpointedCES != null )
		{
			List<CES2SubSystem> list = checkpointedCES.m_subSystemList;
			foreach ( CES2SubSystem ss in list )
			{
				if ( ss.IsCheckpointed )
				{
					CES2SubSystem targetSS = FindObjectByID( ss.m_cesID ) as CES2SubSystem;
					targetSS.DisableSystem( true );
				}
			}
		}
	}

	/// <summary>
	/// Does nothing once the system is complete. Otherwise events, conditions, actions, publishers
	/// and formulas each add their references to one shared list, in that order; terminators and
	/// subsystems are not visited. Initialize and ResetSystem both call this.
	/// </summary>
	public void GatherReferences()
	{
		if ( IsComplete )
		{
			// nothing can change here, we can skip gathering refs
			return;
		}

		List<CESReferenceObject> references = new List<CESReferenceObject>();

		foreach ( CES2Event curEvent in EventList )
		{
			curEvent.GatherReferences( ref references );
		}

		foreach ( CES2Condition curCondition in ConditionList )
		{
			curCondition.GatherReferences( ref references );
		}

		foreach ( CES2Action curAction in ActionList )
		{
			curAction.GatherReferences( ref references );
		}

		foreach ( CES2Publisher curPublisher in PublisherList )
		{
			curPublisher.GatherReferences( ref references );
		}

		foreach ( CES2Formula curFormula in FormulaList )
		{
			curFormula.GatherReferences( ref references );
		}
	}

	/// <summary>
	/// Set by Initialize and never cleared. Terminate uses it to decide whether objects need Term.
	/// </summary>
	private bool m_hasBeenInitialized;
	private bool m_isActive;
	private bool m_isComplete;
	/// <summary>
	/// Set only by the IsActive setter. It is cleared on deactivation and by Reset, so the next
	/// activation runs Initialize again.
	/// </summary>
	private bool m_initialized;
	private bool m_isCheckpointed;
	/// <summary>
	/// Set in Start when an action task uses the fixed loop. FixedUpdate does nothing while it is
	/// false.
	/// </summary>
	private bool m_useFixedUpdateLoop;
	/// <summary>
	/// Built in Start, one entry per name in m_timerNames and in the same order.
	/// </summary>
	private List<Timer> m_timers;
	/// <summary>
	/// The cached container transform. It can be null until SetTaskParentContainer finds or creates
	/// the container.
	/// </summary>
	private Transform m_taskContainer;
	/// <summary>
	/// Root of the in-memory tree behind Hierarchy. It is null until BuildHierarchy first runs.
	/// </summary>
	private CES2SubSystem m_topLevelSubSystem;
	/// <summary>
	/// Marks that the level-load activation in Update has already happened.
	/// </summary>
	private bool m_zoneLoaded;
	private UIManager m_observedUiManager;
	private SaveLoadManager m_slm;

	public CESActivationHandler ActivationOccurred;
}
