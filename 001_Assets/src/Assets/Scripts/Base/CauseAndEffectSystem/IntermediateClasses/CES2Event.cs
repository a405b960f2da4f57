/*
 * Turns the firing of one event task into this cause-and-effect node's completion state. The task
 * is a component on a hidden, inactive GameObject, which CreateTask builds from m_taskType and
 * CopyTask clones from another task. Each Update first clears a completion queued for reset on the
 * previous frame, then lets the task run DoUpdate while the node is activated and enabled. For
 * m_alwaysFire it then queues the next reset, and it runs base.Update last. The EventTriggered
 * setter accepts only true, logs it, and then either completes the event at once or starts a
 * randomized post delay. Unlike a condition, a false value never clears completion; only the
 * queued reset does.
 */
using UnityEngine;
using System;
using MIVIRO;
using System.Collections.Generic;
[Serializable]
public class CES2Event : CES2Object {
	/// <summary>
	/// Makes completion clear itself one Update later so the event can fire again; IsRecurring
	/// reports this flag.
	/// </summary>
	public bool				m_alwaysFire = false;

	/// <summary>
	/// Selects the concrete task component that CreateTask adds.
	/// </summary>
	public EventTaskType	m_taskType;

	/// <summary>
	/// Set after the task runs in one Update and consumed at the top of the next.
	/// </summary>
	bool					m_resetPending		= false;

	[SerializeField]private CESEventTask	m_currentTask;

	public CES2Event() {}
	/// <summary>
	/// The base constructor runs first, so its setup from name and system is in place before
	/// CreateTask reads this.System.
	/// </summary>
	public CES2Event(string name, CauseAndEffectSystem system) : base(name, system) {
		CreateTask();
	}

	public override CESObjectType GetCESType() 		{ return CESObjectType.Event; }

	/// <summary>
	/// Events accept only a post delay, which EventTriggered applies.
	/// </summary>
	public override bool CanDoPreTimer()			{ return false; }
	public override bool CanDoPostTimer() 			{ return true; }
	public override Color GetDefaultColor()			{ return Color.red; }
	public override bool IsRecurring()				{ return m_alwaysFire; }

	public override CESTask GetTask() { return Task; }
	/// <summary>
	/// Correct only while the EventTaskType values run 0, 1, 2 and so on; an out-of-range value
	/// throws IndexOutOfRangeException.
	/// </summary>
	public static string GetTaskTypeName(EventTaskType type) {
		string[] list = global::System.Enum.GetNames( typeof(EventTaskType) );
		return list[(int)type];
	}
	/// <summary>
	/// Delegates to the task with no null check, so a task must exist.
	/// </summary>
	public override void GatherReferences(ref List<CESReferenceObject> referenceList) {
		Task.AddReferences( this, ref referenceList );
	}
	public override string GetTaskIconPath() {
		return Task.GetTaskIconPath();
	}
	/// <summary>
	/// Dropping a queued reset means a reinitialized event does not clear a completion on its first
	/// Update; CESEventTask.Init also sets the task's parent.
	/// </summary>
	public override void Init() {
		base.Init();
		m_resetPending = false;
		if (Task != null)
			Task.Init(this);
	}

	/// <summary>
	/// Trace: in frame N the task sets EventTriggered, IsComplete becomes true and the check below
	/// queues a reset. At the top of frame N+1 completion is cleared before the task runs again, so
	/// one firing stays complete until the start of the next Update.
	/// </summary>
	public override void Update () {
		// Post-evaluation pending reset
		if (m_resetPending) {
			IsComplete = false;
			m_resetPending = false;
		}
		// Only the task call is skipped when the node is disabled; the reset bookkeeping and
		// base.Update still run.
		if (!m_disabled && IsActivated && Task != null) {
			Task.DoUpdate();
		}
		// This sits after DoUpdate, so a completion set by the task in this same Update is seen
		// and queued for clearing.
		if (m_alwaysFire && IsComplete)
			m_resetPending = true;

		base.Update ();
	}
	
	public override void Term () {
		if (Task != null) {
			Task.Term();
		}
	}

	/// <summary>
	/// Reading returns true while the event is complete or while its post delay is still timing, so
	/// a pending delayed firing already counts as triggered.
	/// </summary>
	public bool EventTriggered {
		get {
			return IsComplete || m_delayTimer.IsTiming();
		}
		set {
			// A false value is ignored, and so is any value while disabled, so this property can
			// only trigger the event.
			if (m_disabled || !value) {
				return;
			}

			// Logs the owning system's GameObject and the task's class name.
			if (EventLogger.Instance.Enabled)
			{
				EventLogger.Instance.Log(EventLogger.EventType.CauseAndEffect, System.gameObject, Task.GetType().Name);
			}

			// There is no IsTiming check here, so every true assignment recomputes
			// m_realPostDelayTime and calls StartTiming again.
			if (m_postDelay > 0.0f) {
				// The offset is uniform in [-m_postDelayRandom, m_postDelayRandom]. For example,
				// with m_postDelay 1, m_postDelayRandom 0.5 and Random.value 0.2, the offset is
				// -0.3 and the real delay is 0.7.
				float offsetValue = UnityEngine.Random.value * m_postDelayRandom * 2.0f - m_postDelayRandom;
				m_realPostDelayTime = m_postDelay + (offsetValue * m_postDelay);
				m_delayTimer.StartTiming();
			} else {
				IsComplete = true;
			}
		}
	}

	public CESEventTask Task {
		get {
			return m_currentTask;
		}
		set {
			m_currentTask = value;
		}
	}

	/// <summary>
	/// Clones the source task's GameObject, hides and deactivates the clone, and makes the clone's
	/// event task this node's task with this node as its parent.
	/// </summary>
	public void CopyTask(CESEventTask srcTask) {
		GameObject taskGO = UnityEngine.Object.Instantiate(srcTask.gameObject) as GameObject;
		taskGO.hideFlags = HideFlags.HideInHierarchy;
		taskGO.SetActive(false);
		m_currentTask = taskGO.GetComponent(typeof(CESEventTask)) as CESEventTask;
		m_currentTask.SetParent(this);
	}

	/// <summary>
	/// Reuses the current task's GameObject and swaps only its component; otherwise it makes a new
	/// hidden, inactive GameObject under the system's task container.
	/// </summary>
	public void CreateTask() {
		GameObject taskGO = null;
		if (m_currentTask == null) {
			taskGO = new GameObject("EventTask");
			this.System.SetTaskParentContainer(taskGO);
			taskGO.transform.hideFlags = HideFlags.HideInHierarchy;
			taskGO.SetActive(false);
		} else {
			taskGO = m_currentTask.gameObject;
			// The immediate destroy leaves only the new component on the reused GameObject.
			UnityEngine.Object.DestroyImmediate(m_currentTask);
		}

		if (taskGO == null) {
			return;
		}

		// Each EventTaskType value maps to exactly one component class; a new event type needs a
		// case here.
		switch (m_taskType) {
		case EventTaskType.Trigger: 					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskTrigger)) as CES2EventTaskTrigger;							break;
		case EventTaskType.AnimationEvent: 				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskAnimEvent)) as CES2EventTaskAnimEvent;						break;
		case EventTaskType.SpiritPlatform:				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskSpiritPlatform)) as CES2EventTaskSpiritPlatform;			break;
		case EventTaskType.Activation:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskActivation)) as CES2EventTaskActivation;					break;
		case EventTaskType.LiftCarry:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskLiftCarry)) as CES2EventTaskLiftCarry;						break;
		case EventTaskType.InventoryModified:			m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskInventoryModified)) as CES2EventTaskInventoryModified;		break;
		case EventTaskType.CommandIssued:				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskCommandIssued)) as CES2EventTaskCommandIssued;				break;
		case EventTaskType.TraversalEvent:				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskTraversalEvent)) as CES2EventTaskTraversalEvent;				break;
		case EventTaskType.Interaction:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskInteraction)) as CES2EventTaskInteraction;					break;  
		case EventTaskType.LedgeDangle:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskLedgeDangle)) as CES2EventTaskLedgeDangle;					break;  
		case EventTaskType.Digging:						m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskDigging)) as CES2EventTaskDigging;							break;
		case EventTaskType.PushPull:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskPushPull)) as CES2EventTaskPushPull;						break;
		case EventTaskType.Spawn:						m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskSpawn)) as CES2EventTaskSpawn;								break;
		case EventTaskType.TimeOfDay:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskTimeOfDay)) as CES2EventTaskTimeOfDay;						break;
		case EventTaskType.Endurance:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskEndurance)) as CES2EventTaskEndurance;						break;
		case EventTaskType.BolaEvent:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskBolaEvent)) as CES2EventTaskBolaEvent;						break;
		case EventTaskType.Hunting:						m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskHunting)) as CES2EventTaskHunting;							break;
		case EventTaskType.QuestCompletion:				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskQuestComplete)) as CES2EventTaskQuestComplete;				break;
		case EventTaskType.DynamicCollision:			m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskDynamicCollision)) as CES2EventTaskDynamicCollision;		break;
		case EventTaskType.CameraExtentsReached:		m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskCameraExtentsReached)) as CES2EventTaskCameraExtentsReached;break;
		case EventTaskType.Consumption:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskConsumption)) as CES2EventTaskConsumption;					break;
		case EventTaskType.DestinationReached:			m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskDestinationReached)) as CES2EventTaskDestinationReached;	break;
		case EventTaskType.WindSafety:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskWindSafety)) as CES2EventTaskWindSafety;					break;
		case EventTaskType.DialogCompletion:			m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskDialogCompletion)) as CES2EventTaskDialogCompletion;		break;
		case EventTaskType.Landing:						m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskLanding)) as CES2EventTaskLanding;							break;
		case EventTaskType.Stunned:						m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskStunned)) as CES2EventTaskStunned;							break;
		case EventTaskType.TimelineEvent:				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskTimelineEvent)) as CES2EventTaskTimelineEvent;				break;
		case EventTaskType.Swimming:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskSwimming)) as CES2EventTaskSwimming;						break;
		case EventTaskType.TimerInterval:				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskTimerInterval)) as CES2EventTaskTimerInterval;				break;
		case EventTaskType.Thumbstick:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskThumbstick)) as CES2EventTaskThumbstick;					break;
		case EventTaskType.AnimationStateChange:		m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskAnimationStateChange)) as CES2EventTaskAnimationStateChange; break;
		case EventTaskType.ActivePlayer:				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskActivePlayer)) as CES2EventTaskActivePlayer;					break;
		case EventTaskType.CheckpointEvent:				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskCheckpointEvent)) as CES2EventTaskCheckpointEvent;			break;
		case EventTaskType.AIStateChange:				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskAIStateChange)) as CES2EventTaskAIStateChange;				break;
		case EventTaskType.WeatherEffect:				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskWeatherEffect)) as CES2EventTaskWeatherEffect;				break;
		case EventTaskType.HealthChange:				m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskHealth)) as CES2EventTaskHealth;							break;
		case EventTaskType.GameEvent:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskGameEvent)) as CES2EventTaskGameEvent;						break;
		case EventTaskType.AmmoImpact:					m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskAmmoImpact)) as CES2EventTaskAmmoImpact;						break;
        case EventTaskType.CinematicSkip:               m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskCinematicSkip)) as CES2EventTaskCinematicSkip;                break;
        case EventTaskType.CaptureOccupancy:            m_currentTask = taskGO.AddComponent(typeof(CES2EventTaskCaptureOccupancy)) as CES2EventTaskCaptureOccupancy;         break;
        // For an unmatched type, the GameObject remains without a task component.
        default:										m_currentTask = null;																												break;
		}

		if (m_currentTask != null) {
			m_currentTask.SetParent(this);
		}
	}
}
