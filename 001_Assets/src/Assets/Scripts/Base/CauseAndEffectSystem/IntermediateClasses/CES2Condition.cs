/*
 * Turns the verdict of one condition task into this cause-and-effect node's completion state. The
 * task is a component on a hidden, inactive GameObject, which CreateTask builds for the class
 * chosen by m_taskType and CopyTask clones from another task. Each Update first applies any reset
 * queued on the previous frame. It then queues new resets for recurring or fired one-shot
 * conditions, runs the base update, and asks the task to CheckConditions while the node is
 * activated and enabled. A verdict enters through the ConditionSatisfied setter, which applies
 * inversion and an optional randomized post delay before setting IsComplete. m_oneShotFired blocks
 * reactivation until Init or Reset clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
[Serializable]
public class CES2Condition : CES2Object {
	/// <summary>
	/// Selects the concrete task component that CreateTask adds; changing it has no effect until
	/// CreateTask runs again.
	/// </summary>
	public ConditionTaskType	m_taskType			= ConditionTaskType.AlwaysTrue;
	/// <summary>
	/// When set, a completed condition queues a reset that clears IsActivated and IsComplete on a
	/// later Update; IsRecurring reports this flag.
	/// </summary>
	public bool					m_resetOnSatisfied 	= false;
	/// <summary>
	/// Flips the value given to ConditionSatisfied before any delay or completion logic runs, so a
	/// failing check completes the condition.
	/// </summary>
	public bool					m_inverse 			= false;
	/// <summary>
	/// Once an activated one-shot has set m_oneShotFired, the IsActivated setter refuses further
	/// activation.
	/// </summary>
	public bool					m_oneShot 			= false;
	public ComparisonType		m_varCompType		= ComparisonType.Equal;

	//internal variables
	[SerializeField]private CESConditionTask	m_currentTask;

	/// <summary>
	/// Set during one Update and consumed at the top of the next, so the current frame's state
	/// stays readable until then.
	/// </summary>
	bool						m_resetPending		= false;
	/// <summary>
	/// Cleared only by Init and Reset; while true it blocks activation and queues a reset on every
	/// Update.
	/// </summary>
	bool						m_oneShotFired		= false;

	/// <summary>
	/// Creates no task; m_currentTask is left as it is.
	/// </summary>
	public CES2Condition() {}
	/// <summary>
	/// The base constructor runs before this body, so whatever it sets up from name and system is
	/// in place when CreateTask reads this.System.
	/// </summary>
	public CES2Condition(string name, CauseAndEffectSystem system) : base(name, system) {
		CreateTask();
	}

	public override CESObjectType GetCESType() { return CESObjectType.Condition; }
	/// <summary>
	/// The checks run in priority order, so an inverted one-shot shows the one-shot colour and not
	/// the inverse colour; a fired one-shot overrides both.
	/// </summary>
	public override Color GetDefaultColor() {
		if (m_oneShotFired)
			return new Color(0.4f,0.25f,0.25f);
		else if (m_oneShot)
			return new Color(0.85f,0.5f,0.0f);
		else if (m_inverse)
			return new Color(0.75f,0.85f,0.35f);
		return Color.yellow;
	}

	/// <summary>
	/// Conditions accept only a post delay, which matches the delay handling in the
	/// ConditionSatisfied setter.
	/// </summary>
	public override bool CanDoPreTimer()	{ return false; }
	public override bool CanDoPostTimer()	{ return true; }
	public override bool IsInverted()		{ return m_inverse; }

	public override bool IsOneShot() {
		return m_oneShot;
	}
	public override bool IsInvertedOneShot() {
		return m_oneShot && m_inverse;
	}
	public override bool IsRecurring() {
		return m_resetOnSatisfied;
	}

	public override CESTask GetTask() {
		return Task;
	}
	/// <summary>
	/// Indexes the enum's name array by numeric value, so it is correct only while the enum values
	/// run 0, 1, 2 and so on; for example, value 3 returns the fourth name. An out-of-range value
	/// throws IndexOutOfRangeException.
	/// </summary>
	public static string GetTaskTypeName(ConditionTaskType type) {
		string[] list = global::System.Enum.GetNames( typeof(ConditionTaskType) );
		return list[(int)type];
	}
	/// <summary>
	/// Delegates to the task with no null check, so a task must have been created or copied first.
	/// </summary>
	public override void GatherReferences(ref List<CESReferenceObject> referenceList) {
		Task.AddReferences( this, ref referenceList );
	}

	public override string GetTaskIconPath() {
		return Task.GetTaskIconPath();
	}

	/// <summary>
	/// Clearing m_oneShotFired lets a one-shot fire again. CESConditionTask.Init also calls
	/// SetParent, so the task points back at this condition afterwards.
	/// </summary>
	public override void Init() {
		base.Init();
		m_oneShotFired = false;
		if (Task != null)
			Task.Init(this);
	}

	/// <summary>
	/// Unlike Init, this clears the one-shot flag without reinitializing the task.
	/// </summary>
	public override void Reset() {
		base.Reset();
		m_oneShotFired = false;
	}
	/// <summary>
	/// A fired one-shot still reports that it can be enabled, even when the base says it cannot.
	/// </summary>
	public override bool CanEnable() {
		return base.CanEnable() || (m_oneShot && m_oneShotFired);
	}
	
	/// <summary>
	/// Trace for a recurring condition without a delay. In frame N, CheckConditions completes it.
	/// In frame N+1, the check below sees IsComplete and queues a reset. The top of frame N+2 then
	/// clears IsActivated and IsComplete. The completion therefore stays visible through all of
	/// frame N+1.
	/// </summary>
	public override void Update () {
		// Reset any variable that may need be be reset.
		if (m_resetPending) {
			// This assignment goes through the override setter below, so it also resets the task;
			// a false value is never blocked by the one-shot guard.
			IsActivated = false;
			IsComplete = false;
			m_resetPending = false;
		}
		// Post-evaluation pending resets set up for next update,
		// as we need information after Task.CheckConditions has been called.
		if (m_resetOnSatisfied && IsComplete)
			m_resetPending = true;
		// A fired one-shot queues a reset on every Update, so its activation and completion are
		// cleared at the start of the next Update and cannot be set again until m_oneShotFired is
		// cleared.
		if (m_oneShotFired)
			m_resetPending = true;

		// The disabled check follows base.Update, so the reset bookkeeping above and the base
		// update still run for a disabled condition.
		base.Update();
		if (m_disabled)
			return;

		// Only an activated condition with a task evaluates.
		if (IsActivated && !m_disabled && Task != null) {
			Task.CheckConditions();
		}
	}

	/// <summary>
	/// Hands cleanup to the task only; base.Term is not called here.
	/// </summary>
	public override void Term () {
		if (Task != null) {
			Task.Term();
		}
	}

	public override bool IsActivated {
		get {
			return base.IsActivated;
		}
		// Order: refuse reactivation of a fired one-shot, store the value, reset the task, then
		// mark a one-shot as fired.
		set {
			// Block re-activation of a fired one-shot so it can't fire twice between resets.
			if (m_oneShotFired && value)
				return;

			base.IsActivated = value;
			// Runs on every assignment that passes the guard, including false and a repeated true,
			// so each activation change restarts the task's management state.
			if (Task != null)
				Task.Reset();
			// Flag as fired once activated so it suppresses re-activation until reset.
			if (IsActivated && m_oneShot)
				m_oneShotFired = true;
		}
	}

	/// <summary>
	/// Reading returns IsComplete; writing feeds in a raw verdict.
	/// </summary>
	public bool ConditionSatisfied {
		get {
			return IsComplete;
		}
		set {
			if (m_disabled == true) {
				return;
			}
			// For example, with m_inverse set, a task passing false yields true here.
			bool evaluatedValue = m_inverse ? !value : value;
			if (evaluatedValue) {
				// With a positive post delay, completion is not set here. The timer starts only if
				// it is not already timing, so repeated true verdicts do not restart the
				// countdown.
				if (m_postDelay > 0.0f) {
					if (m_delayTimer.IsTiming() == false) {
						// The offset is uniform in [-m_postDelayRandom, m_postDelayRandom] and
						// scales the delay. For example, with m_postDelay 2, m_postDelayRandom
						// 0.25 and Random.value 0.75, the offset is 0.125 and the real delay is
						// 2.25.
						float offsetValue = UnityEngine.Random.value * m_postDelayRandom * 2.0f - m_postDelayRandom;
						m_realPostDelayTime = m_postDelay + (offsetValue * m_postDelay);
						m_delayTimer.StartTiming();
					}
				} else {
					IsComplete = true;
				}
			} else {
				// A false verdict clears completion at once and cancels any running delay, so the
				// verdict must stay true for the whole delay.
				IsComplete = false;
				if (m_delayTimer.IsTiming() == true) {
					m_delayTimer.StopTiming();
				}
			}
		}
	}

	public CESConditionTask Task {
		get {
			return m_currentTask;
		}
		set {
			m_currentTask = value;
		}
	}

	/// <summary>
	/// Clones the source task's GameObject, hides and deactivates the clone, and makes the clone's
	/// condition task this node's task with this node as its parent.
	/// </summary>
	public void CopyTask(CESConditionTask srcTask) {
		GameObject taskGO = UnityEngine.Object.Instantiate(srcTask.gameObject) as GameObject;
		taskGO.hideFlags = HideFlags.HideInHierarchy;
		taskGO.SetActive(false);
		m_currentTask = taskGO.GetComponent(typeof(CESConditionTask)) as CESConditionTask;
		m_currentTask.SetParent(this);
	}

	/// <summary>
	/// Reuses the existing task's GameObject when there is one and replaces only its component.
	/// Otherwise it creates a new GameObject under the system's task container, hidden and
	/// inactive.
	/// </summary>
	public void CreateTask() {
		GameObject taskGO = null;
		if (m_currentTask == null) {
			taskGO = new GameObject("ConditionTask");
			this.System.SetTaskParentContainer(taskGO);
			taskGO.transform.hideFlags = HideFlags.HideInHierarchy;
			taskGO.SetActive(false);
		} else {
			taskGO = m_currentTask.gameObject;
			// DestroyImmediate removes the old component now rather than at the end of the frame,
			// so the GameObject holds only the new task after the switch.
			UnityEngine.Object.DestroyImmediate(m_currentTask);
		}

		if (taskGO == null) {
			return;
		}

		// Each enum value maps to exactly one component class, so a new condition type needs a
		// case here.
		switch (m_taskType) {
		case ConditionTaskType.SpiritPlatform:	m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskSpiritPlatform)) as CES2ConditionTaskSpiritPlatform;	break;
		case ConditionTaskType.Stance:			m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskStance)) as CES2ConditionTaskStance;				break; 
		case ConditionTaskType.PlayerCostume:	m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskPlayerCostume)) as CES2ConditionTaskPlayerCostume;	break; 
		case ConditionTaskType.Inventory:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskInventory)) as CES2ConditionTaskInventory;			break;
		case ConditionTaskType.InsideTrigger:	m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskInsideTrigger)) as CES2ConditionTaskInsideTrigger;	break;
		case ConditionTaskType.AlwaysTrue:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskAlwaysTrue)) as CES2ConditionTaskAlwaysTrue;		break;
		case ConditionTaskType.LedgeDangle:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskLedgeDangle)) as CES2ConditionTaskLedgeDangle;		break;
		case ConditionTaskType.RandomSelector:	m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskRandomSelector)) as CES2ConditionTaskRandomSelector;	break;
		case ConditionTaskType.Spawner:			m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskSpawner)) as CES2ConditionTaskSpawner;		break;
		case ConditionTaskType.TimeOfDay:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskTimeOfDay)) as CES2ConditionTaskTimeOfDay;		break;
		case ConditionTaskType.Endurance:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskEndurance)) as CES2ConditionTaskEndurance;		break;
		case ConditionTaskType.Hunting:			m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskHunting)) as CES2ConditionTaskHunting;			break;
		case ConditionTaskType.VariableDB:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskVariableDB)) as CES2ConditionTaskVariableDB;		break;
		case ConditionTaskType.LineOfSight:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskLineOfSight)) as CES2ConditionTaskLineOfSight;		break;
		case ConditionTaskType.Digging:			m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskDig)) as CES2ConditionTaskDig;						break;
		case ConditionTaskType.PushPulling:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskPushPull)) as CES2ConditionTaskPushPull;			break;
		case ConditionTaskType.Carrying:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskCarry)) as CES2ConditionTaskCarry;					break;
		case ConditionTaskType.ActiveQuest:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskActiveQuest)) as CES2ConditionTaskActiveQuest;		break;
		case ConditionTaskType.Interacting:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskInteracting)) as CES2ConditionTaskInteracting;		break;
		case ConditionTaskType.Distance:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskDistance)) as CES2ConditionTaskDistance;			break;
		case ConditionTaskType.Facing:			m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskFacing)) as CES2ConditionTaskFacing;				break;
		case ConditionTaskType.Activating:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskActivating)) as CES2ConditionTaskActivating;		break;
		case ConditionTaskType.WindSafety:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskWindSafety)) as CES2ConditionTaskWindSafety;		break;
		case ConditionTaskType.Position:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskPosition)) as CES2ConditionTaskPosition;			break;
		case ConditionTaskType.Angle:			m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskAngle)) as CES2ConditionTaskAngle;					break;
		case ConditionTaskType.Stunned:			m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskStunned)) as CES2ConditionTaskStunned;				break;
		case ConditionTaskType.Swimming:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskSwimming)) as CES2ConditionTaskSwimming;			break;
		case ConditionTaskType.AIState:			m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskAIState)) as CES2ConditionTaskAIState;				break;
		case ConditionTaskType.IsEnabled:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskIsEnabled)) as CES2ConditionTaskIsEnabled;			break;
		case ConditionTaskType.ActivePlayer:	m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskActivePlayer)) as CES2ConditionTaskActivePlayer;	break;
		case ConditionTaskType.TimerStatus:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskTimerStatus)) as CES2ConditionTaskTimerStatus;		break;
		case ConditionTaskType.Thumbstick:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskThumbstick)) as CES2ConditionTaskThumbstick;		break;
		case ConditionTaskType.Velocity:		m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskVelocity)) as CES2ConditionTaskVelocity;			break;
		case ConditionTaskType.Health:			m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskHealth)) as CES2ConditionTaskHealth;				break;
		case ConditionTaskType.Bola:			m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskBola)) as CES2ConditionTaskBola;					break;
		case ConditionTaskType.IterativeVariableDB: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskIterative)) as CES2ConditionTaskIterative;	break;
		case ConditionTaskType.AnimationState:	m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskAnimationState)) as CES2ConditionTaskAnimationState; break;
		case ConditionTaskType.BypassCharacterController: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskBypassCharCtrl)) as CES2ConditionTaskBypassCharCtrl; break;
		case ConditionTaskType.CharacterOrientation: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskOrientation)) as CES2ConditionTaskOrientation; break;
		case ConditionTaskType.WeatherEffect:	m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskWeatherEffect)) as CES2ConditionTaskWeatherEffect; break;
		case ConditionTaskType.ObstructedPath:	m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskObstructedPath)) as CES2ConditionTaskObstructedPath; break;
		case ConditionTaskType.AnimationPlayhead: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskAnimPlayhead)) as CES2ConditionTaskAnimPlayhead; break;
		case ConditionTaskType.AnimationClip: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskAnimationClip)) as CES2ConditionTaskAnimationClip; break;
		case ConditionTaskType.TwoPlayer: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskTwoPlayer)) as CES2ConditionTaskTwoPlayer; break;
		case ConditionTaskType.AudioIsPlaying: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskAudioIsPlaying)) as CES2ConditionTaskAudioIsPlaying; break;
		case ConditionTaskType.IsStationary: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskStationary)) as CES2ConditionTaskStationary; break;
		case ConditionTaskType.InsightUnlocked: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskInsightUnlocked)) as CES2ConditionTaskInsightUnlocked; break;
		case ConditionTaskType.SpiritInteracting: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskSpiritInteract)) as CES2ConditionTaskSpiritInteract; break;
		case ConditionTaskType.TransformValue:	m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskTransformValue)) as CES2ConditionTaskTransformValue; break;
		case ConditionTaskType.Traversal: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskTraversal)) as CES2ConditionTaskTraversal; break;
        case ConditionTaskType.InputType: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskInputType)) as CES2ConditionTaskInputType; break;
        case ConditionTaskType.RigidbodyKinematics: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskRigidbodyKinematics)) as CES2ConditionTaskRigidbodyKinematics; break;
        case ConditionTaskType.CaptureOccupancy: m_currentTask = taskGO.AddComponent(typeof(CES2ConditionTaskCaptureOccupancy)) as CES2ConditionTaskCaptureOccupancy; break;
        // For an unmatched type, the GameObject created or kept above remains without a task
        // component.
        default:								m_currentTask = null;											break;
		}

		// Links the new task back to this condition.
		if (m_currentTask != null)
			m_currentTask.SetParent(this);
	}
}
