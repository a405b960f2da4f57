/*
 * Drives the fox character's Animator on top of the quadruped controller: it registers fox state
 * processors for up to three Animator layers, chooses companion AI or player slot 2 as the input
 * source, and exposes helpers that those state objects call while active. Wall scrambling runs as
 * a sequence: CheckForWallScramble raises the scramble parameter, StartScrambleTimer fixes a
 * duration from the jump velocity, SetScrambleAnimSpeed and CheckForMaxScramble read that same
 * timer, and StopWallScrambling forces a drop. Ledge dangling works the same way through a second
 * timer that feeds the struggle parameter and ends in a drop. Start creates both timers, so these
 * helpers need Start to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoxAnimController : QuadrupedAnimController
{
    /// <summary>
    /// Signature for handlers stored in DiggingHappened, taking this controller and a DiggingArgs
    /// payload.
    /// </summary>
    public delegate void DigHandler(FoxAnimController foxCtrl, DiggingArgs args);

    /// <summary>
    /// Parameter and event names are looked up by string, so each must match the name in the
    /// Animator controller or curve exactly.
    /// </summary>
    public const string PARAM_DRAG = "Drag";
    public const string PARAM_DRAG_AUTO = "DragAuto";
    public const string PARAM_DRAG_GRAB = "DragGrab";
    public const string PARAM_DRAG_RELEASE = "DragRelease";
    public const string PARAM_CURL_UP = "CurlUp";
    public const string PARAM_END_LEVEL = "EndLevel";
    public const string PARAM_DIG = "Dig";
    public const string PARAM_DIG_BASIC = "BasicDig";
    /// <summary>
    /// Every EVENT_ constant in this block, plus the drag grab, drag release and end level names,
    /// is registered as a curve event listener in Start.
    /// </summary>
    public const string EVENT_WALL_JUMP_TURN = "EventWallJumpTurn";
    public const string EVENT_WALL_JUMP_CLEAR = "EventWallJumpClear";
    public const string PARAM_ATTACK_BLOCKED = "AttackBlocked";
    public const string PARAM_IS_DANGLING = "IsDangling";
    public const string EVENT_TACKLE_PFX = "TackleLeap";
    public const string PARAM_WALL_SCRAMBLE = "WallScramble";
    public const string PARAM_LEDGE_STRUGGLE = "LedgeStruggle";
    public const string EVENT_FREE_FROM_TRAP = "EventFreeFromTrap";
    public const string PARAM_AGGRESSION_LEVEL = "AggressionLevel";
    public const string PARAM_SCOOT_BACK = "ScootBack";
    /// <summary>
    /// Written by CastForWallStop as a 0 to 1 value, where 1 is a wall met head-on.
    /// </summary>
    public const string PARAM_WALLSTOP_ANGLE = "WallStopAngle";
    public const string PARAM_KNOCKBACK_DIR = "KnockbackDirection";
    public const string PARAM_REVERSE_LEDGE_DIR = "ReverseLedgeDirection";
    public const string PARAM_SIT_LOOK = "SitLook";
    public const string PARAM_PET_BECKON = "PetBeckon";
    public const string EVENT_PET_LOCK = "EventPetLock";
    public const string PARAM_SIMPLE_PET = "SimplePet";

    /// <summary>
    /// Bone whose offset from the root is lined up with CuddleMatchBone by MatchCuddleTarget and
    /// MatchPettingTarget; it must be assigned before either runs.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Wind)]
    public Transform m_cuddleBone;

    /// <summary>
    /// Prefab that FireDigParticles instantiates once and then reuses; it needs a ParticleSystem
    /// component for the replay and stop calls.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Digging)]
    public GameObject m_digParticles;

    /// <summary>
    /// Lerp rate per second for cuddle and petting matching; at 6 and a 0.02 s frame, each frame
    /// closes 12% of the remaining gap.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Wind)]
    public float m_cuddleMatchSpeed = 6.0f;

    [AnimCtrlField(AnimCtrlFieldType.Jumping)]
    public float m_wallJumpTurnPct = 0.3f;

    [AnimCtrlField(AnimCtrlFieldType.Jumping)]
    public float m_wallJumpVelocityY = 10.0f;

    /// <summary>
    /// Length of the upward ray from the root in CheckForWallJumpCeilings.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Jumping)]
    public float m_wallJumpCeilingDist = 1.0f;

    [AnimCtrlField(AnimCtrlFieldType.Jumping)]
    public float m_mediumPlummetHeight = 1.0f;

    /// <summary>
    /// Used in place of the base ledge reach speed while a knockback is in progress.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Ledge)]
    public float m_knockbackLedgeLerpSpeed = 8.0f;

    /// <summary>
    /// Hashes of full "Layer.State" paths; they key the processors in CreateAnimStates and are
    /// compared with m_currentAnimState.nameHash, so renaming a state or layer in the Animator
    /// breaks the match.
    /// </summary>
    public static readonly int m_hindPushBackState = Animator.StringToHash("Hang.HindPushBack");
    public static readonly int m_ledgeWallJumpState = Animator.StringToHash("Hang.LedgeWallJump");
    public static readonly int m_wallScrambleState = Animator.StringToHash("Hang.WallScramble");
    public static readonly int m_dragOilState = Animator.StringToHash("Specialized.DragOil");
    public static readonly int m_dragOilAutoState = Animator.StringToHash("Specialized.DragOilAutomatic");
    public static readonly int m_curlUpState = Animator.StringToHash("Specialized.CurlUp");
    public static readonly int m_digBasicState = Animator.StringToHash("Digging.BasicDig");
    public static readonly int m_digStartState = Animator.StringToHash("Digging.DigStart");
    public static readonly int m_digState = Animator.StringToHash("Digging.Dig");
    public static readonly int m_digEndState = Animator.StringToHash("Digging.DigEnd");
    public static readonly int m_dashAttackState = Animator.StringToHash("Main.DashAttack");
    public static readonly int m_windEntryState = Animator.StringToHash("Wind.WindEntry");
    public static readonly int m_headwindState = Animator.StringToHash("Wind.IdleHeadwind");
    public static readonly int m_tailwindState = Animator.StringToHash("Wind.IdleTailwind");
    public static readonly int m_headwindDangleState = Animator.StringToHash("Wind.IdleHeadwindDangle");
    public static readonly int m_tailwindDangleState = Animator.StringToHash("Wind.IdleTailwindDangle");
    public static readonly int m_swimToTreadState = Animator.StringToHash("Swimming.SwimToTread");
    public static readonly int m_scootBackState = Animator.StringToHash("Specialized.ScootBack");
    public static readonly int m_boatingIdle = Animator.StringToHash("Boating.BoatIdle");
    /// <summary>
    /// This hash and PlayerSharedAnimation.s_boatDiveTipState are each given their own
    /// PlayerBoatingDiveTipState in CreateAnimStates.
    /// </summary>
    public static readonly int m_boatDiveTipState = Animator.StringToHash("BoatTransitions.DiveTipMotion");

    /// <summary>
    /// While StealthMode is on, IsStealthy is true only below this speed; 0.5 passes, 0.9 does not.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_stealthThreshold = 0.7f;

    /// <summary>
    /// Smoothing rate per second for SetSitLook.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_sitLookLerpSpeed = 5.0f;

    /// <summary>
    /// Rate per second at which MatchBoatPosition eases z toward the boat.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_boatLerpSpeed = 5.0f;

    /// <summary>
    /// Rate per second at which MatchWallScramble pulls x toward the recorded wall contact.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Scramble)]
    public float m_wallScrambleLerpSpeed = 10.0f;

    /// <summary>
    /// Upward climb in units per second added by UpdateWallScramble while DoWallScrambleMove is
    /// set.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Scramble)]
    public float m_wallScrambleSpeed = 2.0f;

    /// <summary>
    /// Base scramble length; StartScrambleTimer adds up to m_wallScrambleExtraTime, so with the
    /// defaults it lasts 2.0 to 2.5 seconds.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Scramble)]
    public float m_wallScrambleDuration = 2.0f;

    [AnimCtrlField(AnimCtrlFieldType.Scramble)]
    public float m_wallScrambleExtraTime = 0.5f;

    /// <summary>
    /// Largest angle in degrees between the fox's flattened backward direction and the wall normal
    /// that still starts a scramble.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Scramble)]
    public float m_maxScrambleAngle = 7.5f;

    /// <summary>
    /// The Animator speed ramps from this minimum to m_maxScrambleAnimSpeed across the scramble's
    /// duration.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Scramble)]
    public float m_minScrambleAnimSpeed = 0.7f;

    [AnimCtrlField(AnimCtrlFieldType.Scramble)]
    public float m_maxScrambleAnimSpeed = 2.0f;

    /// <summary>
    /// The jump vertical velocity parameter must be above this to start a scramble, and it divides
    /// that velocity in StartScrambleTimer, so it must be nonzero.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Scramble)]
    public float m_minScramblePitch = -0.2f;

    /// <summary>
    /// A scramble needs the wall contact at least this far above the jump's starting height.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Scramble)]
    public float m_minScrambleElevation = 0.5f;

    [AnimCtrlField(AnimCtrlFieldType.Scramble)]
    public float m_scrambleDropValue = -0.75f;

    /// <summary>
    /// Returned by PushBackSpeed instead of the ledge push-back speed while IsWallScrambling is
    /// set.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Scramble)]
    public float m_scramblePushBackSpeed = 5.0f;

    /// <summary>
    /// Seconds of dangling before CheckForMaxDangle forces a drop; the struggle parameter ramps
    /// from 0 to 1 over this time.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Ledge)]
    public float m_maxLedgeDangleTime = 2.0f;

    /// <summary>
    /// Units per second of x movement applied by PushbackDuringTreadToSwim.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Swimming)]
    public float m_swimTreadToSwimNudgeAmount = 6.0f;

    /// <summary>
    /// Running while a scramble is in progress; CameraExtentsActAsWall, SetScrambleAnimSpeed and
    /// CheckForMaxScramble all read it.
    /// </summary>
    private Timer m_wallScrambleTimer;
    /// <summary>
    /// Set once per scramble by StartScrambleTimer and used as the cutoff and as the divisor for
    /// the speed ramp.
    /// </summary>
    private float m_actualWallScrambleDuration;
    /// <summary>
    /// The single dig particle instance, created on first use and replayed afterwards.
    /// </summary>
    private GameObject m_curDigging;
    /// <summary>
    /// Fetched in SetupAI and CreateInputProxy; the turn, tread, bubble and EnableAI callbacks call
    /// it directly, so a CompanionAI must be present when they run.
    /// </summary>
    protected CompanionAI m_ai;
    /// <summary>
    /// Smoothed value that SetSitLook carries from frame to frame.
    /// </summary>
    protected float m_curSitLookValue;
    private Timer m_ledgeDangleTimer;

    public FoxAnimController.DigHandler DiggingHappened;

    /// <summary>
    /// Cached in Start; while its InsightPlaying flag is true, Update returns before doing
    /// anything.
    /// </summary>
    private UIManager m_observedUiManager;

    /// <summary>
    /// Initialization.
    /// </summary>
	protected override void Start()
	{
		// Base initialization runs first, and the rest of Start builds on it through m_anim and
		// the listener registration.
		base.Start();

        // Hunting starts off, so the StealthMode setter leaves the partner AI alone until CanHunt
        // is turned on.
        CanHunt = false;
        KnockbackWasForward = false;

        // The scramble and dangle helpers and CameraExtentsActAsWall call into these timers, so
        // none of them may run before Start.
        m_ledgeDangleTimer = new Timer();
        m_wallScrambleTimer = new Timer();

        // Both start cleared; SetHangable later copies the ledge-jump prohibition from each ledge
        // the fox can hang on.
        ProhibitWallScramble = false;
        ProhibitLedgeWallJump = false;

        // The direction parameter starts at 1; PostUpdate overwrites it with GetDirectionSign
        // whenever no turn is in progress.
        m_anim.SetFloat(PARAM_CUR_DIRECTION, 1);

        AddCurveEventListener(PARAM_DRAG_GRAB);
        AddCurveEventListener(PARAM_DRAG_RELEASE);
        AddCurveEventListener(PARAM_END_LEVEL);
        AddCurveEventListener(EVENT_WALL_JUMP_TURN);
        AddCurveEventListener(EVENT_WALL_JUMP_CLEAR);
        AddCurveEventListener(EVENT_TACKLE_PFX);
        AddCurveEventListener(EVENT_FALL);
        AddCurveEventListener(EVENT_PLUMMET);
        AddCurveEventListener(EVENT_SWIM_TREAD);
        AddCurveEventListener(EVENT_SWIM_STROKE);
        AddCurveEventListener(EVENT_SWIM_BURST);
        AddCurveEventListener(EVENT_FREE_FROM_TRAP);
        AddCurveEventListener(EVENT_PET_LOCK);
        AddCurveEventListener(PARAM_PLUMMET_STANDING);
        // The grab rotation and knockback ledge events are only listened for on controllers that
        // allow reverse ledge grabs.
        if (m_canReverseLedgeGrab)
        {
            AddCurveEventListener("EventGrabRotation");
            AddCurveEventListener("EventKnockbackLedgeAllowed");
        }

        m_observedUiManager = Game.AcquireComponent<UIManager>();
    }

    /// <summary>
    /// Gets the display for the animator's current state.
    /// </summary>
    public override List<string> GetAnimatorDebugInfo()
    {
        // A new list is built on each call, so it is a snapshot of the parameter values at that
        // moment.
        List<string> debugPrintout = new List<string>();

        debugPrintout.Add("Forward Direction: " + IsForwardDirection);

        debugPrintout.Add("Turn: " + m_anim.GetBool(PARAM_TURN));
        debugPrintout.Add("Sliding: " + m_anim.GetBool(PARAM_SLIDE));
        debugPrintout.Add("Jump: " + m_anim.GetBool(PARAM_JUMP));
        debugPrintout.Add("Drop: " + m_anim.GetBool(PARAM_DROP));
        debugPrintout.Add("Land: " + m_anim.GetBool(PARAM_LAND));
        debugPrintout.Add("Hang: " + m_anim.GetBool(PARAM_HANG));
        debugPrintout.Add("PullUp: " + m_anim.GetBool(PARAM_PULLUP));
        debugPrintout.Add("Reach: " + m_anim.GetBool(PARAM_REACH));
        debugPrintout.Add("Wait: " + m_anim.GetBool("Wait"));
        debugPrintout.Add("Wall Stop: " + m_anim.GetBool(PARAM_WALLSTOP));
        debugPrintout.Add("Wind Speed: " + m_anim.GetFloat(PARAM_WIND_SPEED));
        debugPrintout.Add("Ground Conditions: " + m_anim.GetFloat(PARAM_GROUND_CONDITION));

        return debugPrintout;
    }

    /// <summary>
    /// Called to construct the animator's state machine processors.
    /// </summary>
    protected override void CreateAnimStates()
    {
        // Main Animation Layer
        if (m_animFSMs.Count > 0)
        {
            // Each state hash gets its own processor instance, even where the class repeats, such
            // as the left and right turns, the three door states and the two hunker idles.
            AddAnimationState(AnimLayerType.Main, m_idleState, new FoxIdleState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_motionState, new FoxMotionState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_turnLState, new QuadrupedTurnState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_turnRState, new QuadrupedTurnState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_turnCrawlLState, new QuadrupedCrouchTurnState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_turnCrawlRState, new QuadrupedCrouchTurnState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_wallStopState, new CharacterWallStopState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_slideState, new QuadrupedSlideState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_backslideState, new CharacterBackslideState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_crouchState, new QuadrupedCrouchState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_standupState, new QuadrupedStandUpState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_crouchIdleState, new FoxCrouchIdleState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_crawlState, new FoxCrawlingState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_jumpStartState, new FoxJumpStartState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_hindFallState, new CharacterJumpFallState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_jumpFallState, new FoxJumpFallState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_jumpLandState, new FoxJumpLandState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_hindLandState, new QuadrupedJumpLandState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_ledgeReachState, new FoxLedgeReachState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_ledgeHangState, new FoxLedgeHangState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_ledgeDangleState, new FoxLedgeDangleState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_ledgeLandState, new CharacterLedgeLandState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_ledgeWallJumpState, new FoxLedgeWallJumpState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_ledgePullUpState, new FoxLedgePullUpState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_hindPushBackState, new FoxLedgePushBackState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_ledgeBrinkState, new CharacterLedgeBrinkLandState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_wallScrambleState, new FoxWallScrambleState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_reverseLedgeHangState, new FoxReverseLedgeHangState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_plummetFallState, new FoxPlummetFallState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_plummetRiseState, new FoxPlummetRiseState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_knockbackFwdState, new FoxKnockbackFwdState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_knockbackBkwdState, new FoxKnockbackBkwdState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_beckonState, new CharacterBeckonState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_dashAttackState, new FoxAttackState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_sitDownState, new QuadrupedSitDownState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_sitIdleState, new PlayerWaitState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_sitStandUpState, new QuadrupedSitStandUpState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_digBasicState, new FoxBasicDigState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_digStartState, new FoxDigStartState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_digState, new FoxDigState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_digEndState, new FoxDigEndState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_waitFearState, new PlayerWaitState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_waitConfusionState, new PlayerWaitState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_abandonedState, new PlayerAbandonedState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_drownState, new CharacterDrownState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_treadWaterState, new FoxTreadWaterState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_treadToSwimState, new FoxTreadToSwimState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_swimToTreadState, new FoxSwimToTreadState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_swimIdleState, new CharacterSwimIdleState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_swimBubbleIdleState, new CharacterBubbleIdleState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_swimState, new CharacterSwimState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_swimBurstState, new CharacterSwimBurstState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_swimStunnedState, new CharacterSwimStunnedState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_swimStunnedIdleState, new CharacterSwimStunnedIdleState(this.gameObject));
            // The swim stun recovery state uses the plain CharacterAnimState processor.
            AddAnimationState(AnimLayerType.Main, m_swimStunRecoveryState, new CharacterAnimState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_swimDrownState, new CharacterSwimDrownState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_driftState, new PlayerDriftState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_swimCurrentRidingState, new CharacterCurrentRidingState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_doorEnterFwdState, new CharacterDoorState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_doorEnterBkwdState, new CharacterDoorState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_doorExitFwdState, new CharacterDoorState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_grabbedState, new PlayerGrabbedState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_grabbedLoopState, new PlayerGrabbedState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_cuddleIntroState, new FoxWindCuddleIntroState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_cuddleIdleState, new FoxWindCuddleState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_cuddleOutroState, new FoxWindCuddleOutroState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_windHunkerInState, new PlayerHunkerInState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_windHunkerIdleFwdState, new PlayerHunkerDownState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_windHunkerIdleBkwdState, new PlayerHunkerDownState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_windHunkerOutState, new PlayerHunkerOutState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_reachedExtentsIntroState, new PlayerExtentsReachedIntroState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_reachedExtentsLoopState, new PlayerExtentsReachedLoopState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_reachedExtentsOutroState, new PlayerExtentsReachedOutroState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_mournFwdState, new PlayerMournState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_mournBkwdState, new PlayerMournState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_dragOilState, new FoxDragOilState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_dragOilAutoState, new FoxDragOilAutoState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_curlUpState, new FoxCurlUpState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_howlState, new QuadrupedHowlState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_braceState, new CharacterBraceState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_boatIdleState, new PlayerBoatIdleState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_scootBackState, new FoxScootBackState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_boatingIdle, new FoxBoatingIdleState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_tackleState, new PlayerTackleCinematicState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_spiritPlummetLandState, new PlayerSpiritPlummetLandState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_fidgetPetBeckonState, new FoxPetBeckonState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_fidgetPettingState, new FoxPettingState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_fidgetSimplePettingState, new FoxSimplePettingState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_boatDiveTipState, new PlayerBoatingDiveTipState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, m_boatDiveTipState, new PlayerBoatingDiveTipState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_boatDiveSideState, new PlayerBoatingDiveSideState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_boatClimbTipState, new PlayerBoatingClimbTipState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_boatClimbSideState, new PlayerBoatingClimbSideState(this.gameObject));
        }

        // Fidget Animation Layer
        if (m_animFSMs.Count > 1)
        {
            // Registered only when the controller has at least two layer FSMs; a single FSM gets
            // the main layer alone.
            AddAnimationState(AnimLayerType.Fidget, m_fidgetEntryState, new CharacterFidgetEntryState(this.gameObject));
            AddAnimationState(AnimLayerType.Fidget, m_fidget1State, new CharacterFidgetState(this.gameObject));
            AddAnimationState(AnimLayerType.Fidget, m_fidget2State, new CharacterFidgetState(this.gameObject));
            AddAnimationState(AnimLayerType.Fidget, m_fidget3State, new CharacterFidgetState(this.gameObject));
            AddAnimationState(AnimLayerType.Fidget, m_fidget4State, new CharacterFidgetState(this.gameObject));
        }

        // Wind Anytime Animation Layer
        if (m_animFSMs.Count > 2)
        {
            // Wind states need a third layer FSM; the four wind idle variants share the
            // FoxWindAnytimeState class but each gets its own instance.
            AddAnimationState(AnimLayerType.Wind, m_windEntryState, new FoxWindEntryState(this.gameObject));
            AddAnimationState(AnimLayerType.Wind, m_headwindState, new FoxWindAnytimeState(this.gameObject));
            AddAnimationState(AnimLayerType.Wind, m_tailwindState, new FoxWindAnytimeState(this.gameObject));
            AddAnimationState(AnimLayerType.Wind, m_headwindDangleState, new FoxWindAnytimeState(this.gameObject));
            AddAnimationState(AnimLayerType.Wind, m_tailwindDangleState, new FoxWindAnytimeState(this.gameObject));
        }

        // An optional PlayerDialogAnimations component adds its states after the layers above, and
        // is skipped if absent.
        PlayerDialogAnimations anims = GetComponent<PlayerDialogAnimations>();
        if (anims)
        {
            anims.AddAnimationStates(this);
        }
    }

    /// <summary>
    /// Called from every Update, so the early return keeps whichever proxy is already set,
    /// including one placed by EnableAI or EnableAIInputProxy.
    /// </summary>
    protected void CreateInputProxy()
    {
        if (m_inputProxy != null)
        { // already set, don't mess it up
            return;

        }

        m_ai = GetComponent<CompanionAI>();
        // AI drives the fox only when the GamestateManager exists, its companion-is-AI flag is set
        // and a CompanionAI is attached; if any of these fails, player input slot 2 is used.
        if (GameObjectSingleton<GamestateManager>.HasInstance() && GameObjectSingleton<GamestateManager>.Instance.m_companionIsAI
            && m_ai != null)
        {
            m_inputProxy = m_ai;
            m_ai.AIEnabled = true;
        }
        else
        {
            SetPlayerInputProxy(2);
        }
    }

    /// <summary>
    /// Sets the input proxy to a specific input source that applies to this animation controller.
    /// </summary>
    /// <param name="index">The index of the input source.</param>
    public override void SetPlayerInputProxy(int index)
    {
        // After the base switches the source, the idle countdown restarts from
        // m_timeToSitWhenIdle, so changing input delays sitting again.
        base.SetPlayerInputProxy(index);

        // reset sit timer
        TimeToSit = m_timeToSitWhenIdle;
    }

    public override void SetupAI()
    {
        // The AI is found and left disabled here; CreateInputProxy or EnableAIInputProxy turns it
        // on later.
        m_ai = GetComponent<CompanionAI>();
        if (m_ai != null)
        {
            m_ai.AIEnabled = false;
        }
    }

    public override void EnableAIInputProxy(bool enable)
    {
        // Ensures some proxy exists first; without a CompanionAI nothing more happens.
        CreateInputProxy();
        if (m_ai == null)
        {
            return;
        }

        // GamestateManager.Instance is read without a HasInstance check here, so this path expects
        // the manager to exist. The AI becomes the proxy only when the companion flag is set or
        // the AI is in its automaton state; otherwise it is just disabled.
        if (GameObjectSingleton<GamestateManager>.Instance.m_companionIsAI || m_ai.IsInAutomatonState())
        {
            if (enable)
            {
                m_inputProxy = m_ai;

                if (m_ai != null)
                {
                    m_ai.AIEnabled = true;
                }
            }
            else
            { // disable AI, don't touch the inputproxy value
                m_ai.AIEnabled = false;
            }
        }
        else
        {
            m_ai.AIEnabled = false;
        }
    }

    public override void OnSwitchFromAI()
    {
        // The speed is sampled before the base call so the check reflects how the fox was moving
        // under AI.
        bool useLastDesireSpeed = m_currentAbsSpeedVal > DEADZONE_H;
        base.OnSwitchFromAI();

        if (useLastDesireSpeed)
        {
            // Moving faster than the deadzone when control returns seeds both desired and current
            // speed from the new proxy, so motion carries on instead of starting again from
            // current speed.
            m_desiredSpeed = m_currentSpeedVal = m_inputProxy.GetDesiredSpeed();
        }
    }

    public override void EnableAI(bool enable)
    {
        if (!enable)
        { // AI has been stashed, set the input proxy to nothing
            // Disabling swaps in a CriticalPlayerAnimInputProxy; enabling only flips the AI flag
            // and leaves the proxy as it is, and both paths need m_ai to be set.
            m_inputProxy = new CriticalPlayerAnimInputProxy(this);
        }
        m_ai.AIEnabled = enable;
    }

    /// <summary>
    /// Invoked once per frame.
    /// </summary>
    protected override void Update()
    {
        // Skipping here also skips base.Update, so the animation logic does not advance while an
        // insight plays.
        if (m_observedUiManager != null && m_observedUiManager.InsightPlaying)
        {
            return; // yeah, not gonna update
        }

        if (InputProxy != null)
        {
            if (InteractionOccurred != null)
            {
                // A grant from the previous request fires the start event with the current
                // interactive object, which is null when there is no interaction component.
                if ((InputProxy).IsInteractGranted(InteractUsage.CauseEffectEvent))
                {
                    GameObject interactObj = null;
                    if (m_interaction != null)
                    {
                        interactObj = m_interaction.CurrentInteractiveObject;
                    }

                    InteractionOccurred(this, new InteractionArgs(interactObj, true));
                }
                // The usage is cleared every frame and set again only while interact is still
                // requested, so each grant is tied to a live request; a stop request fires the
                // event with false instead.
                SetInteractUsage(InteractUsage.CauseEffectEvent, false);
                if (InputProxy.IsInteractRequested())
                {
                    SetInteractUsage(InteractUsage.CauseEffectEvent, true);
                }
                else if (InputProxy.IsInteractStopRequested(false))
                {
                    GameObject interactObj = null;
                    if (m_interaction != null)
                    {
                        interactObj = m_interaction.CurrentInteractiveObject;
                    }

                    InteractionOccurred(this, new InteractionArgs(interactObj, false));
                }
            }
        }

        // This runs after the interaction block, so on a frame that begins with no proxy the
        // interaction checks are skipped and the proxy is in place by the next frame.
        CreateInputProxy();

        base.Update();
    }

    /// <summary>
    /// Prepare animator states for update
    /// </summary>
    protected override void PreUpdate()
    {
        base.PreUpdate();

        // Publishes the magnitude only, so a desired speed of -3 and one of 3 both give 3 to the
        // Animator.
        m_anim.SetFloat(PARAM_ABS_DESIRED_SPEED, Mathf.Abs(m_desiredSpeed));
    }

    /// <summary>
    /// Called after all updates
    /// </summary>
    protected override void PostUpdate()
    {
        base.PostUpdate();

        // handle direction flip upon completing a turn
        if (!m_anim.GetBool(PARAM_TURN) && !DoingTurn)
        {
            // The direction sign is only written when neither the Animator turn flag nor DoingTurn
            // is set, so it cannot flip partway through a turn.
            m_anim.SetFloat(PARAM_CUR_DIRECTION, GetDirectionSign());
        }

        // update wind idle playback to match character speed
        if (Mathf.Abs(m_currentSpeedVal) > DEADZONE_H && m_curAnimWindSpeed > DEADZONE_H)
        {
            // While moving in wind, the speed parameter follows the headwind speed with a floor of
            // 0.11; a headwind speed of 0.05 still gives 0.11.
            m_anim.SetFloat(PARAM_ABS_SPEED, Mathf.Max(0.11f, HeadwindSpeed));
        }

        // update fear running
        UpdateFearRun();
    }

    /// <summary>
    /// Called by actor controller when a collision is detected.
    /// </summary>
    protected override void OnActorControllerHit(ActorControllerHit hit)
    {
        base.OnActorControllerHit(hit);

        // mark that we've been knocked against a wall during the knockback
        if (m_knockedBack && !m_knockbackHit)
        {
            // Records the first collision during a knockback; the flag stays set for the rest of
            // that knockback.
            m_knockbackHit = true;
        }
    }

    protected override void OnGameEvent(GameEvent evt, GameObject obj, GameEventArgs args)
    {
        base.OnGameEvent(evt, obj, args);

        switch (evt)
        {
            case GameEvent.CameraExtentsReached:
                // Only the camera extents event is handled, and only when it carries
                // PlayerExtentsArgs and a non-null object.
                if (args is PlayerExtentsArgs && obj != null)
                {
					OnCameraExtentsReached(args as PlayerExtentsArgs);
                }
                break;
        }
    }

    #region Ledge Helper Methods
    // This is so that the Fox stops "bumping" into cameraExtents when letting herself drop
    public override bool CameraExtentsActAsWall
    {
        get
        {
            // if we're in a wall scramble, don't have the camera extents as a wall so we drop
            if (m_wallScrambleTimer.IsTiming())
            {
                CameraExtentsWallStopsVertical = false;
                CameraExtentsWallStopsHorizontal = false;
                return false;
            }
            return base.CameraExtentsActAsWall;
        }
    }

    protected override Vector3 PreLandRaycastPoint
    {
        // The midpoint of the two front paw bones; paws at x 1.0 and x 1.4 give x 1.2.
        get { return (m_frontLeftBone.position + m_frontRightBone.position) * 0.5f; }
    }
    #endregion

    #region Turn Methods
    public override void OnTurnComplete()
    {
        base.OnTurnComplete();

        // Each of these callbacks runs the base handling first and then forwards to the companion
        // AI.
        m_ai.OnTurnComplete();
    }

    protected override void OnTreadDirectionChange()
    {
        base.OnTreadDirectionChange();

        m_ai.OnTreadDirectionChange();
    }

    protected override void OnSwimBubble(bool enter)
    {
        base.OnSwimBubble(enter);

        m_ai.OnSwimBubble(enter);
    }
    #endregion

    #region Specialized Methods
    public override bool CanRagdoll()
    {
        return true;
    }

    public override bool CanFidget()
    {
        // Fidgets need every condition at once: no distress or prohibition, a drift speed of
        // exactly 0 and the Fear parameter under the deadzone.
        return base.CanFidget() &&
            !IsInDistress &&
            !ProhibitFidget &&
            AnimDriftSpeed == 0 &&
            m_anim.GetFloat("Fear") < DEADZONE_H;
    }

    public bool CanHunt { get; set; }

    public override void SetHangable(LedgeTrigger theLedge, bool canHang, bool approachBelow = true, bool setTargets = false)
    {
        base.SetHangable(theLedge, canHang, approachBelow, setTargets);

        // The prohibition is only updated when hanging is allowed, so a call with canHang false
        // keeps the previous value; when canHang is true, theLedge must not be null.
        if (canHang)
        {
            ProhibitLedgeWallJump = theLedge.m_prohibitLedgeJump;
        }
    }

    // SPECIAL: Foxes need to reach for the ledge much faster when they're being knocked back.
    public override float LedgeReachLerpSpeed
    {
        get
        {
            return IsInKnockback ? m_knockbackLedgeLerpSpeed : base.LedgeReachLerpSpeed;
        }
    }

    public bool ProhibitLedgeWallJump { get; set; }

    public bool DoWallJumpTurn { get; set; }

    public bool WallJumpDirectionFlipped { get; set; }

    public float WallScramblePositionX { get; set; }

    public bool ProhibitWallScramble { get; set; }

    public bool DoWallScrambleMove { get; set; }

    public void MatchWallScramble()
    {
        Vector3 position = transform.position;
        // Moves a fraction of the gap each frame: at a rate of 10 and a 0.02 s frame that is 20%,
        // so from x 0 toward 1 the fox moves 0.2. The change is queued with AddAccumulatedMotion
        // instead of being written to the transform.
        float posX = Mathf.Lerp(position.x, WallScramblePositionX, Time.deltaTime * m_wallScrambleLerpSpeed);
        position.x = posX;
        AddAccumulatedMotion(position - transform.position);
    }

    public void UpdateWallScramble()
    {
        if (DoWallScrambleMove)
        {
            // Adds m_wallScrambleSpeed times the frame time upward, 0.04 units at a 0.02 s frame
            // with the default, and calls ResetJumpApex on every such frame.
            AddAccumulatedMotion(Vector3.up * Time.deltaTime * m_wallScrambleSpeed);
            ResetJumpApex();
        }
    }

    public void CheckForWallScramble(ActorControllerHit hit)
    {
        // if already scrambling, no scrambling :(
        if (IsWallScrambling)
        {
            return;
        }

        // Only player-controlled fox jumps qualify. The hit must be on the front, the wall normal
        // must not point downward (y above -0.001 rules out overhangs) and the jump velocity
        // parameter must be above m_minScramblePitch.
        if (!InputProxy.IsAI() && !ProhibitWallScramble && hit.side == ActorControllerHitSide.FrontSide && IsJumping
            && hit.normal.y > -0.001f && // no sliding down barrets
            m_anim.GetFloat(PARAM_JUMP_VELOCITY_Y) > m_minScramblePitch)
        {
            // Height is measured from where the jump began; a hit at y 1.8 from a jump at y 1.0
            // rises 0.8, which clears the 0.5 default.
            if (hit.point.y - InitialJumpPosition.y > m_minScrambleElevation)
            {
                Vector3 toHit = hit.point - transform.position;

                float dot = Vector3.Dot(transform.forward, toHit.normalized);
                // A positive dot means the contact point lies ahead of the fox's facing.
                if (dot > 0.0f)
                {
                    // check for similar angle, ignoring up and down
                    Vector3 toWall = -transform.forward;
                    // The backward direction is flattened in z. The probe starts one unit back
                    // from the contact toward the fox and points forward, so its length of 2
                    // reaches one unit past the contact.
                    toWall.z = 0.0f;
                    Ray wallRay = new Ray(hit.point + toWall.normalized, -toWall.normalized);
                    RaycastHit newRayHit;
                    
                    if (!Physics.Raycast(wallRay, out newRayHit, 2.0f, PhysicsUtils.IgnoreCharactersMask))
                    {
                        // When the probe hits nothing, the original hit normal is used for the
                        // angle check instead.
                        newRayHit.normal = hit.normal;
                    }

                    // A flat wall facing the fox has a normal equal to the flattened backward
                    // direction, giving 0 degrees, well inside the 7.5 degree default.
                    float angle = Vector3.Angle(toWall.normalized, newRayHit.normal);
                    if (Mathf.Abs(angle) < m_maxScrambleAngle)
                    {
                        bool cancel = false;
                        // make sure our current jump is slightly upward moving, if grounded ignore
                        if (m_velocity.GetSmoothedVelocity().y > 0.0f)
                        {
                            if (ActiveLedgeTrigger != null)
                            {
                                // make sure we aren't closer to a ledge than the max hang distance
                                Vector3 pos = GetLedgeHandsPosition();
                                float hangDifference = Mathf.Abs(ActiveLedgeTrigger.m_hangPosition.position.y - pos.y);
                                cancel = hangDifference < m_hangMaxDistance;
                            }
                        }

                        if (!cancel)
                        {
                            // Raises the scramble parameter and records the contact x that
                            // MatchWallScramble pulls toward.
                            m_anim.SetBool(PARAM_WALL_SCRAMBLE, true);
                            WallScramblePositionX = hit.point.x;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Read by the re-entry guard in CheckForWallScramble, by PushBackSpeed and by WindImmune.
    /// </summary>
    public bool IsWallScrambling { get; set; }

    public void StartScrambleTimer()
    {
        // uses a combination of the jump velocity and the duration directly to control the behavior
        // funcCurve = (velY / minVelY) * extraT + durT
        float velocityPct = Mathf.Clamp01(Mathf.Abs(m_anim.GetFloat(PARAM_JUMP_VELOCITY_Y) / m_minScramblePitch));
        m_actualWallScrambleDuration = m_wallScrambleDuration + m_wallScrambleExtraTime * velocityPct;
        m_wallScrambleTimer.StartTiming();
    }

    public void StopScrambleTimer()
    {
        // reset the Ledge Struggling, here's as good a place as any
        m_anim.SetFloat(PARAM_LEDGE_STRUGGLE, 0.0f);
        // Stopping the scramble timer also resets the ledge struggle parameter to 0.
        m_wallScrambleTimer.StopTiming();
    }

    public void CheckForMaxScramble()
    {
        // if declared max time has elapsed and we're still scrambling
        if (m_wallScrambleTimer.IsRunElapsed(m_actualWallScrambleDuration))
        {
            StopWallScrambling();
        }
    }

    public void StopWallScrambling()
    {
        ActorController charCtrl = GetComponent<ActorController>();
        // Frees the fox from any collision overlap, stops the timer, raises drop, and sets Bypass
        // on the character controller.
        charCtrl.GetUnstuckFromCollision();
        StopScrambleTimer();
        m_anim.SetBool(PARAM_DROP, true);
        m_charCtrl.Bypass = true;
    }

    /// <summary>
    /// Set by CheckForWallScrambleCeilings instead of aborting at once; the flag is acted on
    /// elsewhere.
    /// </summary>
    public bool QueueWallScrambleAbort { get; set; }

    public void CheckForWallScrambleCeilings()
    {
        Ray ray = new Ray(CharacterCapsuleCenterPoint, Vector3.up);
        // Probes straight up from the capsule center for two radii, so a radius of 0.4 looks 0.8
        // units ahead.
        if (Physics.Raycast(ray, m_charCtrl.radius * 2.0f, PhysicsUtils.IgnoreCharactersMask))
        {
            // have acceleration check for us, less jittering that way
            QueueWallScrambleAbort = true;
        }
    }

    public void SetScrambleAnimSpeed()
    {
        // Elapsed time over the scramble duration; 1.125 s of 2.25 s is 0.5, which lerps to 1.35
        // with the defaults, and Lerp clamps so later frames stay at 2.0.
        float percent = m_wallScrambleTimer.GetElapsed() / m_actualWallScrambleDuration;
        SetAnimSpeed(Mathf.Lerp(m_minScrambleAnimSpeed, m_maxScrambleAnimSpeed, percent));
    }

    // SPECIAL: CF has to slide back much further when pushing against a wall
    protected override float PushBackSpeed
    {
        get { return IsWallScrambling ? m_scramblePushBackSpeed : m_ledgePushBackSpeed; }
    }

    public void CheckForWallJumpCeilings()
    {
        // With motion validation on, this ceiling probe is skipped entirely.
        if ( m_charCtrl.DoMotionValidation )
        {
            // if we are doing motion validation, we don't need to check these
            return;
        }

        Ray ray = new Ray(transform.position, Vector3.up);
        // A ceiling within m_wallJumpCeilingDist above the root zeroes the desired vertical
        // velocity.
        if (Physics.Raycast(ray, m_wallJumpCeilingDist, PhysicsUtils.IgnoreCharactersMask))
        { // hit in the ceiling, abort the upward slide
            m_charCtrl.DesiredVerticalVelocity = 0.0f;
        }
    }

    // SPECIAL: Fox wall stop detection angle!
    protected override bool CastForWallStop(Ray ray, float distanceFactor = 1.0f)
    {
        RaycastHit hit;
        if (Physics.SphereCast(ray, m_wallStopRadius, out hit, m_wallStopDistance * distanceFactor, PhysicsUtils.IgnoreCharactersMask))
        {
            // The stop point is placed m_wallStopDistance back from the hit along the facing
            // direction.
            m_wallStopPoint = hit.point - transform.forward * m_wallStopDistance;
            // dot normal will give us the 90 degree component
            float angle = 90.0f - Vector3.Angle(-transform.forward, hit.normal);
            m_anim.SetFloat(PARAM_WALLSTOP_ANGLE, Mathf.Clamp01(angle / 90.0f));
            return true;
        }
        return false;
    }

    public void StartDangleTimer()
    {
        // The timer only starts on a ledge that allows dropping; otherwise an error is logged and
        // the timer stays stopped, so CheckForMaxDangle does nothing.
        if (ActiveLedgeTrigger != null && ActiveLedgeTrigger.m_allowDrop)
        {
            m_ledgeDangleTimer.StartTiming();
        }
        else
        {
            Logging.LogError("Trying to dangle while not in Ledge Trigger");
        }
    }

    public void CheckForMaxDangle()
    {
        if (m_ledgeDangleTimer.IsTiming())
        {
            // The struggle parameter is elapsed time over the limit; 1.0 s of 2.0 s writes 0.5.
            m_anim.SetFloat(PARAM_LEDGE_STRUGGLE, m_ledgeDangleTimer.GetElapsed() / m_maxLedgeDangleTime);

            if (m_ledgeDangleTimer.IsRunElapsed(m_maxLedgeDangleTime))
            {
                // On timeout the fox drops, pushes back and is unparented. TrajectoryVelocityY is
                // assigned after SetJumpVelocities, so this value is the one left in place.
                StopDangleTimer();
                m_anim.SetBool(PARAM_DROP, true);
                LedgePushBack = true;
                SetJumpVelocities();
                TrajectoryVelocityY = VerticalSpeed * m_ledgeDropDownFactor;
                Unparent();
            }
        }
    }

    public void StopDangleTimer()
    {
        m_ledgeDangleTimer.StopTiming();
    }
    #endregion

    public override bool WindImmune
    {
        // Any one of these conditions makes the fox ignore wind.
        get { return base.WindImmune || IsWallScrambling || ReverseJumping || InLedgePushbackAnimation || IsInHindFallState(); }
    }

    // A special case. Foxes that are tracking in stealth need to lie down and hunker when they stop.
    public override bool StealthMode
    {
        get
        {
            return base.StealthMode;
        }
        set
        {
            base.StealthMode = value;

            // The partner is only touched when hunting is allowed and the GamestateManager exists.
            // base.StealthMode is read back after being set, so the branch follows the value the
            // base kept.
            if (GameObjectSingleton<GamestateManager>.HasInstance() && CanHunt)
            {
                GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
                if (girl)
                {
                    PartnerAI girlAI = girl.GetComponent<PartnerAI>();
                    if (girlAI != null)
                    {
                        if (base.StealthMode)
                        {
                            // Entering stealth puts the partner AI into the Smelling wait; leaving
                            // it only returns her to following if she is still in that wait, so
                            // any other wait is left alone.
                            girlAI.GotoWaitState((int)WaitIdleType.Smelling);
                        }
                        else if (girlAI.AIWaitStyle == (int)WaitIdleType.Smelling)
                        {
                            girlAI.GotoFollowState();
                        }
                    }
                }
            }
        }
    }

    public override bool IsStealthy()
    {
        if (StealthMode)
        {
            // With stealth on, stealth depends on speed alone and base.IsStealthy is not
            // consulted.
            return CurrentAbsSpeed < m_stealthThreshold;
        }

        return base.IsStealthy();
    }

    public void StartDashTimer()
    {
        m_dashTimer.StartTiming();
    }

    public void StopDashTimer()
    {
        m_dashTimer.StopTiming();
    }

    public bool QuickDashMissed()
    {
        // True once m_dashAttackDelay has run out since StartDashTimer was called.
        return m_dashTimer.IsRunElapsed(m_dashAttackDelay);
    }

    public void FireHuntingEvent(HuntingEventType type)
    {
        switch (type)
        {
            // Damage produces no event; every other type is broadcast as HuntingAttack with a null
            // second argument.
            case HuntingEventType.Damage:
                break;
            default:
                GameEventManager.Instance.FireEvent(GameEvent.HuntingAttack, gameObject, new HuntingArgs(type, null));
                break;
        }
    }

    public bool IsInDragOilState()
    {
        // True in either drag oil state of the main layer's current state.
        return m_currentAnimState.nameHash == m_dragOilState || m_currentAnimState.nameHash == m_dragOilAutoState;
    }

    public void FireDigParticles()
    {
        // Despite its name, the spawn point is the midpoint between the front paws.
        Vector3 fwd = (m_frontLeftBone.position + m_frontRightBone.position) / 2.0f;
        Quaternion rot = transform.rotation;
        // The particle yaw is offset from the body's rotation according to m_curDirection; any
        // value other than backward uses the forward offset.
        switch (m_curDirection)
        {
            case CurrentDirection.DirForward:
            default:
                rot *= Quaternion.Euler(0.0f, -90.0f, 0.0f);
                break;
            case CurrentDirection.DirBackward:
                rot *= Quaternion.Euler(0.0f, 270.0f, 0.0f);
                break;
        }
        // The first call instantiates the prefab; later calls move and rotate the same instance
        // and replay its ParticleSystem.
        if (m_curDigging == null)
        {
            m_curDigging = GameObjectSingleton<GamestateManager>.Instance.InstantiateObject(m_digParticles, fwd, rot, false);
        }
        else
        {
            m_curDigging.transform.position = fwd;
            m_curDigging.transform.rotation = rot;
            m_curDigging.GetComponent<ParticleSystem>().Play();
        }
    }

    public void StopDigParticles()
    {
        // Stops emission but keeps the instance for the next FireDigParticles.
        if (m_curDigging != null)
        {
            m_curDigging.GetComponent<ParticleSystem>().Stop();
        }
    }

    public void SetSitLook(float amount)
    {
        // Exponential smoothing: at a rate of 5 and a 0.02 s frame, a target of 1 from 0 gives
        // 0.1, then 0.19.
        m_curSitLookValue = Mathf.Lerp(m_curSitLookValue, amount, m_sitLookLerpSpeed * Time.deltaTime);
        m_anim.SetFloat(PARAM_SIT_LOOK, m_curSitLookValue);
    }

    /// <summary>
    /// Must be set before MatchCuddleTarget or MatchPettingTarget runs, since both read its
    /// position.
    /// </summary>
    public Transform CuddleMatchBone { get; set; }

    private Vector3 GetCuddleOffset()
    {
        // World-space offset from the root to the cuddle bone, so the root can be placed where
        // that bone would meet the target.
        return m_cuddleBone.position - transform.position;
    }

    public void MatchCuddleTarget()
    {
        // get snap offset
        Vector3 offset = GetCuddleOffset();

        // get amount to move in terms of x axis
        float newX = CuddleMatchBone.position.x - offset.x;
        Vector3 newCharPos = Vector3.right * (newX - transform.position.x);

        // get amount of x movement required to reach new char pos
        Vector3 newCharPosAlong = Vector3.Project(newCharPos, transform.forward);

        // add x movement to current char pos
        Vector3 newCharPosition = transform.position + newCharPosAlong;

        // just old fashioned z
        newCharPosition.z = CuddleMatchBone.position.z - offset.z;

        Vector3 result = Vector3.zero;
        // DoImmediateCuddleMatch snaps straight to the goal; otherwise the root eases toward it at
        // m_cuddleMatchSpeed per second.
        if ( DoImmediateCuddleMatch )
        {
            result = newCharPosition;
        }
        else
        {
            result = Vector3.Lerp(transform.position, newCharPosition, m_cuddleMatchSpeed * Time.deltaTime);
        }
        transform.position = result;
    }

    /// <summary>
    /// Same placement as MatchCuddleTarget, using the same bones, snap flag and lerp speed.
    /// </summary>
    public void MatchPettingTarget()
    {
        // get snap offset
        Vector3 offset = GetCuddleOffset();

        // get amount to move in terms of x axis
        float newX = CuddleMatchBone.position.x - offset.x;
        Vector3 newCharPos = Vector3.right * (newX - transform.position.x);

        // get amount of x movement required to reach new char pos
        Vector3 newCharPosAlong = Vector3.Project(newCharPos, transform.forward);

        // add x movement to current char pos
        Vector3 newCharPosition = transform.position + newCharPosAlong;

        // just old fashioned z
        newCharPosition.z = CuddleMatchBone.position.z - offset.z;

        Vector3 result = Vector3.zero;
        if (DoImmediateCuddleMatch)
        {
            result = newCharPosition;
        }
        else
        {
            result = Vector3.Lerp(transform.position, newCharPosition, m_cuddleMatchSpeed * Time.deltaTime);
        }
        transform.position = result;
    }

    public bool DoImmediateCuddleMatch { get; set; }

    // override to count hindpush backs
    public override bool IsInJumpFallState()
    {
        // The hind push-back state also counts as a jump fall here.
        return base.IsInJumpFallState() || m_currentAnimState.nameHash == m_hindPushBackState;
    }

    public void PushbackDuringTreadToSwim()
    {
        Vector3 pos = transform.position;
        // Moves x against the facing at m_swimTreadToSwimNudgeAmount per second; facing +x with a
        // 0.02 s frame shifts x by -0.12.
        pos.x -= transform.forward.x * m_swimTreadToSwimNudgeAmount * Time.deltaTime;
        transform.position = pos;
    }

    protected override Color ExtentGUIColor
    {
        get { return Color.green; }
    }

    public void MatchBoatPosition()
    {
        // With no boat nothing moves; otherwise only z eases toward the boat's companion z, while
        // x and y stay where they are.
        if (CurrentBoat == null)
        {
            return;
        }
        Vector3 oldPosition = transform.position;
        Vector3 newPosition = new Vector3(oldPosition.x, oldPosition.y, CurrentBoat.CompanionLocationZ);
        transform.position = Vector3.Lerp(oldPosition, newPosition, m_boatLerpSpeed * Time.deltaTime);
    }
}
