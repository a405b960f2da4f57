/*
 * Sets up the tuning values, Animator state hashes and startup state for a character animation
 * controller. Tuning values are public fields, each tagged with an AnimCtrlField category.
 * Animator state names are hashed once into static ints shared by every instance. Awake stores
 * component references from the same GameObject. Start, which Unity calls after Awake, uses those
 * references to build timers, console variables and default flags, and subscribes to game and
 * health events. OnDestroy removes the subscriptions that Start added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ash;

/// <summary>
/// Class to manage the animation of the character based on distinct idle, walk, and run behavior.
/// DISCLAIMER: The current logic implemented is very silly. This could all be handled with sane logic and without as
/// many states as a state machine can and will support. However, this is a pretty solid state machine implementation
/// that is primarily designed to rapidly prototype ideas involving the animation of the player character. This class
/// can and should evolve into a much more complex state machine once the design of the player's animations have been
/// more finalized and more designated.
/// </summary>
public abstract partial class CharacterAnimBase : BasicAnimation
{
    /// <summary>
    /// Holds seventeen flags. The field is public, so Unity serializes it with the component. A
    /// component that was already saved keeps its stored array length and values, not this
    /// initializer.
    /// </summary>
    public bool[] m_fieldTypeFoldouts = new bool[17];

    /// <summary>
    /// Each public field tagged AnimCtrlField carries an AnimCtrlFieldType category. Unity
    /// serializes public fields, so values saved on an existing component replace these
    /// initializers. Changing a default here only changes components that are newly added or reset.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Motion)] public float m_quadrupedRotationStrength = 20f;
    [AnimCtrlField(AnimCtrlFieldType.Motion)] public float m_quadrupedRotationThreshold = 5f;
    [AnimCtrlField(AnimCtrlFieldType.Motion)] public float m_quadrupedRotationIgnoreBackup = 15f;

    [AnimCtrlField(AnimCtrlFieldType.Motion)] public float m_fearDecorationThreshold = 0.85f;
    [AnimCtrlField(AnimCtrlFieldType.Motion)] public float m_fearLookbackDuration = 1.5f;
    /// <summary>
    /// Linear(0, 0, 1, 0) builds a flat curve with value 0 at time 0 and at time 1. Evaluating it
    /// returns 0 until someone edits the curve's keys.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Motion)] public AnimationCurve m_fearLookbackCurve = AnimationCurve.Linear(0, 0, 1, 0);

    // Sliding
    [AnimCtrlField(AnimCtrlFieldType.Sliding)] public float m_minSlideSpeed = 2f;
    [AnimCtrlField(AnimCtrlFieldType.Sliding)] public float m_backslideAngle = 25f;
    [AnimCtrlField(AnimCtrlFieldType.Sliding)] public float m_backslideDelay = 2f;
    [AnimCtrlField(AnimCtrlFieldType.Sliding)] public float m_postSlideSlipperyTime = 1f;
    [AnimCtrlField(AnimCtrlFieldType.Sliding)] public float m_postSlideSlipperiness = 0.25f;
    [AnimCtrlField(AnimCtrlFieldType.Sliding)] public float m_maxSlideAngle = 60f;
    [AnimCtrlField(AnimCtrlFieldType.Sliding)] public float m_minSlideJumpSpeed = 0.25f;

    // Jumping stuff
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_defaultJumpVelocity = 0.3f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_maxHorizAirControl = 3.5f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_jumpTapMaxDuration = 0.2f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_jumpTapGravity = 3.5f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_airCtrlSmoothSpeed = 0.3f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_jumpEscapeDistance = 0.1f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_maxFallDuration = 5f;
    /// <summary>
    /// This is a whole count of frames, while most neighbouring fields are float durations or
    /// distances.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public int m_fullyGroundedFallFrames = 2;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_fallPlummetDistance = 7f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public int m_jumpTrajectoryCount = 3;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_jumpTrajectoryLife = 15f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public Color m_jumpTrajectoryColor = Color.yellow;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_cliffLookAheadDistance = 0.25f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_cliffDepthDistance = 1f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_preLandJumpThreshold = 0.2f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_cornerSlideJumpWindow = 0.25f;

    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_bigPlummetHeight = 2.5f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_midAirDistanceCheck = 1f;

    // Ledge stuff
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeReachLerpSpeed = 1f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgePullUpLerpSpeed = 50f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeLandLerpSpeed = 15f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_reachInterruptDistance = 0.05f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeRegrabBanTime = 0.4f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeDropDownFactor = 2f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_hangMaxDistance = 1.5f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_knockbackLedgeDistanceModifier = 1.5f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgePushBackSpeed = 1f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeKnockOffSpeed = 8f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_hangPullUpThreshold = 0.4f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_parentedLedgePushback = 2.25f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeApproachBelowAngle = 0.25f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgePeekDistance = 4f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeApproachAngleSpeed = 3f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeLandAboveWindowHeight = 0.1f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_landToBrinkLandThresh = 0.35f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeBrinkLerpSpeed = 8f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeBrinkMinHeight = 0.25f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeMotionToBrinkCutoff = 0.5f;
    /// <summary>
    /// This is a separate counterpart to m_ledgeMotionToBrinkCutoff, with its own default of 0.8
    /// against 0.5. Tuning one leaves the other unchanged.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeMotionToBrinkCutoffAI = 0.8f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeMotionToBrinkMinTime = 0.25f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeMotionToBrinkDist = 0.1f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeBrinkMaxIdleSpeed = 1.5f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_maxBackwardLedgeLandSpeed = 1f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_reverseGrabTurnPct = 0.5f;
    [AnimCtrlField(AnimCtrlFieldType.Ledge)] public bool m_useCapsuleCenterForFacing = true;

    // Wall stops
    [AnimCtrlField(AnimCtrlFieldType.WallStop)] public float m_crouchNudgeThreshold = 0.5f;
    [AnimCtrlField(AnimCtrlFieldType.WallStop)] public float m_wallPushbackNudgeAmount = 1f;
    [AnimCtrlField(AnimCtrlFieldType.WallStop)] public float m_wallPushbackMotionNudgeAmount = 2f;
    [AnimCtrlField(AnimCtrlFieldType.WallStop)] public float m_wallStopHeight = 1f;
    [AnimCtrlField(AnimCtrlFieldType.WallStop)] public float m_wallStopRadius = 0.25f;
    [AnimCtrlField(AnimCtrlFieldType.WallStop)] public float m_wallStopDistance = 0.525f;
    [AnimCtrlField(AnimCtrlFieldType.WallStop)] public float m_wallStopAdjustSpeed = 5f;

    /// <summary>
    /// Start copies this value into m_currentWeight once. Editing it after Start has run does not
    /// change m_currentWeight.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)] public float m_defaultWeight = 1.0f;
    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)] public float m_gravityWellInputDelay = 0.5f;
    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)] public float m_extentsAnimDelayTime = 1f;
    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)] public float m_mournOpportunity = 3f;

    [AnimCtrlField(AnimCtrlFieldType.Fidget)] public float m_fidgetLayerFadeTime = 0.5f;

    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public bool m_usesGroundConditions = true;
    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public float m_minSlipperyInterval = 0.5f;
    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public float m_maxSlipperyInterval = 2.5f;
    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public float m_slipperyDuration = 0.5f;
    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public float m_slipperyWildSmoothing = 0.75f;
    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public float m_slipperyWildThreshold = -0.75f;
    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public float m_slipperyFrictionFactor = 0.5f;
    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public float m_slipperyLagFactor = 1f;
    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public float m_slipperyMaxDrift = 3f;
    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public float m_angleDriftFactor = 0.2f;
    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public float m_slipperyIdleThresh = 1f;
    [AnimCtrlField(AnimCtrlFieldType.GroundConditions)] public float m_slipperyMaxTurnTime = 1f;

    [AnimCtrlField(AnimCtrlFieldType.Wind)] public bool m_usesWind = true;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_ignoreWindDrift = 0.2f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_windFullAnimation = 5f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_windFullMaskAnimation = 2.5f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_windSlipperyFactor = 5f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_headwindKnockbackSpeed = 0.45f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_tailwindKnockbackSpeed = 3.5f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_gustKnockbackSpeed = 10f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_maxWindWalkSpeed = 0.25f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_windAnimSmoothing = 0.9f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_windAnimLerpSpeed = 2f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_windDriftFactor = 0.25f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_hunkerDriftDecrease = 4f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_knockbackRecoveryIncrement = 0.15f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_knockbackMinimumTime = 0.5f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_windMinToAffectPlayer = 1.5f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_ledgeWindKnockbackDistance = 0.25f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_ledgeWindKnockbackSpeed = 1f;
    [AnimCtrlField(AnimCtrlFieldType.Wind)] public float m_plummetRiseDriftMitigation = 0.5f;

    /// <summary>
    /// These fields are tagged Jumping even though they sit after the wind group. Their category
    /// comes from the attribute, not from where they appear in the file.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_windAdditiveJump = 1f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_trudgeJumpModifier = 0.8f;
    [AnimCtrlField(AnimCtrlFieldType.Jumping)] public float m_slipperyJumpModifier = 0.8f;

    [AnimCtrlField(AnimCtrlFieldType.Boating)] public float m_boatingWeight = 1f;
    [AnimCtrlField(AnimCtrlFieldType.Boating)] public float m_boatAnimLerpSpeed = 5f;
    [AnimCtrlField(AnimCtrlFieldType.Boating)] public float m_maxSwimEmbarkAngle = 20f;
    [AnimCtrlField(AnimCtrlFieldType.Boating)] public float m_boatEmbarkThresh = 0.8f;
    [AnimCtrlField(AnimCtrlFieldType.Boating)] public float m_boatDiveLerpSpeed = 12f;

    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_treadingSpeed = 1f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_treadingLerpSpeed = 6f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimNavigationLerpSpeed = 3f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimLedgeRotationLerpSpeed = 15f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_treadOrientSpeed = 5f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_treadExitOrientSpeed = 100f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_bubbleOrientSpeed = 1.5f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimDiveLerpSpeed = 6f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimDiveHeadingLock = 1f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimGlideSpeed = 2f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimStrokeSpeed = 8f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimLerpUpSpeed = 1.5f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimLerpDownSpeed = 1.5f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimStunnedTime = 2f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimStunRecoveryTime = 2f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimRotationNudgeAmount = 3.25f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimRotationNormalNudgeAmount = .5f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimBobMinDuration = 1.5f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimBobMaxDuration = 3.5f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimBobMinDepth = 0.5f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimBobMaxDepth = 1.5f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimBobHeightMaxHeight = 7.25f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_underwaterParentRelease = 0.5f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_drownDeathDelay = 1f;

    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimTwistMaxAngle = 3f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_swimTwistLerpSpeed = 2f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_courseCorrectRadiusFactor = 1.5f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_courseCorrectLerpSpeed = 6f;
    [AnimCtrlField(AnimCtrlFieldType.Swimming)] public float m_courseCorrectCancelAngle = 135f;

    /// <summary>
    /// The array gets one flag per named member of InteractUsage, so adding a member to the enum
    /// grows it automatically. Indexing it by a cast enum value only lines up if the enum values
    /// run contiguously from zero.
    /// </summary>
    protected bool[] m_interactUsages = new bool[Enum.GetNames(typeof(InteractUsage)).Length];

    /// <summary>
    /// Protected and private fields without SerializeField are not serialized by Unity, so this
    /// runtime state always starts from these initializers. This field starts at -1, not 0, and
    /// Start sets it to -1 again.
    /// </summary>
    protected float m_lastPreCornerSlideSpeed = -1f;
    protected bool m_fadingFidgetIn = true;
    protected Vector3 m_turnPoint = Vector3.zero;
    protected Vector3 m_accumulatedMovement = Vector3.zero;
    protected Vector3 m_courseCorrectVector = Vector3.zero;
    /// <summary>
    /// This is the same value as Vector3.zero.
    /// </summary>
    private Vector3 m_prevHitPoint = new Vector3(0f, 0f, 0f);
    private Vector3 m_totalRigidbodyOffset = new Vector3(0f, 0f, 0f);
    protected float m_maxHeight = -1000f;
    /// <summary>
    /// Both lists are created when the object is constructed, so they are never null, even before
    /// Awake runs.
    /// </summary>
    private List<LookAtPoint> m_lookAts = new List<LookAtPoint>();
    private List<GravityWell> m_pois = new List<GravityWell>();
    /// <summary>
    /// Unlike the other timers, which Start creates, this one is created by a field initializer. It
    /// therefore exists before Awake and Start run.
    /// </summary>
    private Timer m_inputDelayTimer = new Timer();

    [AnimCtrlField(AnimCtrlFieldType.Motion)] public bool m_hasVerticalSpeedParams = true;

    // state names that can interrupt most top level (and low level) animations
    public static readonly int m_idleState = Animator.StringToHash("Main.Idle");
    /// <summary>
    /// StringToHash on the full "Layer.State" path yields the same int that Unity reports as a
    /// state's full path hash. Because the field is static readonly, the hash is computed once per
    /// class load and shared by all instances. If a layer or state is renamed in the Animator
    /// Controller, comparisons against these values silently stop matching and no error is raised.
    /// </summary>
    public static readonly int m_motionState = Animator.StringToHash("Main.Motion");
    public static readonly int m_turnRState = Animator.StringToHash("Main.Turn180R");
    public static readonly int m_turnLState = Animator.StringToHash("Main.Turn180L");

    public static readonly int m_jumpStartState = Animator.StringToHash("Jumping.JumpStart");
    public static readonly int m_jumpFallState = Animator.StringToHash("Jumping.JumpFall");
    public static readonly int m_jumpLandState = Animator.StringToHash("Jumping.JumpLand");

    public static readonly int m_slideState = Animator.StringToHash("Sliding.StandSlide");
    public static readonly int m_backslideState = Animator.StringToHash("Sliding.Backslide");

    public static readonly int m_crouchState = Animator.StringToHash("Crawling.Crouch");
    public static readonly int m_crouchIdleState = Animator.StringToHash("Crawling.CrouchIdle");
    public static readonly int m_crawlState = Animator.StringToHash("Crawling.Crawl");
    public static readonly int m_turnCrawlRState = Animator.StringToHash("Crawling.CrawlTurn180R");
    public static readonly int m_turnCrawlLState = Animator.StringToHash("Crawling.CrawlTurn180L");
    public static readonly int m_standupState = Animator.StringToHash("Crawling.StandUp");

    public static readonly int m_ledgeReachState = Animator.StringToHash("Hang.LedgeReach");
    public static readonly int m_ledgeHangState = Animator.StringToHash("Hang.LedgeHang");
    public static readonly int m_ledgeDangleState = Animator.StringToHash("Hang.LedgeDangle");
    public static readonly int m_ledgePullUpState = Animator.StringToHash("Hang.LedgePullUp");
    public static readonly int m_ledgeLandState = Animator.StringToHash("Hang.LedgeLand");
    public static readonly int m_ledgeDropAttachState = Animator.StringToHash("Hang.LedgeDropAttach");
    public static readonly int m_ledgeBrinkState = Animator.StringToHash("Hang.LedgeBrink");

    public static readonly int m_plummetFallState = Animator.StringToHash("Plummet.PlummetFall");
    public static readonly int m_plummetRiseState = Animator.StringToHash("Plummet.PlummetRise");
    
    public static readonly int m_wallStopState = Animator.StringToHash("Stops.WallStop");
    
    /// <summary>
    /// Only this fidget hash points at "Entry" rather than a named clip state. The IdleFidget
    /// hashes are declared separately below.
    /// </summary>
    public static readonly int m_fidgetEntryState = Animator.StringToHash("Fidgets.Entry");
    
    public static readonly int m_beckonState = Animator.StringToHash("Specialized.Beckon");
    public static readonly int m_braceState = Animator.StringToHash("Specialized.Brace");

    public static readonly int m_treadWaterState = Animator.StringToHash("Swimming.TreadWater");
    public static readonly int m_treadToSwimState = Animator.StringToHash("Swimming.TreadToSwim");
    public static readonly int m_swimIdleState = Animator.StringToHash("Swimming.SwimIdle");
    public static readonly int m_swimState = Animator.StringToHash("Swimming.Swim");
    /// <summary>
    /// The field name says Burst but the hashed name is SwimStroke. The string is what must match
    /// the controller.
    /// </summary>
    public static readonly int m_swimBurstState = Animator.StringToHash("Swimming.SwimStroke");
    public static readonly int m_swimStunnedState = Animator.StringToHash("Swimming.SwimStunned");
    public static readonly int m_swimStunnedIdleState = Animator.StringToHash("Swimming.SwimStunnedIdle");
    public static readonly int m_swimStunRecoveryState = Animator.StringToHash("Swimming.SwimStunRecovery");
    public static readonly int m_swimBubbleIdleState = Animator.StringToHash("Swimming.BubbleIdle");
    public static readonly int m_swimDrownState = Animator.StringToHash("Swimming.SwimDrowning");
    public static readonly int m_drownState = Animator.StringToHash("Swimming.Drown");

    public static readonly int m_knockbackFwdState = Animator.StringToHash("Knockback.KnockbackFwd");
    public static readonly int m_knockbackBkwdState = Animator.StringToHash("Knockback.KnockbackBkwd");
    
    public static readonly int m_attackState = Animator.StringToHash("Combat.Attack");
    public static readonly int m_doorEnterFwdState = Animator.StringToHash("Doors.DoorEnterFwd");
    public static readonly int m_doorEnterBkwdState = Animator.StringToHash("Doors.DoorEnterBkwd");
    public static readonly int m_doorExitFwdState = Animator.StringToHash("Doors.DoorExitFwd");
    public static readonly int m_doorExitBkwdState = Animator.StringToHash("Doors.DoorExitBkwd");
    /// <summary>
    /// This is the only hash in the Currents layer, even though it sits among the door states.
    /// </summary>
    public static readonly int m_swimCurrentRidingState = Animator.StringToHash("Currents.CurrentRiding");

    // fidget state names
    public static readonly int m_fidget1State = Animator.StringToHash("Fidgets.IdleFidget1");
    public static readonly int m_fidget2State = Animator.StringToHash("Fidgets.IdleFidget2");
    public static readonly int m_fidget3State = Animator.StringToHash("Fidgets.IdleFidget3");
    public static readonly int m_fidget4State = Animator.StringToHash("Fidgets.IdleFidget4");
    public static readonly int m_fidget5State = Animator.StringToHash("Fidgets.IdleFidget5");

    /// <summary>
    /// Call the base class's Awake function.
    /// </summary>
    protected override void Awake()
    {
        // The base class initializes first, before this class looks up its own components.
        base.Awake();
        // GetComponent searches only this GameObject and yields null when the component is absent.
        // Start reads m_charCtrl.height without a null check, so an ActorController must be
        // present or Start throws.
        m_velocity = GetComponent<VelocityAggregate>();
        m_charCtrl = GetComponent<ActorController>();
        m_pushPull = GetComponent<PushPullBehavior>();
        m_interaction = GetComponent<ActorInteraction>();
        m_fidgetMgr = GetComponent<FidgetManager>();
        // PlayerHealth may be absent, because both the subscription in Start and the removal in
        // OnDestroy test m_health for null first.
        m_health = GetComponent<PlayerHealth>();
    }

    /// <summary>
    /// Like the original Start() method, this is where most default variables should be
    /// initialized if they don't rely on other components.
    /// </summary>
    protected override void Start()
    {
        // The base Start runs before any of the state below is reset.
        base.Start();
        // The controller's height is captured once, at startup. Later changes to the controller's
        // height are not reflected in m_defaultHeight.
        m_defaultHeight = m_charCtrl.height;
        m_currentWeight = m_defaultWeight;

        // These timers are created fresh in Start rather than by field initializers. Any code that
        // runs before Start and touches them would find them unset.
        m_speedGovernorTimer = new Timer();
        m_nonZeroSpeedTimer = new Timer();

        // Unity calls Start only once per component lifetime. These flags are therefore set once,
        // not again each time the component is re-enabled.
        IsHoldingObject = false;
        IsInteractible = false;
        CurrentStance = CharacterStance.Standing;
        ProhibitStanceChange = false;
        AllowReaching = false;
        DoingLedgeReach = false;
        DoingLedgePullUp = false;
        QueueLedgePullUpHunker = false;
        LedgePushBack = false;
        FallWasFromPushBack = false;
        IsDangling = false;
        DoingLedgePullUpAngleAdjust = false;
        IsLedgeLanding = false;
        EnteredDangleFromAbove = false;
        ActiveLedgeTrigger = null;
        PreviousLedgeDrop = null;
        ShouldCheckFalling = true;
        InLedgePushbackAnimation = false;
        DoingWindLedgeKnockback = false;
        IsInPlummetRise = false;
        IsJumpingFromBrink = false;
        ProhibitAutoparenting = false;
        QueuedJump = false;
        DoingTurn = false;
        ForceTurn = false;
        IsFalling = false;
        IsDrowning = false;
        ShouldAdjustQuadrupedRotation = true;
        m_stealthMode = false;
        // NegativeInfinity compares lower than every finite float. Any comparison of a real height
        // against these two fields therefore places the height above them.
        m_waterLevelElevation = float.NegativeInfinity;
        m_actualWaterLevel = float.NegativeInfinity;

        // Jumping variables
        IsJumping = false;
        JumpedWhileLanding = false;
        // SpeedAtLanding starts at -1, not 0, just as m_lastPreCornerSlideSpeed does on the next
        // lines.
        SpeedAtLanding = -1f;
        TrajectoryVelocityX = 0f;
        TrajectoryVelocityY = 0f;
        JumpTapPending = false;
        m_lastPreCornerSlideSpeed = -1f;

        // drawjump is used to activate the jump trajectory projections
        m_showJumpTrajectoryVar = new ConsoleVariable("drawjump");

        // jumpinfo is used to activate the histogram generation for max jump heights and distances
        m_showJumpInfoVar = new ConsoleVariable("jumpinfo");

        m_jumpTrajectories = new Queue<TrajectoryRenderer>();
        m_jumpInfos = new Queue<JumpInfo>();

        m_jumpTapTimer = new Timer();
        // Only the jump-tap and corner-slide-jump timers get an explicit Epsilon. All other timers
        // keep Timer's default.
        m_jumpTapTimer.Epsilon = 0.00001f;
        m_cornerSlideJumpTimer = new Timer();
        m_cornerSlideJumpTimer.Epsilon = 0.00001f;

        m_charCtrl.UseVariableSpeedSlideCheck = true;

        // Ledge
        m_ledgeReachTimer = new Timer();
        m_jumpParentTimer = new Timer();
        m_ledgeRegrabBanTimer = new Timer();
        m_postSlideTimer = new Timer();
        m_fearDecoraterTimer = new Timer();
        m_fidgetWeightTimer = new Timer();
        ProhibitFidget = false;
        LockFidget = false;

        // Animator layer index 1 is given zero weight only when there is at least one fidget. With
        // no fidgets, that layer keeps whatever weight the controller asset sets.
        if (NumberOfFidgets > 0)
        {
            SetLayerWeight(1, 0f);
        }

        m_prohibitTurnTimer = new Timer();
        m_slipperyTimer = new Timer();
        m_slipperyTurnTimer = new Timer();
        SpecificSlipperyDriftFactor = 1f;
        DidSlipperyTurn = false;

        InWindCoverTrigger = false;
        WindGrabObject = null;
        HeadwindSpeed = 0f;
        AllowWindDrift = true;
        SlowWindMotionAnimation = true;
        AllowKnockBack = true;
        ProhibitHunkerDown = false;
        // Like "drawjump" and "jumpinfo" above, this registers a named console variable, here
        // "removebrace", at startup.
        m_removeBrace = new ConsoleVariable("removebrace");
        m_backslideDelayTimer = new Timer();

        // Swimming
        WillSwim = false;
        IsSwimming = false;
        IsSubmerged = false;
        IsSwimStunned = false;
        LedgeInWater = false;
        m_swimStunTimer = new Timer();
        m_swimBobTimer = new Timer();
        m_swimDiveTimer = new Timer();
        m_drownDeathTimer = new Timer();

        ActiveWindDriftTrigger = null;
        // WindMitigationFromAnimation starts at 1, as do SpecificSlipperyDriftFactor and
        // RagdollVelocityScale.
        WindMitigationFromAnimation = 1f;
        m_knockedBack = false;
        m_knockbackTimer = new Timer();
        m_mourningTimer = new Timer();
        m_camExtentTimer = new Timer();
        ActiveRepulsionTrigger = null;

        // The pull-up angle listener is always registered. The fidget lock and unlock listeners
        // depend on CanFidget(), and the brink-turn listener depends on m_canLedgeBrinkLand. Both
        // conditions are read once, so changing them after Start adds or removes no listeners.
        AddCurveEventListener(EVENT_PULLUP_ANGLE);

        if(CanFidget())
        {
            AddCurveEventListener(EVENT_LOCK_FIDGET);
            AddCurveEventListener(EVENT_UNLOCK_FIDGET);
        }

        if(m_canLedgeBrinkLand)
        { 
            AddCurveEventListener(PARAM_BRINK_TURN);
        }

        // OverrideSpeed and OverrideJumpHeight start at -1, not 0.
        RagdollVelocityScale = 1f;
        OverrideSpeed = -1f;
        OverrideJumpHeight = -1f;
        FearDecoratorPending = false;

        // The LookAtPointSystem is fetched once and kept in a field rather than looked up on each
        // use.
        m_lookAtPointSystem = Game.Acquire<LookAtPointSystem>();

        // Subscribing with EventSourceType.Any makes OnGameEvent receive events from any source.
        // OnDestroy removes this subscription, so each Start must be paired with that cleanup.
        GameEventManager.Instance.Subscribe(OnGameEvent, EventSourceType.Any);
        if(m_health != null)
        {
            // This += is matched by a -= in OnDestroy. Without the removal, the PlayerHealth event
            // would keep a reference to this component and keep calling OnHealthChange after it is
            // destroyed.
            m_health.HealthChangeOccurred += OnHealthChange;
        }

        CurrentBoat = null;
        // Each character gets its own BoatInfluence instance rather than sharing one.
        InfluencedByBoat = new BoatInfluence();

        // Like the other console variables, "showcamextents" is created once in Start.
        m_showCamExtents = new ConsoleVariable("showcamextents");
    }

    /// <summary>
    /// Unsubscribe the game events.
    /// </summary>
    protected override void OnDestroy()
    {
        // The base class cleans up first, and then this class removes its own subscriptions.
        base.OnDestroy();
        // Leaving this subscription in place would let the event manager call OnGameEvent on a
        // destroyed component.
        GameEventManager.Instance.Unsubscribe(OnGameEvent);

        if (m_health != null)
        {
            m_health.HealthChangeOccurred -= OnHealthChange;
        }
    }
}
