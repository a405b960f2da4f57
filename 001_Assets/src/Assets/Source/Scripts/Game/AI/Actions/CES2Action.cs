/*
 * Runs one action node of a cause-and-effect system by owning a single CESActionTask component and
 * driving it. CreateTask builds that component from m_taskType on a hidden, inactive GameObject.
 * Init, Update, DoFixedUpdate, Term and interrupts are then forwarded to the component. Setting
 * IsActivated from false to true rolls against m_executeProbability, initializes the task if it is
 * not yet initialized, and calls Task.DoWork. The task then reports completion through
 * ActionCompleted, which either sets IsComplete or starts a randomized post-delay timer.
 * Subscription pairings (publisher ID plus variable name) are serialized, while the package list
 * is cleared and handed to the task in MapSubscriptions; UpdateSubscriptions matches the two lists
 * by variable name each time it is called.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class CES2Action : CES2Object
{
    /// <summary>
    /// Shape of a per-variable callback: the published value plus the pairing's update method, the
    /// same two arguments UpdateSubscriptions passes to a package's m_updateFn.
    /// </summary>
    public delegate void SubscriptionDelegate(float theValue, PublisherUpdateMethod method);
    
    /// <summary>
    /// Leaves m_currentTask as it is and does not call CreateTask, so a task exists only if one was
    /// deserialized or is created or copied later.
    /// </summary>
    public CES2Action() {}

    /// <summary>
    /// m_taskType has no initializer, so it still holds its default enum value when CreateTask runs
    /// here. The task built is the one for whichever ActionTaskType equals 0, unless CreateTask is
    /// called again after m_taskType is set.
    /// </summary>
    public CES2Action(string name, CauseAndEffectSystem system) : base(name, system)
    {
        CreateTask();
    }

    public override CESObjectType GetCESType() { return CESObjectType.Action; }

    public override bool CanDoPreTimer() { return true; }
    public override bool CanDoPostTimer() { return true; }
    public override bool CanSubscribe() { return true; }

    public override Color GetDefaultColor() { return Color.green;  }

    /// <summary>
    /// Chooses the component class CreateTask adds. Changing it has no effect on an existing task
    /// until CreateTask runs again.
    /// </summary>
    public ActionTaskType m_taskType;
    public bool m_resetOnSystemDeactivate;
    /// <summary>
    /// When true, Update clears IsActivated and IsComplete on the update after completion is seen,
    /// so the action can fire again; IsRecurring reports the same flag.
    /// </summary>
    public bool m_resetOnComplete;

    /// <summary>
    /// Serialized reference to a component living on its own hidden GameObject, not on the system's
    /// object.
    /// </summary>
    [SerializeField] CESActionTask m_currentTask;
    
    /// <summary>
    /// Delays the reset by one Update. If IsComplete is seen in update N, the flag is set; in
    /// update N+1 the action is cleared before anything else runs.
    /// </summary>
    bool m_resetPending;

    public override bool IsRecurring() { return m_resetOnComplete; }

    /// <summary>
    /// May return null, for example after CreateTask hit an unhandled task type.
    /// </summary>
    public override CESTask GetTask()
    {
        return Task;
    }

    public override void GatherReferences(ref List<CESReferenceObject> referenceList)
    {
        Task.AddReferences(this, ref referenceList);
    }

    public override string GetTaskIconPath()
    {
        return Task.GetTaskIconPath();
    }

    /// <summary>
    /// The package list is emptied before the task maps its subscriptions. With no task it stays
    /// empty, so UpdateSubscriptions then updates nothing.
    /// </summary>
    public void MapSubscriptions()
    {
        m_subscriptionPackages.Clear();

        if (Task != null)
        {
            Task.MapSubscriptions();
        }
    }

#region Variable Subscription

    /// <summary>
    /// Clears the base subscriptions and also the serialized pairing list.
    /// </summary>
    public override void ClearSubscriptions()
    {
        base.ClearSubscriptions();
        ClearSubscriptionPairings();
    }

    /// <summary>
    /// Removes every pairing for this publisher, not just the first. The i-- keeps the index on the
    /// element that shifted into slot i. With publisher IDs [5,5,7] and subId 5, both 5s are
    /// removed and 7 is kept.
    /// </summary>
    public override void RemoveSubscription(int subId)
    {
        for (int i = 0; i < SubscriptionPairingList.Count; ++i)
        {
            SubscriptionPairing pairing = SubscriptionPairingList[i];
            if (pairing.m_publisherId == subId)
            {
                SubscriptionPairingList.RemoveAt(i--);
            }
        }

        base.RemoveSubscription(subId);
    }

    //---- Subscription Packages

    public int NumSubscriptionPackages
    {
        get { return m_subscriptionPackages.Count; }
    }

    public List<SubscriptionPackage2> SubscriptionPackageList
    {
        get { return m_subscriptionPackages; }
    }

    //---- Selected Subscriptions 

    public int NumSubscriptionPairings
    {
        get { return m_subscriptionPairings.Count; }
    }

    public List<SubscriptionPairing> SubscriptionPairingList
    {
        get { return m_subscriptionPairings; }
        // Copies the elements into a fresh list so the caller's list object is not shared with
        // this action. A null value throws in the foreach.
        set
        {
            m_subscriptionPairings = new List<SubscriptionPairing>();

            foreach (SubscriptionPairing pair in value)
            {
                m_subscriptionPairings.Add(pair);
            }
        }
    }

    public void AddSubscriptionPairing(SubscriptionPairing pair)
    {
        m_subscriptionPairings.Add(pair);
    }

    /// <summary>
    /// idx must be a valid index into the pairing list; List.RemoveAt throws
    /// ArgumentOutOfRangeException otherwise.
    /// </summary>
    public void RemoveSubscriptionPairing(int idx)
    {
        m_subscriptionPairings.RemoveAt(idx);
    }

    public void ClearSubscriptionPairings()
    {
        m_subscriptionPairings.Clear();
    }

    /// <summary>
    /// Pairings are serialized. Packages are protected without SerializeField, so Unity does not
    /// save them, and they exist only after MapSubscriptions has run.
    /// </summary>
    [SerializeField] protected List<SubscriptionPairing> m_subscriptionPairings = new List<SubscriptionPairing>();
    protected List<SubscriptionPackage2> m_subscriptionPackages = new List<SubscriptionPackage2>();

	/// <summary>
	/// For each pairing whose publisher still exists, only the first package with the same variable
	/// name receives the value. Pairings whose publisher is not found are skipped silently. Two
	/// pairings on one variable both fire in list order, so with Override the later one wins.
	/// </summary>
	public void UpdateSubscriptions()
	{
        for (int i = 0; i < SubscriptionPairingList.Count; ++i)
        {
            CES2Publisher  pub = System.FindPublisherByID(SubscriptionPairingList[i].m_publisherId);
            if (pub != null)
            {
                for (int j = 0; j < SubscriptionPackageList.Count; ++j)
                {
                    if (SubscriptionPackageList[j].m_variableName == SubscriptionPairingList[i].m_variableName)
                    {
                        SubscriptionPackageList[j].m_updateFn(pub.PublishValue(), SubscriptionPairingList[i].m_updateMethod);
                        break;
                    }
                }
            }
        }
	}

    /// <summary>
    /// Compared with UnityEngine.Random.value in the IsActivated setter. At 1.0 the roll never
    /// fails, and at 0.5 roughly half of activations are cancelled.
    /// </summary>
    public float m_executeProbability = 1.0f;
    /// <summary>
    /// Divides Time.deltaTime for the Lerped method, so larger values converge more slowly. At 0, t
    /// becomes infinite and Mathf.Lerp clamps it to 1, so the value jumps straight to the target.
    /// </summary>
    public float m_lerpSpeed = 1.0f;

    /// <summary>
    /// Scaled and Additive start from originalValue rather than the current value, so repeated
    /// calls do not compound. With original 2 and published 3: Override gives 3, Scaled gives 6,
    /// Additive gives 5. Lerped moves the current value toward 3 by deltaTime/m_lerpSpeed, about 2%
    /// of the gap at 0.02s and speed 1. Any other method leaves the value unchanged.
    /// </summary>
    public void UpdateSubscriptionValue(ref float subscribingValue, float originalValue, float publishedValue, PublisherUpdateMethod method)
    {
        switch (method)
        {    
            case PublisherUpdateMethod.Override:
                subscribingValue = publishedValue;
            break;

            case PublisherUpdateMethod.Scaled:
                subscribingValue = originalValue * publishedValue;
            break;

            case PublisherUpdateMethod.Additive:
                subscribingValue = originalValue + publishedValue;
            break;

            case PublisherUpdateMethod.Lerped:
                subscribingValue = Mathf.Lerp(subscribingValue, publishedValue, Time.deltaTime / m_lerpSpeed);
            break;
        }
    }

    /// <summary>
    /// Only Override and Lerped apply to a scrub percentage; Scaled and Additive leave
    /// subscribingValue unchanged.
    /// </summary>
    public void UpdateScrubPercentage(ref float subscribingValue, float publishedValue, PublisherUpdateMethod method)
    {
        switch (method)
        {
            case PublisherUpdateMethod.Override:
                subscribingValue = publishedValue;
            break;

            case PublisherUpdateMethod.Lerped:
                subscribingValue = Mathf.Lerp(subscribingValue, publishedValue, Time.deltaTime / m_lerpSpeed);
            break;
        }
    }

#endregion

#region Action Task

    /// <summary>
    /// The flag is cleared before base.Init so the check below calls Task.Init again on each Init,
    /// unless base.Init marks it initialized. MapSubscriptions runs after Task.Init, so the task is
    /// already linked to this action when it maps. RandomSelector is cleared so a selector from an
    /// earlier run is ignored until one is set again.
    /// </summary>
    public override void Init()
    {
        TaskIsInitialized = false;

        base.Init();

		if (Task != null && !TaskIsInitialized)
        {
			Task.Init(this);
        }

        MapSubscriptions();
        
        RandomSelector = null;
    }

    /// <summary>
    /// The order matters here. A reset flagged last update is applied first, and only then is a new
    /// completion detected, which guarantees at least one update in the completed state. Setting
    /// IsActivated to false through the override just stores the value, because the setter's work
    /// only runs on a false-to-true change.
    /// </summary>
    public override void Update()
    {
        if (m_resetPending)
        {
            IsActivated = false;
            IsComplete = false;
            m_resetPending = false;
        }

        if (m_resetOnComplete && IsComplete)
        {
            m_resetPending = true;
        }

        base.Update();

        if (m_disabled)
        {
            return;
        }

        CheckInterrupts();

		// ActionCompleted is also true while the delay timer runs, so the task stops receiving
		// DoUpdate during its post-delay.
		if (IsActivated && !ActionCompleted && Task != null)
		{
			Task.DoUpdate();
		}
    }

    public bool UsesFixedUpdateLoop
    {
        get
        {
            if (Task != null)
            {
                return Task.UsesFixedUpdateLoop;
            }

            return false;
        }
    }

    /// <summary>
    /// Uses the same gate as Update but does no reset handling or interrupt checks; those happen
    /// only in Update.
    /// </summary>
    public override void DoFixedUpdate()
    {
        if (m_disabled)
        {
            return;
        }

        if (IsActivated && !ActionCompleted && Task != null)
        {
            Task.DoFixedUpdate();
        }
    }

    public override void Term()
    {
        if (Task != null)
            Task.Term();
    }

	/// <summary>
	/// Set to true by CESActionTask.Init. It is checked in Init and in the IsActivated setter to
	/// avoid a second Task.Init.
	/// </summary>
	public bool TaskIsInitialized { get; set; }

    /// <summary>
    /// True only when a random selector is assigned and did not pick this action; with no selector
    /// the action never skips.
    /// </summary>
    public override bool SkipActivation()
    {
        return (RandomSelector != null && !RandomSelector.WasRandomlySelected(this));
    }

    public override bool IsActivated
    {
        get
        {
            return base.IsActivated;
        }

        // The work runs only on a false-to-true change while not disabled; setting true again
        // while active does nothing. A failed probability roll silently puts the value back to
        // false. Otherwise the task is initialized if needed, the activation is logged when the
        // logger is on, and DoWork is called within the same assignment.
        set
        {
            bool wasAlreadyActivated = base.IsActivated;
            base.IsActivated = value;
            
            if (!m_disabled && base.IsActivated && !wasAlreadyActivated)
            {
                if (UnityEngine.Random.value > m_executeProbability)
                {
                    base.IsActivated = false;
                }
                else
                {
                    if (!TaskIsInitialized)
                    {
                        Task.Init(this);
                    }

                    if (EventLogger.Instance.Enabled)
                    {
                        EventLogger.Instance.Log(EventLogger.EventType.CauseAndEffect, this.System.gameObject, Task.GetType().Name);
                    }

                    Task.DoWork();
                }
            }
        }
    }

    /// <summary>
    /// The getter treats a running delay timer as completed. The setter ignores calls while
    /// disabled. When m_postDelay &gt; 0 it starts the timer and does not touch IsComplete,
    /// whatever value was passed.
    /// </summary>
    public bool ActionCompleted
    {
        get { return IsComplete || m_delayTimer.IsTiming(); }
        set
        {
            if (m_disabled)
            {
                return;
            }

            if (m_postDelay > 0)
            {
                // randomPercentage is uniform in [-m_postDelayRandom, +m_postDelayRandom]. With
                // m_postDelay 2, m_postDelayRandom 0.25 and Random.value 0.8: 0.8*0.5-0.25 = 0.15,
                // so the real delay is 2 + 0.3 = 2.3, and the full range is 1.5 to 2.5.
                float randomPercentage = UnityEngine.Random.value * m_postDelayRandom * 2.0f - m_postDelayRandom;
                m_realPostDelayTime = m_postDelay + (randomPercentage * m_postDelay);
                m_delayTimer.StartTiming();
            }
            else
            {
                IsComplete = value;
            }
        }
    }

    public override bool CanBeInterrupted()
    {
        return true;
    }

    public CES2ConditionTaskRandomSelector RandomSelector
    {
        get;
        set;
    }

    /// <summary>
    /// In play mode the chance is divided by the selector's total. For example, 0.5 with
    /// TotalProbability 2 shows "25%". In edit mode the raw value is shown with two decimals, such
    /// as "0.50", using the current culture's separator.
    /// </summary>
    public string GetProbabilityString(bool playing)
    {
        if (playing)
        {
            float playingValue = m_executeProbability;

            if (RandomSelector != null)
            {
                playingValue /= RandomSelector.TotalProbability;
            }

            return (Mathf.Round(playingValue * 100).ToString() + "%");
        }

        return m_executeProbability.ToString("N2");
    }

    private void CheckInterrupts()
    {
		DebugTools.BeginProfile("CES2Action.CheckInterrupts");

        // Interrupts are checked only while the task is running, or before activation while the
        // delay timer runs. The count comes from m_prerequisites, but m_cachedPrerequisites and
        // m_prereqTypes are read at the same index, so all three lists must keep the same length
        // and order.
        if ((IsActivated && !IsComplete) || (!IsActivated && m_delayTimer.IsTiming()))
        {
            for (int i = 0; i < m_prerequisites.Count; ++i)
            {

                CES2Object prereq = m_cachedPrerequisites[i];
                CESPrereqType prereqType = m_prereqTypes[i];

                // Only the first completed Interrupt prerequisite is handled; every path ends in
                // break, so at most one interrupt applies per update.
                if (prereqType == CESPrereqType.Interrupt && prereq.IsComplete)
                {
                    // m_interruptType is a bit mask, so any combination of these three triggers
                    // can be enabled at once.
                    bool interruptOnActionStart = ((m_interruptType & CESInterruptType.Action) > 0);
                    bool interruptOnPostDelayStart = ((m_interruptType & CESInterruptType.PostDelay) > 0);
                    bool interruptOnComplete = ((m_interruptType & CESInterruptType.Complete) > 0);

                    // While timing, the Action flag cancels a pending start and the Complete flag
                    // cuts a post-delay short. When the action is already activated, it is marked
                    // complete at once, and the break skips the OnInterrupt call below.
                    if (m_delayTimer.IsTiming())
                    {
                        if ((!IsActivated && interruptOnActionStart) || (IsActivated && interruptOnComplete))
                        {
                            m_delayTimer.StopTiming();
                            if (IsActivated)
                            {
                                IsComplete = true;
                            }
                            break;
                        }
                    }

                    // Reached either with no timer running, or with a timer whose case did not
                    // match and is still running, in which case nothing happens. With the
                    // PostDelay flag, the running task is told it was interrupted.
                    if (!m_delayTimer.IsTiming())
                    {
                        if (interruptOnPostDelayStart)
                        {
                            Task.OnInterrupt();
                        }
                    }

                    break;
                }
            }
        }

		DebugTools.EndProfile();
    }


    /// <summary>
    /// Indexes the enum's name array by numeric value, so this assumes ActionTaskType values run 0,
    /// 1, 2… without gaps. A value past the end throws IndexOutOfRangeException.
    /// </summary>
    public static string GetTaskTypeName(ActionTaskType type)
    {
        string[] names = Enum.GetNames(typeof(ActionTaskType));
        return names[(int)type];
    }

    public CESActionTask Task
    {
        get { return m_currentTask; }
        set { m_currentTask = value; }
    }

    /// <summary>
    /// Clones the source task's whole GameObject, hides it and deactivates it like CreateTask does,
    /// and takes the first CESActionTask found on the clone. SetParent is needed because the cloned
    /// component still refers to the source's parent action.
    /// </summary>
    public void CopyTask(CESActionTask srcTask)
    {
        var newActionGO = MonoBehaviour.Instantiate(srcTask.gameObject) as GameObject;
        newActionGO.hideFlags = HideFlags.HideInHierarchy;
        newActionGO.SetActive(false);

        m_currentTask = newActionGO.GetComponent<CESActionTask>();
        m_currentTask.SetParent(this);
    }

    /// <summary>
    /// An existing task's GameObject is reused and only its component is replaced. Otherwise a new
    /// object is made and placed by the system via SetTaskParentContainer.
    /// </summary>
    public void CreateTask()
    {
        GameObject taskObject = null;

        if (m_currentTask == null)
        {
            taskObject = new GameObject("ActionTask");
            System.SetTaskParentContainer(taskObject);
            taskObject.transform.hideFlags = HideFlags.HideInHierarchy;
            // Because the object is inactive, Unity does not run Awake or Update on the added
            // component. The action drives it through Init, DoUpdate and DoFixedUpdate instead.
            taskObject.SetActive(false);
        }
        else
        {
            taskObject = m_currentTask.gameObject;
            // Destroyed immediately rather than at the end of the frame, so the component added
            // below is the only task component on the object.
            UnityEngine.Object.DestroyImmediate(m_currentTask);
        }

        if (taskObject == null)
        {
            return;
        }

        // Each ActionTaskType value needs its own case here; class names do not always match the
        // enum names. A value with no case falls through to default.
        switch(m_taskType)
        {
            case ActionTaskType.PlaySound: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlaySound>();
            break;

            case ActionTaskType.StopSound: m_currentTask = taskObject.AddComponent<CES2ActionTaskStopSound>();
            break;

            case ActionTaskType.PlayMusic: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayMusic>();
            break;

            case ActionTaskType.StopMusic: m_currentTask = taskObject.AddComponent<CES2ActionTaskStopMusic>();
            break;

            case ActionTaskType.SetAudioCategoryDucking: m_currentTask = taskObject.AddComponent<CES2ActionTaskSetAudioCategoryDucking>();
            break;

            case ActionTaskType.LocomoteToPoint: m_currentTask = taskObject.AddComponent<CES2ActionTaskAILocomoteToPoint>();
            break;

            case ActionTaskType.PlayMecanimAnimation: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayAnimation>();
            break;

            case ActionTaskType.EnableObject: m_currentTask = taskObject.AddComponent<CES2ActionTaskEnableObject>();
            break;

            case ActionTaskType.ChangeStance: m_currentTask = taskObject.AddComponent<CES2ActionTaskChangeStance>();
            break;

            case ActionTaskType.Interaction: m_currentTask = taskObject.AddComponent<CES2ActionTaskInteraction>();
            break;

            case ActionTaskType.SetCommandPoint: m_currentTask = taskObject.AddComponent<CES2ActionTaskSetCommandPoint>();
            break;

            case ActionTaskType.TranslateObject: m_currentTask = taskObject.AddComponent<CES2ActionTaskTranslateObject>();
            break;

            case ActionTaskType.WaypointConnection: m_currentTask = taskObject.AddComponent<CES2ActionTaskWaypointConnection>();
            break;

            case ActionTaskType.ChangeInventory: m_currentTask = taskObject.AddComponent<CES2ActionTaskChangeInventory>();
            break;

            case ActionTaskType.PlayCinematicClip: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayCinematic>();
            break;

            case ActionTaskType.PlayAnimationClip: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayAnimationClip>();
            break;

            case ActionTaskType.PlayerCostume: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayerCostume>();
            break;

            case ActionTaskType.EnablePlayerInput: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayerInput>();
            break;

            case ActionTaskType.RigidBodyKinematics: m_currentTask = taskObject.AddComponent<CES2ActionTaskRigidBodyKinematics>();
            break;

            case ActionTaskType.HandIK: m_currentTask = taskObject.AddComponent<CES2ActionTaskHandIK>();
            break;

            case ActionTaskType.TeleportObject: m_currentTask = taskObject.AddComponent<CES2ActionTaskTeleportObject>();
            break;

            case ActionTaskType.FaceObject: m_currentTask = taskObject.AddComponent<CES2ActionTaskFaceObject>();
            break;

            case ActionTaskType.EnableComponent: m_currentTask = taskObject.AddComponent<CES2ActionTaskEnableComponent>();
            break;

            case ActionTaskType.Rumble: m_currentTask = taskObject.AddComponent<CES2ActionTaskRumble>();
            break;

            case ActionTaskType.FreezeAI: m_currentTask = taskObject.AddComponent<CES2ActionTaskFreezeAI>();
            break;

            case ActionTaskType.EndLevel: m_currentTask = taskObject.AddComponent<CES2ActionTaskEndLevel>();
            break;

            case ActionTaskType.WalkForward: m_currentTask = taskObject.AddComponent<CES2ActionTaskWalkForward>();
            break;

            case ActionTaskType.OrientCharacter: m_currentTask = taskObject.AddComponent<CES2ActionTaskOrientCharacter>();
            break;

            case ActionTaskType.PartnerWait: m_currentTask = taskObject.AddComponent<CES2ActionTaskPartnerWait>();
            break;

			case ActionTaskType.ClampAISpeed: m_currentTask = taskObject.AddComponent<CES2ActionTaskClampAISpeed>();
			break;

            case ActionTaskType.AllowCompanionSit: m_currentTask = taskObject.AddComponent<CES2ActionTaskAllowCompanionSit>();
            break;

            case ActionTaskType.ApplyForce: m_currentTask = taskObject.AddComponent<CES2ActionTaskApplyForce>();
            break;

            case ActionTaskType.ApplyTorque: m_currentTask = taskObject.AddComponent<CES2ActionTaskApplyTorque>();
            break;

            case ActionTaskType.EmitParticles: m_currentTask = taskObject.AddComponent<CES2ActionTaskEmitParticles>();
            break;

            case ActionTaskType.AdjustMorph: m_currentTask = taskObject.AddComponent<CES2ActionTaskAdjustMorph>();
            break;

            case ActionTaskType.LookAtPoint: m_currentTask = taskObject.AddComponent<CES2ActionTaskLookAtPoint>();
            break;

            case ActionTaskType.SetParent: m_currentTask = taskObject.AddComponent<CES2ActionTaskSetParent>();
            break;

            case ActionTaskType.Attachment: m_currentTask = taskObject.AddComponent<CES2ActionTaskAttachment>();
            break;

            case ActionTaskType.Spawn: m_currentTask = taskObject.AddComponent<CES2ActionTaskSpawn>();
            break;

            case ActionTaskType.TimeOfDay: m_currentTask = taskObject.AddComponent<CES2ActionTaskTimeOfDay>();
            break;

            case ActionTaskType.Endurance: m_currentTask = taskObject.AddComponent<CES2ActionTaskEndurance>();
            break;

            case ActionTaskType.Lighting: m_currentTask = taskObject.AddComponent<CES2ActionTaskLighting>();
            break;

            case ActionTaskType.EnvironmentalEffects: m_currentTask = taskObject.AddComponent<CES2ActionTaskEnvironmental>();
            break;

            case ActionTaskType.PlayDialog: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayDialog>();
            break;

            case ActionTaskType.SetVariableDB: m_currentTask = taskObject.AddComponent<CES2ActionTaskVariableDB>();
            break;
                                                       
            case ActionTaskType.FollowSpline: m_currentTask = taskObject.AddComponent<CES2ActionTaskFollowSpline>();
            break;

            case ActionTaskType.SetActiveQuest: m_currentTask = taskObject.AddComponent<CES2ActionTaskActiveQuest>();
            break;

            case ActionTaskType.WeatherEffect: m_currentTask = taskObject.AddComponent<CES2ActionTaskWeatherEffect>();
            break;

            case ActionTaskType.PlayerAutomaton: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayerAutomaton>();
            break;

            case ActionTaskType.CompanionCarry: m_currentTask = taskObject.AddComponent<CES2ActionTaskCompanionCarry>();
            break;

            case ActionTaskType.LoadLevel: m_currentTask = taskObject.AddComponent<CES2ActionTaskLoadLevel>();
            break;

            case ActionTaskType.TraverseZoneConnector: m_currentTask = taskObject.AddComponent<CES2ActionTaskTraverseZoneConnector>();
            break;

            case ActionTaskType.ChangeAIState: m_currentTask = taskObject.AddComponent<CES2ActionTaskChangeAIState>();
            break;

            case ActionTaskType.OverlayCamera: m_currentTask = taskObject.AddComponent<CES2ActionTaskCameraOverlay>();
            break;

			case ActionTaskType.ShakeCamera: m_currentTask = taskObject.AddComponent<CES2ActionTaskCameraShake>();
			break;

            case ActionTaskType.InstantiateObject: m_currentTask = taskObject.AddComponent<CES2ActionTaskInstantiateObject>();
			break;

            case ActionTaskType.PartnerFollowDistance: m_currentTask = taskObject.AddComponent<CES2ActionTaskPartnerFollowDistance>();
            break;

            case ActionTaskType.PlayerDeath: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayerDeath>();
            break;

            case ActionTaskType.OffsetCamera: m_currentTask = taskObject.AddComponent<CES2ActionTaskCameraOffset>();
			break;

			case ActionTaskType.DialogAnimation: m_currentTask = taskObject.AddComponent<CES2ActionTaskDialogAnimation>();
			break;

			case ActionTaskType.PlayerDialogAnimation: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayerDialogAnimation>();
			break;

            case ActionTaskType.RotateObject: m_currentTask = taskObject.AddComponent<CES2ActionTaskRotateObject>();
            break;

            case ActionTaskType.DestroyObject: m_currentTask = taskObject.AddComponent<CES2ActionTaskDestroyObject>();
            break;

			case ActionTaskType.AllowFidgets: m_currentTask = taskObject.AddComponent<CES2ActionTaskAllowFidgets>();
			break;

            case ActionTaskType.ScaleObject: m_currentTask = taskObject.AddComponent<CES2ActionTaskScaleObject>();
            break;

            case ActionTaskType.NotifyTimeline: m_currentTask = taskObject.AddComponent<CES2ActionTaskNotifyTimeline>();
            break;

            case ActionTaskType.AllowBola: m_currentTask = taskObject.AddComponent<CES2ActionTaskAllowBola>();
            break;

			case ActionTaskType.AllowHunting: m_currentTask = taskObject.AddComponent<CES2ActionTaskAllowHunting>();
			break;

			case ActionTaskType.Swim: m_currentTask = taskObject.AddComponent<CES2ActionTaskSwim>();
			break;

            case ActionTaskType.SetTarget: m_currentTask = taskObject.AddComponent<CES2ActionTaskSetTarget>();
            break;

            case ActionTaskType.LetterboxCamera: m_currentTask = taskObject.AddComponent<CES2ActionTaskLetterboxCamera>();
            break;

			case ActionTaskType.LerpToCamera: m_currentTask = taskObject.AddComponent<CES2ActionTaskLerpCamera>();
			break;

			case ActionTaskType.LockTargetCamera: m_currentTask = taskObject.AddComponent<CES2ActionTaskLockCamera>();
			break;

			case ActionTaskType.RestoreCamera: m_currentTask = taskObject.AddComponent<CES2ActionTaskRestoreCamera>();
			break;

			case ActionTaskType.RegisterBoundedCameraObject: m_currentTask = taskObject.AddComponent<CES2ActionTaskRegisterBoundedCameraObject>();
			break;

            case ActionTaskType.WaypointSystem: m_currentTask = taskObject.AddComponent<CES2ActionTaskWaypointSystem>();
            break;

			case ActionTaskType.StartTimeline: m_currentTask = taskObject.AddComponent<CES2ActionTaskStartTimeline>();
			break;

            case ActionTaskType.Checkpoint: m_currentTask = taskObject.AddComponent<CES2ActionTaskCheckpoint>();
            break;

            case ActionTaskType.WindDrift: m_currentTask = taskObject.AddComponent<CES2ActionTaskWindDrift>();
            break;

            case ActionTaskType.PartnerChaseMode: m_currentTask = taskObject.AddComponent<CES2ActionTaskPartnerChaseMode>();
            break;

            case ActionTaskType.FixSwimRotation: m_currentTask = taskObject.AddComponent<CES2ActionTaskFixSwimRotation>();
            break;

            case ActionTaskType.ResetGame: m_currentTask = taskObject.AddComponent<CES2ActionTaskResetGame>();
            break;

            case ActionTaskType.SpiritObject: m_currentTask = taskObject.AddComponent<CES2ActionTaskSpiritPlatform>();
            break;

            case ActionTaskType.StartTimer: m_currentTask = taskObject.AddComponent<CES2ActionTaskStartTimer>();
            break;

            case ActionTaskType.AnimationSpeed: m_currentTask = taskObject.AddComponent<CES2ActionTaskAnimationSpeed>();
            break;
            case ActionTaskType.StopLocomoting: m_currentTask = taskObject.AddComponent<CES2ActionTaskAIStopLocomoting>();
            break;

            case ActionTaskType.TimeScale: m_currentTask = taskObject.AddComponent<CES2ActionTaskTimeScale>();
            break;

            case ActionTaskType.CinematicOrganizer: m_currentTask = taskObject.AddComponent<CES2ActionTaskCinematicOrganizer>();
            break;

            case ActionTaskType.ScaleBoxCollider: m_currentTask = taskObject.AddComponent<CES2ActionTaskScaleBoxCollider>();
            break;

            case ActionTaskType.EnablePlayerDamage: m_currentTask = taskObject.AddComponent<CES2ActionTaskEnablePlayerDamage>();
            break;

            case ActionTaskType.BoundInactivePlayer: m_currentTask = taskObject.AddComponent<CES2ActionTaskBoundInactivePlayer>();
            break;

            case ActionTaskType.RunScript: m_currentTask = taskObject.AddComponent<CES2ActionTaskRunScript>();
            break;

            case ActionTaskType.CharacterPhysics: m_currentTask = taskObject.AddComponent<CES2ActionTaskCharacterPhysics>();
            break;

            case ActionTaskType.PlayVideo: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayVideo>();
            break;

            case ActionTaskType.ChangeLayer: m_currentTask = taskObject.AddComponent<CES2ActionTaskChangeLayer>();
            break;

            case ActionTaskType.TreadmillJumpMode: m_currentTask = taskObject.AddComponent<CES2ActionTaskTreadmillJumpMode>();
            break;

            case ActionTaskType.ProhibitPlayerSwitch: m_currentTask = taskObject.AddComponent<CES2ActionTaskProhibitPlayerSwitch>();
            break;

            case ActionTaskType.BypassCharacterController: m_currentTask = taskObject.AddComponent<CES2ActionTaskBypassCharCtrl>();
            break;

            case ActionTaskType.EnableRenderer: m_currentTask = taskObject.AddComponent<CES2ActionTaskEnableRenderer>();
            break;

            case ActionTaskType.AnimationPlayhead: m_currentTask = taskObject.AddComponent<CES2ActionTaskAnimPlayhead>();
            break;

            case ActionTaskType.AllowKnockBack: m_currentTask = taskObject.AddComponent<CES2ActionTaskAllowKnockBack>();
            break;

            case ActionTaskType.CancelCinematic: m_currentTask = taskObject.AddComponent<CES2ActionTaskCancelCinematic>();
            break;

            case ActionTaskType.StopTimeline: m_currentTask = taskObject.AddComponent<CES2ActionTaskStopTimeline>();
            break;

            case ActionTaskType.TooltipPopup: m_currentTask = taskObject.AddComponent<CES2ActionTaskTooltipPopup>();
            break;

            case ActionTaskType.AnimationLayerWeight: m_currentTask = taskObject.AddComponent<CES2ActionTaskAnimationLayer>();
            break;

            case ActionTaskType.PlayerSwitch: m_currentTask = taskObject.AddComponent<CES2ActionTaskPlayerSwitch>();
            break;

            case ActionTaskType.CameraExtents: m_currentTask = taskObject.AddComponent<CES2ActionTaskCameraExtents>();
            break;

            case ActionTaskType.ModifyMaterial: m_currentTask = taskObject.AddComponent<CES2ActionTaskBlendMaterial>();
            break;

            case ActionTaskType.FearDecoration: m_currentTask = taskObject.AddComponent<CES2ActionTaskFearDecoration>();
            break;

            case ActionTaskType.CameraZoom: m_currentTask = taskObject.AddComponent<CES2ActionTaskCameraZoom>();
            break;

            case ActionTaskType.RollCredits: m_currentTask = taskObject.AddComponent<CES2ActionTaskRollCredits>();
            break;

            case ActionTaskType.AwardAchievement: m_currentTask = taskObject.AddComponent<CES2ActionTaskAwardAchievement>();
            break;

            case ActionTaskType.SpiritWalkerSpeed: m_currentTask = taskObject.AddComponent<CES2ActionTaskSpiritWalkerSpeed>();
            break;

            case ActionTaskType.InsightUnlock: m_currentTask = taskObject.AddComponent<CES2ActionTaskInsightUnlock>();
            break;

            case ActionTaskType.ScrollingUVSpeed: m_currentTask = taskObject.AddComponent<CES2ActionTaskUVSpeed>();
            break;

            case ActionTaskType.SetZoneParticleTint: m_currentTask = taskObject.AddComponent<CES2ActionTaskSetZoneParticleTint>();
            break;

            case ActionTaskType.FoxBoyEncourage: m_currentTask = taskObject.AddComponent<CES2ActionTaskFoxBoyEncourage>();
            break;

            case ActionTaskType.ShowCoopPopup: m_currentTask = taskObject.AddComponent<CES2ActionTaskCoopPopup>();
            break;

            case ActionTaskType.SetIdleHighlightEnabled: m_currentTask = taskObject.AddComponent<CES2ActionTaskSetIdleHighlightEnabled>();
            break;

            case ActionTaskType.SurfaceCurrentDirection: m_currentTask = taskObject.AddComponent<CES2ActionTaskFlipCurrent>();
            break;

            case ActionTaskType.CaptureExpulsion: m_currentTask = taskObject.AddComponent<CES2ActionTaskCaptureExpulsion>();
            break;

            // The action is left with no task, and when reusing an object the old component is
            // already destroyed. The GameObject stays, and the guarded methods then skip all task
            // work.
            default: Logging.LogError("CauseAndEffect Action: " + m_taskType.ToString() + " has not been allocated!"); m_currentTask = null;
            break;
        }

        if (m_currentTask != null)
        {
            // The back link lets the task read this action's pairings, probability and
            // prerequisites.
            m_currentTask.SetParent(this);
        }
    }

#endregion
}
