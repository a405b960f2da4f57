/*
 * Extends the shared character animation controller with humanoid traversal: ladders, vertical and
 * horizontal ropes, hand and foot IK, look-at blending and bola state flags. Mount calls set
 * Animator booleans, and the Animator state machine then calls back into the Match/Adjust methods
 * and the OnJumpMounted handlers. The Cleanup methods end a traversal by clearing the flags, the
 * physics changes and the parameters. Update runs the base update, then PreUpdate (ladder
 * prohibition timer, jump-mount sinking, rope spin) and PostUpdate; LateUpdate blends look-at
 * weights, and OnAnimatorIK places hands and feet. Flags such as IsOnLadder, IsOnRope, HoldingRope
 * and IsSwinging are shared with the Animator and with event subscribers, so their setters often
 * push parameters or raise events.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
/// <summary>
/// Class <c>HumanoidAnimController</c> handles animation FSMs for the humanoid types, adding traversal abilities on top of the Character class: ladders, ropes, etc.
/// </summary>
/// <remarks>Since there aren't that many parameters, they're kept directly in this class instead of a secondary param object.
/// Inherits from the CharacterAnimBase class, because the Human necessarily overrides part of the FSM.</remarks>
public class HumanoidAnimController : CharacterAnimBase {

	#region Animation Parameters
	/// <summary>
	/// Animator parameter names, looked up by string, so each must match a parameter in the
	/// controller asset exactly; the four IK weights are read every IK pass as float curves.
	/// </summary>
	public const string PARAM_LEFT_HAND_IK_WEIGHT = "LeftHandIKWeight";
	public const string PARAM_RIGHT_HAND_IK_WEIGHT = "RightHandIKWeight";
	public const string PARAM_LEFT_FOOT_IK_WEIGHT = "LeftFootIK";
	public const string PARAM_RIGHT_FOOT_IK_WEIGHT = "RightFootIK";

	public const string PARAM_LADDER_MOUNT_UP = "LadderMountUp";
	public const string PARAM_LADDER_MOUNT_DOWN = "LadderMountDown";
	public const string PARAM_LADDER_DISMOUNT_UP = "LadderDismountUp";
	public const string PARAM_LADDER_DISMOUNT_DOWN = "LadderDismountDown";
	public const string PARAM_LADDER_REVERSAL = "LadderReversalAllowed";
	public const string PARAM_LADDER_RELEASE = "LadderRelease";
	public const string PARAM_LADDER_GRAB = "LadderGrab";
	public const string PARAM_LADDER_MOUNT_JUMP = "LadderJumpMount";

	public const string PARAM_ROPE_MOUNT_VERT_UP = "RopeMountVerticalUp";
	public const string PARAM_ROPE_MOUNT_VERT_DOWN = "RopeMountVerticalDown";
	public const string PARAM_ROPE_MOUNT_HORZ = "RopeMountHorizontal";
	public const string PARAM_ROPE_DISMOUNT_HORZ = "RopeDismountHorizontal";
	public const string PARAM_ROPE_DISMOUNT_VERT_UP = "RopeDismountVerticalUp";
	public const string PARAM_ROPE_DISMOUNT_VERT_DOWN = "RopeDismountVerticalDown";
	public const string PARAM_ROPE_MOUNT_JUMP = "RopeJumpMount";
	public const string PARAM_ROPE_TIE_OFF = "RopeTieOff";

	public const string PARAM_ROPE_REVERSAL = "RopeReversalAllowed";
	public const string PARAM_ROPE_RELEASE = "RopeRelease";
	public const string PARAM_ROPE_GRAB = "RopeGrab";
	public const string PARAM_ROPE_HOLDING = "HoldingRope";
	public const string PARAM_ROPE_FORCE = "AddRopeForce";

	public const string PARAM_ROPE_SWINGING = "Swinging";
	public const string PARAM_ROPE_SWING_PITCH = "RopeSwingPitch";
	public const string PARAM_ROPE_SWING = "RopeSwing";
	public const string PARAM_ROPE_ALLOW_SWING = "AllowRopeSwing";

	public const string PARAM_TRAVERSAL_PLUMMET = "TraversalPlummet";

	public const string PARAM_HANDSPLASH_LEFT = "HandSplashLeft";
	public const string PARAM_HANDSPLASH_RIGHT = "HandSplashRight";

	public const string PARAM_BOLA_DEPLOY = "BolaDeploy";
	public const string PARAM_BOLA_AIM = "BolaAim";
	public const string PARAM_BOLA_THROW = "BolaThrow";
	public const string PARAM_BOLA_AIM_REST = "BolaAimHadRested";
	public const string PARAM_BOLA_AIM_PITCH = "BolaAimPitch";

	//Event keys:
	public const string EVENT_HANDFALL_LEFT = "HandfallLeft";
	public const string EVENT_HANDFALL_RIGHT = "HandfallRight";
	public const string EVENT_FOOTFALL_LEFT = "FootfallLeft";
	public const string EVENT_FOOTFALL_RIGHT = "FootfallRight";

	public const string EVENT_BOLA_RELEASE = "BolaFire";

	public const string EVENT_LADDER_JUMP_TURN = "EventLadderJumpTurn";
	public const string EVENT_LADDER_RELEASED = "EventLadderReleased";
	public const string EVENT_LADDER_HANDFALL_LEFT = "EventLadderHandfallLeft";
	public const string EVENT_LADDER_HANDFALL_RIGHT = "EventLadderHandfallRight";
	public const string EVENT_LADDER_FOOTFALL_LEFT = "EventLadderFootfallLeft";
	public const string EVENT_LADDER_FOOTFALL_RIGHT = "EventLadderFootfallRight";

	public const string EVENT_ROPE_HANDFALL_LEFT = "EventRopeHandfallLeft";
	public const string EVENT_ROPE_HANDFALL_RIGHT = "EventRopeHandfallRight";

	public const string EVENT_CLIMB_VOCAL = "EventClimbVocal";

	#endregion
	/// <summary>
	/// Full-path hash (layer name, dot, state name) so it can be compared against
	/// AnimatorStateInfo.nameHash.
	/// </summary>
	protected int m_crawlSlideState = Animator.StringToHash("Sliding.CrawlSlide");

	#region Settings
	/// <summary>
	/// When false, Start does not register the two hand splash curve listeners.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public bool m_canDrown = true;

	/// <summary>
	/// While traversing, knockback happens only when the effective wind speed exceeds this value,
	/// e.g. wind 12 against the default 10 knocks the character back.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Wind)]
	public float m_windTraversalKnockback = 10;

	/// <summary>
	/// Degrees; a foot IK rotation is applied only when the slope-aligned foot direction is within
	/// this angle of the character's forward vector.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
	public float m_maxFootIKAngle = 60;

	/// <summary>
	/// Multiplied by Time.deltaTime as the lerp factor for the look point and look weight, so at 2
	/// and 60 fps each frame closes about 3% of the remaining gap.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
	public float m_manualLookLerpSpeed = 2;

	/// <summary>
	/// Bone transforms used for foot raycasts, ledge hand position and rope hand points; the foot
	/// and rope code reads them without a null check, so they must be assigned for those features.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
	public Transform m_leftHandBone;
	[AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
	public Transform m_rightHandBone;
	[AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
	public Transform m_leftFootBone;
	[AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
	public Transform m_rightFootBone;
	#endregion

	#region Ladder Settings
	/// <summary>
	/// When false, Start registers no ladder listeners and CleanUpLadder and CleanUpLadderParams
	/// return at once.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public bool m_canUseLadders = true;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ladderClimbSpeed = 1;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ladderSlideFactor = 3;
	/// <summary>
	/// Lerp factor per second used by MatchLadderMountTarget and AdjustToLadderAxis.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ladderLerpSpeed = 15;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ladderJumpTurnPct = 0.4f;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ladderJumpVelocityY = 0.4f;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ladderDropPushbackSpeed = 1.5f;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ladderReleasePushbackSpeed = 8;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ladderLookBackAmount = 2;
	/// <summary>
	/// Downward speed, in units per second, used while sinking a jump-mounted character whose head
	/// would be above the ladder top.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ladderJumpMountAdjustSpeed = 4;

	/// <summary>
	/// DesiredVertical must be below this (nearly full down input) for CanLadderDrop to allow a
	/// drop.
	/// </summary>
	public const float LADDER_DOWN_THRESH = -0.95f;

	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public Transform m_ladderMountBone;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public bool m_canFallFromLadders;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public bool m_canLadderDrop;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public bool m_adjustLadderJumpMount;

	/// <summary>
	/// Backing field for LadderMountObject; reads of it bypass the attach/detach guard on that
	/// property's setter.
	/// </summary>
	protected Transform m_ladderMountObject;
	protected bool m_canAutoDismountLadder;
	protected bool m_isOnLadder;
	/// <summary>
	/// Runs from ProhibitLadderForDuration until PreUpdate sees m_prohibitedLadderDuration seconds
	/// elapsed; LadderIsProhibited reports whether it is still timing.
	/// </summary>
	protected Timer m_prohibitLadderTimer;
	protected float m_prohibitedLadderDuration;
	/// <summary>
	/// Computed by JumpMountLadder as the extra height divided by m_ladderJumpMountAdjustSpeed,
	/// then counted down by m_ladderJumpMountAdjustTimer in PreUpdate.
	/// </summary>
	protected float m_ladderJumpMountAdjustDuration;
	protected Timer m_ladderJumpMountAdjustTimer;

	/// <summary>
	/// Full-path hashes of ladder states, for comparison with the current or next animator state.
	/// </summary>
	public static readonly int m_ladderAttachTopState = Animator.StringToHash("Ladder.LadderAttachTop");
	public static readonly int m_ladderAttachTopRevertState = Animator.StringToHash("Ladder.LadderAttachTopRevert");
	public static readonly int m_ladderAttachBottomState = Animator.StringToHash("Ladder.LadderAttachBottom");
	public static readonly int m_ladderDetachTopState = Animator.StringToHash("Ladder.LadderDetachTop");
	public static readonly int m_ladderDetachBottomState = Animator.StringToHash("Ladder.LadderDetachBottom");
	public static readonly int m_ladderClimbState = Animator.StringToHash("Ladder.LadderClimb");
	public static readonly int m_ladderDescendState = Animator.StringToHash("Ladder.LadderDescend");
	public static readonly int m_ladderSlideState = Animator.StringToHash("Ladder.LadderSlide");
	public static readonly int m_ladderPanicState = Animator.StringToHash("Ladder.LadderPanic");
	public static readonly int m_ladderJumpState = Animator.StringToHash("Ladder.LadderJump");
	public static readonly int m_ladderBraceState = Animator.StringToHash("Ladder.LadderBrace");

	public delegate void TraversalEventHandler(HumanoidAnimController humanCtrl, TraversalArgs args);
	/// <summary>
	/// Raised with MountAttempt or DismountAttempt when IsOnLadder changes, with JumpOn from
	/// JumpMountLadder, and with Fall from CleanUpLadder(true).
	/// </summary>
	public TraversalEventHandler LadderEventHappened;
	#endregion

	#region Rope Settings
	/// <summary>
	/// A rope swing angle of this many degrees maps to a full pitch of ±1; larger angles are
	/// clamped.
	/// </summary>
	protected const float MAX_SWING_PITCH = 30f;

	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public bool m_canUseRopes = true;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeHorizTraversalSpeed = 0.75f;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_verticalRopeClimbSpeed = 1f;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeLerpSpeed = 15;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeSwingThreshold = 0.5f;
	/// <summary>
	/// Sideways force for JiggleVerticalRope; divided by 5 when the character is not on the rope.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_verticalRopeForce = 150;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeSwingForce = 30;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeSwingMountForce = 20;
	/// <summary>
	/// Smoothing factor passed to MathUtils.Smooth for both the swing pitch parameter and the swing
	/// animation progress.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeSwingPitchToClimb = 0.15f;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeJumpVerticalSpeed = 0.25f;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeJumpBoostFactor = 2;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeSwingAngleThreshold = 5;
	/// <summary>
	/// Seconds for a rope spin; UpdateRopeSpin turns 180 degrees over this span.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeSpinDuration = 0.25f;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_dragPerRopeSwing = 24;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_dragPerRopeIdle = 32;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeSmoothingFactor = 0.75f;
	/// <summary>
	/// RewindSwingAnimation clamps swing progress down to this value, e.g. progress 0.99 becomes
	/// 0.97.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public float m_ropeMaxPctForJumpOff = 0.97f;

	/// <summary>
	/// Normalised position (0 to 1) in the swing animation forced by ForceAnimationPct; 0.5 is
	/// hanging straight down, and Start resets it to that through ResetRopeSwingProgress.
	/// </summary>
	protected float m_ropeSwingProgress = 0.25f;
	/// <summary>
	/// Progress captured when a spin starts; the spin plays the swing animation from this value to
	/// its mirror, 1 minus the value.
	/// </summary>
	protected float m_swingPitchAtSpinStart = 0.5f;

	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public Transform m_ropeMountBone;
	[AnimCtrlField(AnimCtrlFieldType.Traversal)]
	public Transform m_ropeClampBone;

	protected Transform m_ropeMountObject;
	protected bool m_canAutoDismountRope;
	protected bool m_holdingRope;
	/// <summary>
	/// Rope link nearest the clamp bone during JiggleVerticalRope; it and the links before it are
	/// made kinematic.
	/// </summary>
	protected Rigidbody m_ropeLinkClamped;
	/// <summary>
	/// Link that receives swing forces; cached on the first SwingVerticalRope and preferred over a
	/// fresh nearest-link search in AdjustToVerticalDynamicRope until ClearSwingCache or
	/// CleanUpRope clears it.
	/// </summary>
	protected Rigidbody m_swingLink;
	protected bool m_isRopeSwinging;
	protected Timer m_ropeSpinTimer;
	/// <summary>
	/// Started by StartSwingNoLeaveTimer; CanLeaveSwinging is false until UpdateRopeSwingAnimation
	/// sees 0.25 seconds elapsed and stops it.
	/// </summary>
	protected Timer m_ropeSwingNoLeaveTimer;
	protected bool m_currentSwingFwd;
	/// <summary>
	/// Set when the rope swings past the threshold on one side while the input still pushes that
	/// way; the restricted direction gets no swing force until the swing returns to neutral and the
	/// input releases.
	/// </summary>
	protected bool m_swingRestrictedFwd;
	protected bool m_swingRestrictedBkwd;
	/// <summary>
	/// Set once a restricted swing passes back through the small-angle zone on the opposite side;
	/// only then can the restrictions clear.
	/// </summary>
	protected bool m_ropeSwingWentNeutral;
	protected UltimateRope m_activeRope;
	protected bool m_allowRopeSwinging;

	/// <summary>
	/// Full-path hashes of horizontal and vertical rope states.
	/// </summary>
	public static readonly int m_ropeHorzTieOffFwd = Animator.StringToHash("HorizontalRope.RopeTieOffFwd");
	public static readonly int m_ropeHorzTieOffBkwd = Animator.StringToHash("HorizontalRope.RopeTieOffBkwd");
	public static readonly int m_ropeHorzMount = Animator.StringToHash("HorizontalRope.HorizontalRopeMount");
	public static readonly int m_ropeHorzMountRevert = Animator.StringToHash("HorizontalRope.HorizontalRopeMountRevert");
	public static readonly int m_ropeHorzTraverseFwd = Animator.StringToHash("HorizontalRope.HorizontalRopeTraverseFwd");
	public static readonly int m_ropeHorzTraverseBkwd = Animator.StringToHash("HorizontalRope.HorizontalRopeTraverseBkwd");
	public static readonly int m_ropeHorzDismount = Animator.StringToHash("HorizontalRope.HorizontalRopeDismount");
	public static readonly int m_ropeHorzDropFwd = Animator.StringToHash("HorizontalRope.HorizontalRopeDropFwd");
	public static readonly int m_ropeHorzDropBkwd = Animator.StringToHash("HorizontalRope.HorizontalRopeDropBkwd");
	public static readonly int m_ropeHorzTurnFwd = Animator.StringToHash("HorizontalRope.HorizontalRopeTurnBkwd2Fwd");
	public static readonly int m_ropeHorzTurnBkwd = Animator.StringToHash("HorizontalRope.HorizontalRopeTurnFwd2Bkwd");

	public static readonly int m_ropeVertMountBottom = Animator.StringToHash("VerticalRope.VerticalRopeAttachBottom");
	public static readonly int m_ropeVertMountTop = Animator.StringToHash("VerticalRope.VerticalRopeAttachTop");
	public static readonly int m_ropeVertClimb = Animator.StringToHash("VerticalRope.VerticalRopeClimb");
	public static readonly int m_ropeVertDescend = Animator.StringToHash("VerticalRope.VerticalRopeDescend");
	public static readonly int m_ropeVertDismountBottom = Animator.StringToHash("VerticalRope.VerticalRopeDetachBottom");
	public static readonly int m_ropeVertDismountTop = Animator.StringToHash("VerticalRope.VerticalRopeDetachTop");
	public static readonly int m_ropeVertJumpOff = Animator.StringToHash("VerticalRope.VerticalRopeJumpOff");
	public static readonly int m_ropeVertSwing = Animator.StringToHash("VerticalRope.VerticalRopeSwing");

	public delegate void RopeSwingHandler(HumanoidAnimController humanCtrl, GameEventArgs args);

	public TraversalEventHandler RopeEventHappened;
	/// <summary>
	/// Event for rope swing notifications.
	/// </summary>
	public RopeSwingHandler RopeSwingOccurred;
	#endregion

	#region Special Actions
	[AnimCtrlField(AnimCtrlFieldType.Interaction)]
	public float m_interactPushbackSpeed = 1;
	/// <summary>
	/// Vector3.zero doubles as "no look point yet": the next LookAtPositionManually call snaps to
	/// its target instead of lerping.
	/// </summary>
	protected Vector3 m_currentLookPoint = Vector3.zero;
	protected float m_currentLookWeight;
	/// <summary>
	/// Weight from the last look-at-point query; UpdateLookAtPoints fades it to zero once no point
	/// is active.
	/// </summary>
	protected float m_currentLookAtPointWeight;
	/// <summary>
	/// Shared by OnAnimatorIK foot raycasts and TestFootfall, so GetFootfallHit and IsValidfootfall
	/// report whichever raycast ran last.
	/// </summary>
	private RaycastHit m_hitInfo = new RaycastHit();
	private bool m_rayHitValid;
	#endregion

	#region Bola Settings
	/// <summary>
	/// Full-path hashes of bola states.
	/// </summary>
	public static readonly int m_bolaDeploy = Animator.StringToHash("Bola.BolaDeploy");
	public static readonly int m_bolaAim = Animator.StringToHash("Bola.BolaAim");
	public static readonly int m_bolaThrow = Animator.StringToHash("Bola.BolaThrow");
	#endregion

	#region Base Class Implementation
	/// <summary>
	/// Runs the base Start, then sets every traversal flag to its idle value through the property
	/// setters, so setters with side effects (AllowRopeSwinging, IsSwinging) also push their
	/// Animator parameters. The timers are created here and must exist before PreUpdate first runs.
	/// </summary>
	protected override void Start() {
		base.Start();

		CanMountLadder = false;
		IsOnLadder = false;
		CanAutoDetachLadder = false;
		LadderAbort = false;
		LadderAbortPct = 0f;
		ProhibitLadderDismountTop = false;
		ProhibitLadderDismountBottom = false;
		IsLadderAttachOrDetach = false;
		JumpedFromLadder = false;
		AllowLadderKnockBack = false;
		ProhibitLadderReverseJump = false;

		CanMountRope = false;
		IsOnRope = false;
		HoldingRope = false;
		IsSwinging = false;
		JumpedFromRope = false;
		CanAutoDismountRope = false;
		PendingRopeRelease = false;
		ProhibitRopeMount = false;
		ProhibitRopeDismountTop = false;
		ProhibitRopeDismountBottom = false;
		AllowJumpMount = true;
		AllowRopeSwinging = false;
		InRopeJumpOff = false;
		RopeMountObject = null;
		// The rope timers must be created before the rope flags are first used in Update.
		m_ropeSpinTimer = new Timer();
		m_ropeSwingNoLeaveTimer = new Timer();
		m_currentSwingFwd = false;
		m_swingRestrictedFwd = false;
		m_swingRestrictedBkwd = false;
		ResetRopeSwingProgress();

		BolaAimMode = false;
		ValidBolaAnimState = true;
		m_bolaAttack = GetComponent<BolaAttack>();

		m_prohibitLadderTimer = new Timer();
		m_ladderJumpMountAdjustTimer = new Timer();

		// Curve event listeners are registered only for features that are enabled, so a character
		// without ropes or ladders never handles their events.
		if (m_canUseRopes) {
			AddCurveEventListener(PARAM_ROPE_HOLDING);
			AddCurveEventListener(PARAM_ROPE_FORCE);
			AddCurveEventListener(EVENT_ROPE_HANDFALL_LEFT);
			AddCurveEventListener(EVENT_ROPE_HANDFALL_RIGHT);
		}

		if (m_canUseLadders) {
			AddCurveEventListener(EVENT_LADDER_JUMP_TURN);
			// The release event is only wanted when falling off ladders is enabled.
			if (m_canFallFromLadders) {
				AddCurveEventListener(EVENT_LADDER_RELEASED);
			}
			AddCurveEventListener(EVENT_LADDER_HANDFALL_LEFT);
			AddCurveEventListener(EVENT_LADDER_HANDFALL_RIGHT);
			AddCurveEventListener(EVENT_LADDER_FOOTFALL_LEFT);
			AddCurveEventListener(EVENT_LADDER_FOOTFALL_RIGHT);
		}

		AddCurveEventListener(EVENT_HANDFALL_LEFT);
		AddCurveEventListener(EVENT_HANDFALL_RIGHT);
		AddCurveEventListener(EVENT_FOOTFALL_LEFT);
		AddCurveEventListener(EVENT_FOOTFALL_RIGHT);

		if (m_canDrown) {
			AddCurveEventListener(PARAM_HANDSPLASH_LEFT);
			AddCurveEventListener(PARAM_HANDSPLASH_RIGHT);
		}

		// Listens for bola release only when a BolaAttack component is present on this object.
		if (GetComponent<BolaAttack>() != null) {
			AddCurveEventListener(EVENT_BOLA_RELEASE);
		}
	}

	/// <summary>
	/// Without an Animator the humanoid pre- and post-update steps are skipped entirely.
	/// </summary>
	protected override void Update() {
		base.Update();
		if (!m_anim) { return; }
		PreUpdate();
		PostUpdate();
	}

	/// <summary>
	/// Stops the ladder prohibition timer once its duration has passed, before the base pre-update
	/// runs, so LadderIsProhibited is already false for the rest of this frame.
	/// </summary>
	protected override void PreUpdate() {
		if (m_prohibitLadderTimer.IsRunElapsed(m_prohibitedLadderDuration)) {
			m_prohibitLadderTimer.StopTiming();
		}
		base.PreUpdate();

		// While a jump-mount adjustment runs, the character sinks m_ladderJumpMountAdjustSpeed
		// times deltaTime each frame: at 4 units per second and 60 fps that is about 0.067 per
		// frame, for the duration JumpMountLadder computed.
		if (IsOnLadder && m_ladderJumpMountAdjustTimer.IsTiming()) {
			Vector3 adjust = transform.position;
			adjust.y -= m_ladderJumpMountAdjustSpeed * Time.deltaTime;
			transform.position = adjust;
			if (m_ladderJumpMountAdjustTimer.IsRunElapsed(m_ladderJumpMountAdjustDuration)) {
				m_ladderJumpMountAdjustTimer.StopTiming();
			}
		}

		// Advances any active rope spin each frame; it does nothing when no spin timer is running.
		UpdateRopeSpin();
	}

	protected override void LateUpdate() {
		base.LateUpdate();
		// Look-at weights are blended after the base LateUpdate.
		UpdateLookAtPoints();
	}

	public override void ReportDebugInfo(DebugInfo dbg) {
		base.ReportDebugInfo(dbg);
		dbg.AddField("Look IK Weight", m_currentLookWeight, 2);
		dbg.AddField("On Ladder", IsOnLadder);
		if (IsOnLadder) {
			dbg.AddField("Ladder Mount", LadderMountObject == null ? "None" : LadderMountObject.name);
		}
		dbg.AddField("On Rope", IsOnRope);
		if (IsOnRope) {
			dbg.AddField("Rope Mount", RopeMountObject == null ? "None" : RopeMountObject.name);
		}
	}

	/// <summary>
	/// Moves the character backwards along its facing through the character controller at
	/// m_interactPushbackSpeed units per second.
	/// </summary>
	public void DoInteractionPushBack() {
		m_charCtrl.Move(transform.forward * -m_interactPushbackSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Snaps the look point on first use (while it is still Vector3.zero), then lerps it toward the
	/// target each call, and blends the weight the same way through SetLookAtWeightManually. Must
	/// be called every frame to keep converging.
	/// </summary>
	public void LookAtPositionManually(Vector3 lookAt, float weight) {
		if (m_currentLookPoint.Equals(Vector3.zero)) {
			m_currentLookPoint = lookAt;
		} else {
			m_currentLookPoint = Vector3.Lerp(m_currentLookPoint, lookAt, m_manualLookLerpSpeed * Time.deltaTime);
		}
		m_anim.SetLookAtPosition(m_currentLookPoint);
		SetLookAtWeightManually(weight);
	}

	/// <summary>
	/// Lerps the stored weight toward the target and pushes it to the Animator; e.g. going from 0
	/// toward 1 with speed 2 at a deltaTime of 0.02 gives 0.04 after one call.
	/// </summary>
	public override void SetLookAtWeightManually(float weight) {
		m_currentLookWeight = Mathf.Lerp(m_currentLookWeight, weight, m_manualLookLerpSpeed * Time.deltaTime);
		m_anim.SetLookAtWeight(m_currentLookWeight);
	}

	public override float CurrentManualLookWeight {
		get { return m_currentLookWeight; }
	}

	/// <summary>
	/// If a look point is active its weight is used directly and the head tracks its focus
	/// position; otherwise the last weight fades toward zero, and once it is approximately zero the
	/// Animator is no longer updated.
	/// </summary>
	protected void UpdateLookAtPoints() {
		LookAtPoint look = null;
		float weight = GetLookAtPointWeight(ref look);

		if (IsLookingAtPoint) {
			m_currentLookAtPointWeight = weight;
			LookAtPositionManually(look.GetFocusPosition(), m_currentLookAtPointWeight);
		} else if (!MathUtils.Approximately(m_currentLookAtPointWeight, 0f)) {
			m_currentLookAtPointWeight = Mathf.Lerp(m_currentLookAtPointWeight, 0f, m_manualLookLerpSpeed * Time.deltaTime);
			SetLookAtWeightManually(m_currentLookAtPointWeight);
		}
	}

	/// <summary>
	/// True only while the base layer is transitioning and its destination is the crawl state.
	/// </summary>
	public bool IsNextStateCrawling() {
		return m_anim.IsInTransition(0) && m_nextAnimState.nameHash == m_crawlState;
	}

	/// <summary>
	/// Midpoint of the two hand bones, or Vector3.zero when either bone is unassigned.
	/// </summary>
	public override Vector3 GetLedgeHandsPosition() {
		if (m_leftHandBone == null || m_rightHandBone == null) {
			return Vector3.zero;
		}
		return (m_leftHandBone.position + m_rightHandBone.position) / 2;
	}

	/// <summary>
	/// Passing null for either hand leaves hand IK weights at zero in OnAnimatorIK, because both
	/// targets are required.
	/// </summary>
	public override void EnableHandIK(Transform rightIK = null, Transform leftIK = null) {
		m_rightHandIK = rightIK;
		m_leftHandIK = leftIK;
	}

	public virtual bool DoAnimationDrivenHandIK() {
		return true;
	}

	/// <summary>
	/// Foot IK applies in slide, idle, motion and jump-land states, and in turn states unless it is
	/// a crouch turn.
	/// </summary>
	public virtual bool DoFootIK() {
		return IsInSlideState() || IsInIdleState() || IsInMotionState() || IsInJumpLandState() || (IsInTurnState() && !IsInCrouchTurnState());
	}

	/// <summary>
	/// Unity IK callback. Hand IK weights come from the animator curve parameters, and targets come
	/// from the transforms set by EnableHandIK. Foot IK casts a ray 1 unit down from each foot
	/// bone, ignoring characters, and places the foot at the hit point raised by DEADZONE_H.
	/// </summary>
	public virtual void OnAnimatorIK(int layerIndex) {
		if (!m_anim) { return; }
		if (DoAnimationDrivenHandIK()) {
			// Both hand targets must be present; otherwise all hand weights are zeroed so no stale
			// target pulls the hands.
			if (m_rightHandIK != null && m_leftHandIK != null) {
				float leftHandWeight = m_anim.GetFloat(PARAM_LEFT_HAND_IK_WEIGHT);
				float rightHandWeight = m_anim.GetFloat(PARAM_RIGHT_HAND_IK_WEIGHT);
				m_anim.SetIKPositionWeight(AvatarIKGoal.RightHand, rightHandWeight);
				m_anim.SetIKRotationWeight(AvatarIKGoal.RightHand, rightHandWeight);
				m_anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, leftHandWeight);
				m_anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, leftHandWeight);
				m_anim.SetIKPosition(AvatarIKGoal.RightHand, m_rightHandIK.position);
				m_anim.SetIKRotation(AvatarIKGoal.RightHand, m_rightHandIK.rotation);
				m_anim.SetIKPosition(AvatarIKGoal.LeftHand, m_leftHandIK.position);
				m_anim.SetIKRotation(AvatarIKGoal.LeftHand, m_leftHandIK.rotation);
			} else {
				m_anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 0f);
				m_anim.SetIKRotationWeight(AvatarIKGoal.RightHand, 0f);
				m_anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0f);
				m_anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0f);
			}
		}

		if (DoFootIK()) {
			float leftFootWeight = m_anim.GetFloat(PARAM_LEFT_FOOT_IK_WEIGHT);
			float rightFootWeight = m_anim.GetFloat(PARAM_RIGHT_FOOT_IK_WEIGHT);
			m_anim.SetIKPositionWeight(AvatarIKGoal.LeftFoot, leftFootWeight);
			m_anim.SetIKPositionWeight(AvatarIKGoal.RightFoot, rightFootWeight);
			m_anim.SetIKRotationWeight(AvatarIKGoal.LeftFoot, leftFootWeight);
			m_anim.SetIKRotationWeight(AvatarIKGoal.RightFoot, rightFootWeight);

			Ray leftRay = new Ray(m_leftFootBone.position, Vector3.down);
			Ray rightRay = new Ray(m_rightFootBone.position, Vector3.down);
			m_rayHitValid = false;
			int mask = PhysicsUtils.IgnoreCharactersMask;
			if (Physics.Raycast(leftRay, out m_hitInfo, 1f, mask)) {
				m_anim.SetIKPosition(AvatarIKGoal.LeftFoot, m_hitInfo.point + Vector3.up * DEADZONE_H);

				// Crossing the surface normal with the character's left axis gives a direction
				// along the slope in the forward plane; LookRotation of it tilts the foot to match
				// the ground.
				Vector3 footUp = Vector3.Cross(m_hitInfo.normal, -transform.right);
				footUp.Normalize();
				// On slopes steeper than m_maxFootIKAngle relative to forward the method returns,
				// so this foot's rotation is not set and m_rayHitValid stays false.
				if (Mathf.Abs(Vector3.Angle(footUp, transform.forward)) > m_maxFootIKAngle) {
					return;
				}
				Quaternion footRot = Quaternion.LookRotation(footUp);
				m_anim.SetIKRotation(AvatarIKGoal.LeftFoot, footRot);

				m_rayHitValid = true;
			}
			if (Physics.Raycast(rightRay, out m_hitInfo, 1f, mask)) {
				m_anim.SetIKPosition(AvatarIKGoal.RightFoot, m_hitInfo.point + Vector3.up * DEADZONE_H);

				Vector3 footUp = Vector3.Cross(m_hitInfo.normal, -transform.right);
				footUp.Normalize();
				if (Mathf.Abs(Vector3.Angle(footUp, transform.forward)) > m_maxFootIKAngle) {
					return;
				}
				Quaternion footRot = Quaternion.LookRotation(footUp);
				m_anim.SetIKRotation(AvatarIKGoal.RightFoot, footRot);

				m_rayHitValid = true;
			}
		}

	}

	
	/// <summary>
	/// Ledge landing is blocked while a push/pull interaction is active; otherwise the base rule
	/// decides.
	/// </summary>
	public override bool LedgeLandWindowOpen(bool ignoreTop) {
		if (m_pushPull != null && m_pushPull.IsActive) { return false; }
		return base.LedgeLandWindowOpen(ignoreTop);
	}

	/// <summary>
	/// While on a ladder or rope the headwind flag is ignored and only the wind speed threshold
	/// matters.
	/// </summary>
	protected override bool KnockbackThresholdMet(bool headwind) {
		if (IsTraversing) {
			return EffectiveWindSpeed > m_windTraversalKnockback;
		}
		return base.KnockbackThresholdMet(headwind);
	}

	/// <summary>
	/// Ends whichever traversal is active as a fall, which raises the Fall event; the ladder is
	/// checked first.
	/// </summary>
	public override void InterruptTraversal() {
		if (IsOnLadder) {
			CleanUpLadder(true);
		} else if (IsOnRope) {
			CleanUpRope(true);
		}
	}

	/// <summary>
	/// When a disabled object contains the trigger the character is using, the character drops:
	/// from a ladder it unparents, sets the traversal plummet parameter and forgets the mount
	/// objects (unless that trigger forbids plummeting); from a rope it sets the base plummet
	/// parameter and forgets the trigger and rope.
	/// </summary>
	protected override void HandleObjectDisabled(GameObject obj) {
		base.HandleObjectDisabled(obj);

		if (IsOnLadder && ActiveLadderTrigger != null) {
			// Includes inactive children, since the object is already being disabled.
			LadderMountTrigger[] ladderTriggers = obj.GetComponentsInChildren<LadderMountTrigger>(true);
			foreach (LadderMountTrigger ladderTrigger in ladderTriggers) {
				if (ActiveLadderTrigger == ladderTrigger && !ActiveLadderTrigger.m_prohibitPlummet) {
					m_charCtrl.UnparentFromObject();
					m_anim.SetBool(PARAM_TRAVERSAL_PLUMMET, true);
					ActiveLadderTrigger = null;
					LadderMountObject = null;
					LadderMountObjectTop = null;
					LadderMountObjectBottom = null;
				}
			}
		}

		if (IsOnRope && ActiveRopeTrigger != null) {
			RopeMountTrigger[] ropeTriggers = obj.GetComponentsInChildren<RopeMountTrigger>(true);
			foreach (RopeMountTrigger ropeTrigger in ropeTriggers) {
				if (ActiveRopeTrigger == ropeTrigger) {
					m_anim.SetBool(PARAM_PLUMMET, true);
					ActiveRopeTrigger = null;
					ActiveRope = null;
				}
			}
		}
	}
	#endregion

	#region Ladder Control
	/// <summary>
	/// Sets only the Animator trigger boolean; the state machine carries out the mount, and nothing
	/// happens unless CanMountLadder is true.
	/// </summary>
	public void MountLadder(bool up) {
		if (CanMountLadder) {
			m_anim.SetBool(up ? PARAM_LADDER_MOUNT_UP : PARAM_LADDER_MOUNT_DOWN, true);
		}
	}

	/// <summary>
	/// Setting the same value does nothing. A change raises MountAttempt or DismountAttempt with
	/// the current mount object and resets fall detection, so leaving the ladder does not count the
	/// climb as a fall.
	/// </summary>
	public override bool IsOnLadder {
		get { return m_isOnLadder; }
		set { 
			if (m_isOnLadder == value) { return; }
			m_isOnLadder = value;
			if (LadderEventHappened != null) {
				LadderEventHappened(this, new TraversalArgs(m_isOnLadder ? TraversalEventType.MountAttempt : TraversalEventType.DismountAttempt, m_ladderMountObject));
			}
			ResetFallDetection();
		}
	}

	public bool ProhibitLadderDismountTop {
		get;
		set;
	}

	public bool AllowLadderKnockBack {
		get;
		set;
	}

	public bool ProhibitLadderDismountBottom {
		get;
		set;
	}

	public bool CanMountLadder {
		get;
		set;
	}

	public bool LadderAbort {
		get;
		set;
	}

	public float LadderAbortPct {
		get;
		set;
	}

	/// <summary>
	/// Turning this on also sets the ladder reversal parameter; turning it off leaves that
	/// parameter alone, and CleanUpLadderParams is what clears it.
	/// </summary>
	public bool CanAutoDetachLadder {
		get { return m_canAutoDismountLadder; }
		set { 
			m_canAutoDismountLadder = value; 
			if (m_canAutoDismountLadder) {
				m_anim.SetBool(PARAM_LADDER_REVERSAL, true);
			}
		}
	}

	/// <summary>
	/// Writes are ignored while an attach or detach animation runs, so the mount point cannot
	/// change mid-transition, and CleanUpLadderObjects cannot clear it then either.
	/// </summary>
	public Transform LadderMountObject {
		get { return m_ladderMountObject; }
		set {
			if (!IsLadderAttachOrDetach) {
				m_ladderMountObject = value;
			}
		}
	}

	public Transform LadderMountObjectTop {
		get;
		set;
	}

	public Transform LadderMountObjectBottom {
		get;
		set;
	}

	public bool ProhibitLadderReverseJump {
		get;
		set;
	}

	public bool IsLadderAttachOrDetach {
		get;
		set;
	}

	public bool JumpedFromLadder {
		get;
		set;
	}

	/// <summary>
	/// Lerps the character so its ladder mount bone moves toward the mount object's x and y,
	/// keeping the character's own z.
	/// </summary>
	public void MatchLadderMountTarget() {
		if (m_ladderMountObject == null) { return; }

		Vector3 targetPosition = m_ladderMountObject.position - GetLadderMountOffset();
		Vector3 currentPosition = transform.position;
		Vector3 raisedTargetPosition = new Vector3(targetPosition.x, targetPosition.y, currentPosition.z);
		transform.position = Vector3.Lerp(transform.position, raisedTargetPosition, Time.deltaTime * m_ladderLerpSpeed);
	}

	/// <summary>
	/// Offset from the character root to the mount bone, with z replaced by the character's world
	/// z; callers use only the x and y of the result.
	/// </summary>
	protected Vector3 GetLadderMountOffset() {
		Vector3 pos = m_ladderMountBone.position - transform.position;
		pos.z = transform.position.z;
		return pos;
	}

	public bool DoLadderJumpTurn {
		get;
		set;
	}

	public bool LadderJumpDirectionFlipped {
		get;
		set;
	}

	/// <summary>
	/// Only works mid-jump, when not already on a ladder and when jump mounting is allowed. If the
	/// head (position plus collider height) is above the given ceiling, a sinking adjustment is
	/// scheduled; e.g. a height of 5.6 with a ceiling of 5.0 and speed 4 gives a duration of 0.15
	/// seconds.
	/// </summary>
	public void JumpMountLadder(float ceiling) {
		if (IsOnLadder || !AllowJumpMount || !IsJumping) { return; }

		float height = transform.position.y + m_charCtrl.GetActualColliderHeight();
		if (m_adjustLadderJumpMount && !IsLadderAttachOrDetach && m_ladderJumpMountAdjustSpeed > 0 && height > ceiling) {
			float adjustDist = height - ceiling;
			m_ladderJumpMountAdjustDuration = adjustDist / m_ladderJumpMountAdjustSpeed;
			m_ladderJumpMountAdjustTimer.StartTiming();
		}

		// Gravity is overridden with -1 and jump mounting is disabled so the jump cannot trigger
		// another mount before the animation completes it.
		m_charCtrl.OverrideGravity = -1;
		m_anim.SetBool(PARAM_LADDER_MOUNT_JUMP, true);
		AllowJumpMount = false;

		if (LadderEventHappened != null) {
			LadderEventHappened(this, new TraversalArgs(TraversalEventType.JumpOn, m_ladderMountObject));
		}
	}

	public LadderMountTrigger ActiveLadderTrigger {
		get;
		set;
	}

	/// <summary>
	/// Called when the jump-mount animation lands on the ladder. Any rope state is cleaned first,
	/// then jumping ends and the controller is put into bypass with root motion, and the ladder
	/// flags are set. Setting IsOnLadder to true raises the mount event and resets fall detection.
	/// </summary>
	public void OnJumpMountedLadder() {
		CleanUpRope();
		m_anim.SetBool(PARAM_LADDER_MOUNT_JUMP, false);
		FollowPath(false);
		SetWallStop(false);
		SpeedAtLanding = -1;
		SetGroundCheckDistance(true);
		EndJumping();
		m_charCtrl.CheckSliding = true;
		m_charCtrl.Bypass = true;
		m_charCtrl.BypassAxisAlignment = true;
		RootMotionEnabled = true;
		AllowReaching = true;
				
		IsOnLadder = true;
		IsLadderAttachOrDetach = false;
		CanAutoDetachLadder = true;
		AllowJumpMount = false;
		ProhibitLadderDismountTop = false;
		ProhibitLadderDismountBottom = false;
		CompleteJumpTrajectory();
	}

	/// <summary>
	/// A drop needs the feature enabled, the bottom not prohibited, and nearly full down input
	/// (below -0.95).
	/// </summary>
	public bool CanLadderDrop() {
		return m_canLadderDrop && !ProhibitLadderDismountBottom && DesiredVertical < LADDER_DOWN_THRESH;
	}

	/// <summary>
	/// Returns false when climbing up would put the head above the top mount point, or climbing
	/// down would put the feet below the bottom one. With no active trigger, or no matching end
	/// point, placement is always valid.
	/// </summary>
	public bool EnsureValidLadderPlacement(bool up) {
		if (ActiveLadderTrigger == null) { return true; }
		if (up) {
			if (LadderMountObjectTop == null) { return true; }
			float height = transform.position.y + m_charCtrl.GetActualColliderHeight();
			if (height > LadderMountObjectTop.position.y) { return false; }
		} else {
			if (LadderMountObjectBottom == null) { return true; }
			if (transform.position.y < LadderMountObjectBottom.position.y) { return false; }
		}
		return true;
	}

	/// <summary>
	/// Falls back to the trigger's mount position if the mount object was lost. The character is
	/// pitched to match the ladder's z tilt, signed by facing direction, and then lerped along its
	/// own forward axis by the local z distance to the mount target.
	/// </summary>
	public void AdjustToLadderAxis() {
		if (LadderMountObject == null && ActiveLadderTrigger != null) {
			Logging.LogError("Ladder mount point was null!");
			LadderMountObject = ActiveLadderTrigger.m_mountPosition;
		}

		if (LadderMountObject == null) { return; }

		float z = LadderMountObject.eulerAngles.z;
		Vector3 transRotation = transform.eulerAngles;
		transRotation.x = -z * GetDirectionSign();
		transform.eulerAngles = transRotation;

		Vector3 targetPosition = LadderMountObject.position - GetLadderMountOffset();
		targetPosition.z = transform.position.z;
		Vector3 localTargetPosition = transform.InverseTransformPoint(targetPosition);

		Vector3 currentPosition = transform.position;
		Vector3 straightUp = currentPosition + transform.forward * localTargetPosition.z;
		currentPosition = Vector3.Lerp(currentPosition, straightUp, Time.deltaTime * m_ladderLerpSpeed);
		transform.position = currentPosition;
	}

	/// <summary>
	/// Restores normal movement after a ladder. The Fall event is raised before IsOnLadder is
	/// cleared, and the dismount event from IsOnLadder fires before CleanUpLadderObjects, so both
	/// events still carry the mount object. Does nothing when ladders are disabled.
	/// </summary>
	public void CleanUpLadder(bool fell = false) {
		if (!m_canUseLadders) { return; }

		if (fell && LadderEventHappened != null) {
			LadderEventHappened(this, new TraversalArgs(TraversalEventType.Fall, m_ladderMountObject));
		}

		SetAnimSpeed(1f);
		FollowPath(true);
		m_charCtrl.Bypass = false;
		RootMotionEnabled = true;
		CanMountLadder = false;
		IsOnLadder = false;
		CanAutoDetachLadder = false;
		LadderAbort = false;
		LadderAbortPct = 0f;
		CleanUpLadderObjects();
		ProhibitLadderDismountTop = false;
		ProhibitLadderDismountBottom = false;
		m_charCtrl.BypassAxisAlignment = false;
		m_ladderJumpMountAdjustTimer.StopTiming();
		CleanUpLadderParams();
	}

	/// <summary>
	/// The mount object assignment is ignored while IsLadderAttachOrDetach is true; the other
	/// references always clear.
	/// </summary>
	public void CleanUpLadderObjects() {
		LadderMountObject = null;
		LadderMountObjectTop = null;
		LadderMountObjectBottom = null;
		ActiveLadderTrigger = null;
	}

	public void CleanUpLadderParams() {
		if (!m_canUseLadders) { return; }
		m_anim.SetBool(PARAM_LADDER_MOUNT_UP, false);
		m_anim.SetBool(PARAM_LADDER_MOUNT_DOWN, false);
		m_anim.SetBool(PARAM_LADDER_DISMOUNT_UP, false);
		m_anim.SetBool(PARAM_LADDER_DISMOUNT_DOWN, false);
		m_anim.SetBool(PARAM_LADDER_REVERSAL, false);
		m_anim.SetBool(PARAM_LADDER_RELEASE, false);
		m_anim.SetBool(PARAM_LADDER_GRAB, false);
		m_anim.SetBool(PARAM_TRAVERSAL_PLUMMET, false);
	}

	/// <summary>
	/// The timer starts from zero; set ProhibitedLadderDuration before calling, because PreUpdate
	/// compares against it each frame.
	/// </summary>
	public void ProhibitLadderForDuration() {
		m_prohibitLadderTimer.StartTiming();
	}

	public float ProhibitedLadderDuration {
		get { return m_prohibitedLadderDuration; }
		set { m_prohibitedLadderDuration = value; }
	}

	public bool LadderIsProhibited {
		get { return m_prohibitLadderTimer.IsTiming(); }
	}
	#endregion

	#region Traversal Special Moves
	/// <summary>
	/// The look point is CharacterCapsuleCenterPoint shifted along world -Z by lookDist; the weight
	/// is desired speed times the negated direction sign, clamped to 0..1, so only input that
	/// points the right way for the facing turns the head.
	/// </summary>
	public void DoTraversalHeadIK(float lookDist, bool on = true) {
		Vector3 targetLookPoint = CharacterCapsuleCenterPoint - Vector3.forward * lookDist;
		LookAtPositionManually(targetLookPoint, on ? Mathf.Clamp01(m_desiredSpeed * -GetDirectionSign()) : 0f);
	}
	#endregion

	#region Rope Control
	public override bool IsOnRope { get; set; }

	public bool JumpedFromRope {
		get;
		set;
	}

	public bool CanMountRope {
		get;
		set;
	}

	/// <summary>
	/// Like IsOnLadder, only a change raises MountAttempt or DismountAttempt, with the rope mount
	/// object.
	/// </summary>
	public bool HoldingRope {
		get { return m_holdingRope; }
		set {
			if (m_holdingRope == value) { return; }
			m_holdingRope = value;
			if (RopeEventHappened != null) {
				RopeEventHappened(this, new TraversalArgs(m_holdingRope ? TraversalEventType.MountAttempt : TraversalEventType.DismountAttempt, m_ropeMountObject));
			}
		}
	}

	public UltimateRope ActiveRope {
		get { return m_activeRope; }
		set { m_activeRope = value; }
	}

	/// <summary>
	/// Spreads the given drag evenly across the links: e.g. a stiffness of 24 on a 12-link rope
	/// gives each child a drag of 2. Returns early when there is no rope or it has no links.
	/// </summary>
	public void SetRopeStiffness(float stiffness) {
		if (m_activeRope == null || m_activeRope.TotalLinks == 0) { return; }

		float stiffnessPerChild = stiffness / m_activeRope.TotalLinks;

		for (int i = 0; i < ActiveRope.transform.childCount; i++) {
			Transform child = ActiveRope.transform.GetChild(i);
			if (child) {
				child.rigidbody.drag = stiffnessPerChild;
			}
		}
	}

	public bool RopeAbort {
		get;
		set;
	}

	public float RopeAbortPct {
		get;
		set;
	}

	public bool ProhibitRopeMount {
		get;
		set;
	}

	public bool ProhibitRopeDismountTop {
		get;
		set;
	}

	public bool ProhibitRopeDismountBottom {
		get;
		set;
	}

	public bool ProhibitRopeSpin {
		get;
		set;
	}

	public bool PendingRopeRelease {
		get;
		set;
	}

	public bool AllowJumpMount {
		get;
		set;
	}

	/// <summary>
	/// Mirrors the flag into the Animator's allow-swing parameter when ropes are enabled;
	/// SwingVerticalRope does nothing while it is false.
	/// </summary>
	public bool AllowRopeSwinging {
		get { return m_allowRopeSwinging; }
		set {
			m_allowRopeSwinging = value;
			if (m_canUseRopes) {
				m_anim.SetBool(PARAM_ROPE_ALLOW_SWING, m_allowRopeSwinging);
			}
		}
	}

	public bool IsRopeClimbing {
		get;
		set;
	}

	public bool InRopeJumpOff {
		get;
		set;
	}

	public RopeMountTrigger ActiveRopeTrigger {
		get;
		set;
	}

	/// <summary>
	/// As with CanAutoDetachLadder, only true is pushed to the reversal parameter;
	/// CleanUpRopeParams resets it.
	/// </summary>
	public bool CanAutoDismountRope {
		get { return m_canAutoDismountRope; }
		set {
			m_canAutoDismountRope = value;
			if (m_canAutoDismountRope) {
				m_anim.SetBool(PARAM_ROPE_REVERSAL, true);
			}
		}
	}

	public Transform RopeMountObject {
		get { return m_ropeMountObject; }
		set { m_ropeMountObject = value; }
	}

	/// <summary>
	/// The mount parameters are set only when mounting is allowed and not prohibited, with bottom
	/// choosing the upward vertical mount. IsSwinging is cleared whether or not a mount was
	/// started.
	/// </summary>
	public void MountRope(bool horizontal, bool bottom, bool autoMount = false) {
		if (CanMountRope && !ProhibitRopeMount) {
			if (horizontal) {
				m_anim.SetBool(PARAM_ROPE_MOUNT_HORZ, true);
			} else {
				m_anim.SetBool(bottom ? PARAM_ROPE_MOUNT_VERT_UP : PARAM_ROPE_MOUNT_VERT_DOWN, true);
			}
			PendingRopeRelease = autoMount;
		}
		IsSwinging = false;
	}

	/// <summary>
	/// Same guards as the ladder jump mount: the character must be jumping, not already on a rope,
	/// and allowed to jump-mount.
	/// </summary>
	public void JumpMountRope() {
		if (IsOnRope || !AllowJumpMount || !IsJumping) { return; }

		m_charCtrl.OverrideGravity = -1;
		m_anim.SetBool(PARAM_ROPE_MOUNT_JUMP, true);
		AllowJumpMount = false;

		if (RopeEventHappened != null) {
			RopeEventHappened(this, new TraversalArgs(TraversalEventType.JumpOn, m_ropeMountObject));
		}
	}

	/// <summary>
	/// Rope counterpart of OnJumpMountedLadder: clears ladder state, ends the jump, sets rope flags
	/// (HoldingRope raises its mount event) and forgets any cached swing link. If the character
	/// arrived moving faster than 0.5 it pushes the rope into a swing, which still requires
	/// AllowRopeSwinging.
	/// </summary>
	public void OnJumpMountedRope() {
		CleanUpLadder();
		m_anim.SetBool(PARAM_ROPE_MOUNT_JUMP, false);
		m_anim.SetBool(PARAM_JUMP, false);
		FollowPath(false);
		SetWallStop(false);
		SpeedAtLanding = -1;
		EndJumping();
		SetGroundCheckDistance(true);
		CharController.CheckSliding = true;
		CharController.Bypass = true;
		RootMotionEnabled = true;
		AllowReaching = true;
		IsOnRope = true;
		HoldingRope = true;
		CanAutoDismountRope = true;
		AllowJumpMount = false;
		m_swingLink = null;
		CompleteJumpTrajectory();
		if (m_currentAbsSpeedVal > 0.5f) {
			SwingVerticalRope(true);
		}
	}

	/// <summary>
	/// Lerps the rope mount bone toward the mount object's x and y, keeping z; RopeMountObject must
	/// be set before calling.
	/// </summary>
	public void MatchRopeMountTarget() {
		Vector3 targetPosition = m_ropeMountObject.position - GetRopeMountOffset();
		Vector3 currentPosition = transform.position;

		Vector3 raisedTargetPosition = new Vector3(targetPosition.x, targetPosition.y, currentPosition.z);
		transform.position = Vector3.Lerp(transform.position, raisedTargetPosition, Time.deltaTime * m_ropeLerpSpeed);
	}

	protected Vector3 GetRopeMountOffset() {
		Vector3 pos = m_ropeMountBone.position - transform.position;
		pos.z = transform.position.z;
		return pos;
	}

	/// <summary>
	/// Finds the child link nearest the reference point on x for horizontal ropes or on y for
	/// vertical ones. The scan stops at the first link after the first whose distance is not
	/// smaller, so the result is right only when children are ordered along the rope. Returns null
	/// with no rope or no links.
	/// </summary>
	protected Rigidbody GetClosestRopeLink(Vector3 refPosition, bool horizontal) {
		// Start value for the search; a link 1000 or more units away is never picked.
		float smallestDiff = 1000;
		int index = -1;
		if (ActiveRope == null) {
			return null;
		}
		for (int i = 0; i < ActiveRope.transform.childCount; i++) {
			float diff = 0f;
			if (horizontal) {
				diff = Mathf.Abs(refPosition.x - ActiveRope.transform.GetChild(i).transform.position.x);
			} else {
				diff = Mathf.Abs(refPosition.y - ActiveRope.transform.GetChild(i).transform.position.y);
			}

			if (diff < smallestDiff) {
				smallestDiff = diff;
				index = i;
			} else if (i > 0) {
				break;
			}
		}
		if (index >= 0) {
			return ActiveRope.transform.GetChild(index).rigidbody;
		}
		return null;
	}

	/// <summary>
	/// Makes every link dynamic again, undoing the kinematic clamping from JiggleVerticalRope.
	/// </summary>
	protected void ResetRopePhysics() {
		if (!ActiveRope) { return; }
		
		for (int i = 0; i < ActiveRope.transform.childCount; i++) {
			Transform child = ActiveRope.transform.GetChild(i);
			if (child) {
				child.rigidbody.isKinematic = false;
			}
		}
	}

	/// <summary>
	/// Hand bone position for the given hand, or the midpoint of both by default.
	/// </summary>
	private Vector3 GetHandPoint(RopeHand hand = RopeHand.Both) {
		if (hand == RopeHand.Left) {
			return m_leftHandBone.position;
		} else if (hand == RopeHand.Right) {
			return m_rightHandBone.position;
		}
		return (m_leftHandBone.position + m_rightHandBone.position) / 2;
	}

	/// <summary>
	/// Pulls the nearest link down with a force of 100 on each call, then sets the character's
	/// height so the chosen hand, raised by 0.05, sits at that link's height.
	/// </summary>
	public void AdjustToHorizontalDynamicRope(RopeHand hand = RopeHand.Both) {
		if (IsOnRope) {
			Rigidbody link = GetClosestRopeLink(transform.position, true);
			if (link != null) {
				link.AddForce(Vector3.down * 100f);

				Vector3 handHeight = GetHandPoint(hand);
				handHeight.y += 0.05f;
				Vector3 handOffset = handHeight - transform.position;

				Vector3 adherePosition = transform.position;
				adherePosition.y = link.transform.position.y - handOffset.y;
				transform.position = adherePosition;
			}
		}
	}

	/// <summary>
	/// Keeps the hands on the rope horizontally by matching the link's x. Height is matched only
	/// while swinging, since otherwise climbing drives it. The cached swing link wins over a fresh
	/// search, and dismounting tracks the right hand alone.
	/// </summary>
	public void AdjustToVerticalDynamicRope(bool dismounting = false, bool swinging = false) {
		if (IsOnRope) {
			Vector3 handPoint = GetHandPoint(dismounting ? RopeHand.Right : RopeHand.Both);
			Rigidbody link = m_swingLink == null ? GetClosestRopeLink(handPoint, false) : m_swingLink;

			if (link) {
				Vector3 handOffset = handPoint - transform.position;

				Vector3 adherePosition = transform.position;
				adherePosition.x = link.transform.position.x - handOffset.x;
				if (swinging) {
					adherePosition.y = link.transform.position.y - handOffset.y;
				}
				transform.position = adherePosition;
			}
		}
	}

	/// <summary>
	/// The first call makes every link dynamic and caches the link nearest the hands. A call from a
	/// mount gives a single impulse along forward. Otherwise continuous force follows the input
	/// sign, except in a direction that is restricted because the rope swung to one side against
	/// its own lateral velocity. Restrictions lift only after the rope has passed near vertical on
	/// the other side and the input has relaxed.
	/// </summary>
	public void SwingVerticalRope(bool fromMount = false) {
		if (!AllowRopeSwinging) { return; }

		if (m_swingLink == null) {
			ResetRopePhysics();
			Vector3 handPoint = GetHandPoint();
			m_swingLink = GetClosestRopeLink(handPoint, false);
		}
		if (fromMount) {
			m_swingLink.AddForce(transform.forward * m_ropeSwingMountForce, ForceMode.Impulse);
		} else {
			m_currentSwingFwd = m_currentSpeedVal > 0f;
			float angleSwing = RopeSwingAngle;
			// Below the angle threshold the rope is near vertical; if a restricted swing is now on
			// the opposite side, it is marked as having gone neutral.
			if (angleSwing < m_ropeSwingAngleThreshold) {
				if (m_swingRestrictedFwd && RopeIsSwingingOnLeftSide ||
						m_swingRestrictedBkwd && RopeIsSwingingOnRightSide) {
					m_ropeSwingWentNeutral = true;
				}
			} else {
				if (RopeIsSwingingOnRightSide && m_currentSwingFwd &&
					m_velocity.GetSmoothedLateralVelocity().x <= 0) {
					m_swingRestrictedFwd = true;
					m_ropeSwingWentNeutral = false;
				} else if (RopeIsSwingingOnLeftSide && !m_currentSwingFwd &&
				           m_velocity.GetSmoothedLateralVelocity().x >= 0) {
					m_swingRestrictedBkwd = true;
					m_ropeSwingWentNeutral = false;
				}
			}

			if (!m_swingRestrictedFwd && m_currentSwingFwd) {
				m_swingLink.AddForce(transform.forward * (IsForwardDirection ? m_currentSpeedVal : -m_currentSpeedVal) * m_ropeSwingForce, ForceMode.Force);
			} 
			if (!m_swingRestrictedBkwd && !m_currentSwingFwd) {
				m_swingLink.AddForce(transform.forward * (IsForwardDirection ? m_currentSpeedVal : -m_currentSpeedVal) * m_ropeSwingForce, ForceMode.Force);
			}

			if (m_ropeSwingWentNeutral) {
				// Forward restriction clears when input drops below DEADZONE_H; backward
				// restriction clears when input rises above -0.1.
				if (m_swingRestrictedFwd && m_currentSpeedVal < DEADZONE_H ||
					m_swingRestrictedBkwd && m_currentSpeedVal > -0.1f) {
					m_swingRestrictedFwd = false;
					m_swingRestrictedBkwd = false;
					m_ropeSwingWentNeutral = false;
				}
			}
		}
	}

	/// <summary>
	/// Marks the swing as already neutral so the next SwingVerticalRope call can release the
	/// restrictions as soon as the input relaxes.
	/// </summary>
	public void ResetSwingRestrictions() {
		m_swingRestrictedFwd = false;
		m_swingRestrictedBkwd = false;
		m_ropeSwingWentNeutral = true;
	}

	/// <summary>
	/// Speed of the swing link in the horizontal plane, signed by the direction of its x velocity;
	/// 0 when no link is cached.
	/// </summary>
	public float GetSwingVelocity() {
		if (m_swingLink == null) { return 0; }
		var velocity = m_swingLink.velocity;
		velocity.y = 0;
		return velocity.magnitude * Mathf.Sign(velocity.x);
	}

	/// <summary>
	/// Degrees between the rope's hanging direction and straight down; 0 when there is no rope or
	/// the hands are above its start.
	/// </summary>
	public float RopeSwingAngle {
		get { return Vector3.Angle(RopeDownwardVector, Vector3.down); }
	}

	public bool RopeIsSwingingOnLeftSide {
		get { return RopeDownwardVector.x < 0; }
	}

	public bool RopeIsSwingingOnRightSide {
		get { return RopeDownwardVector.x > 0; }
	}

	public Vector3 RopeSwingJumpHeading {
		get;
		set;
	}

	/// <summary>
	/// Calling this getter also sets IsSwinging, and therefore the Animator parameter, to the
	/// opposite of its result. Climbing is allowed with no swing link, or when the swing angle is
	/// under m_ropeSwingAngleThreshold.
	/// </summary>
	public bool CanTraverseVerticalRope {
		get {
			bool canTraverse = m_swingLink == null || RopeSwingAngle < m_ropeSwingAngleThreshold;
			IsSwinging = !canTraverse;
			return canTraverse;
		}
	}

	public void StartSwingNoLeaveTimer() {
		m_ropeSwingNoLeaveTimer.StartTiming();
	}

	public bool CanLeaveSwinging() {
		return !m_ropeSwingNoLeaveTimer.IsTiming();
	}

	/// <summary>
	/// Forgets the swing and clamp links and clears IsSwinging, so the next swing starts with a
	/// fresh nearest-link search.
	/// </summary>
	public void ClearSwingCache() {
		m_swingLink = null;
		m_ropeLinkClamped = null;
		IsSwinging = false;
	}

	/// <summary>
	/// Mirrors the flag into the Animator's swinging parameter when ropes are enabled.
	/// </summary>
	public bool IsSwinging {
		get { return m_isRopeSwinging; }
		set { 
			m_isRopeSwinging = value; 
			if (m_canUseRopes) {
				m_anim.SetBool(PARAM_ROPE_SWINGING, value);
			}
		}
	}

	/// <summary>
	/// Does nothing on a trigger that forbids swinging. When on the rope, links up to and including
	/// the one nearest the clamp bone become kinematic and are lined up with the first link's x and
	/// z, and the rest stay free. A sideways force of random sign is then applied to the link 0.25
	/// units below the clamp bone.
	/// </summary>
	public void JiggleVerticalRope() {
		if (ActiveRopeTrigger != null && !ActiveRopeTrigger.m_allowSwinging) {
			return;
		}

		if (IsOnRope) {
			bool willClamp = false;
			m_ropeLinkClamped = GetClosestRopeLink(m_ropeClampBone.position, false);
			if (ActiveRope != null) {
				for (int i = 0; i < ActiveRope.transform.childCount; i++) {
					Rigidbody link = ActiveRope.transform.GetChild(i).rigidbody;
					// willClamp becomes true only after the clamped link itself is processed, so
					// that link is kinematic too.
					link.isKinematic = !willClamp;
					if (link.isKinematic) {
						Vector3 pos = ActiveRope.transform.GetChild(0).position;
						pos.y = link.transform.position.y;
						link.transform.position = pos;
					}
					if (link == m_ropeLinkClamped) {
						willClamp = true;
					}
				}
			}
		}

		Rigidbody closestLink = GetClosestRopeLink(m_ropeClampBone.position + Vector3.down * 0.25f, false);

		if (closestLink != null) {
			float force = m_verticalRopeForce;
			
			if (!IsOnRope) {
				force /= 5;
			}

			float direction = Random.value > 0.5f ? 1 : -1;
			closestLink.AddForce(Vector3.right * force * direction);
		}
	}

	/// <summary>
	/// Records the current swing progress, so the spin can play the animation toward its mirror,
	/// and stops path following until UpdateRopeSpin finishes.
	/// </summary>
	public void StartRopeSpin() {
		if (ProhibitRopeSpin) { return; }
		m_swingPitchAtSpinStart = m_ropeSwingProgress;
		m_ropeSpinTimer.StartTiming();
		FollowPath(false);
	}

	public bool IsRopeSpinning {
		get { return m_ropeSpinTimer.IsTiming(); }
	}

	/// <summary>
	/// Rotates the character about its hands at 180 / m_ropeSpinDuration degrees per second; with
	/// 0.25 seconds and a deltaTime of 0.02 that is 14.4 degrees per frame. When time is up it
	/// flips the facing direction and restores path following.
	/// </summary>
	protected void UpdateRopeSpin() {
		if (!IsRopeSpinning) { return; }

		float direction = IsForwardDirection ? -1 : 1;
		float deg = 180 / m_ropeSpinDuration * Time.deltaTime * direction;
		
		transform.RotateAround(GetHandPoint(), Vector3.up, deg);

		if (m_ropeSpinTimer.IsRunElapsed(m_ropeSpinDuration)) {
			m_ropeSpinTimer.StopTiming();
			ToggleFacingDirection();
			FollowPath(true);
		}
	}

	/// <summary>
	/// Gets the direction the player should be facing based on the rope type.
	/// </summary>
	/// <value>The rope trigger direction.</value>
	public GameDirection RopeTriggerDirection {
		get;
		set;
	}

	/// <summary>
	/// Gets the rope type.
	/// </summary>
	/// <value>The rope trigger type.</value>
	public RopeMountType RopeTriggerType {
		get;
		set;
	}

	/// <summary>
	/// Gets the rope orientation.
	/// </summary>
	/// <value>The rope trigger orientation.</value>
	public RopeDirection RopeTriggerOrientation {
		get;
		set;
	}

	/// <summary>
	/// Unit vector from the rope start to the hands, flattened to the XY plane; it falls back to
	/// straight down with no rope, no start, or hands above the start.
	/// </summary>
	public Vector3 RopeDownwardVector {
		get {
			if (ActiveRope == null || ActiveRope.RopeStart == null) {
				return Vector3.down;
			}
			Vector3 fromStart = GetHandPoint() - ActiveRope.RopeStart.transform.position;
			fromStart.z = 0;
			if (fromStart.y > 0) {
				return Vector3.down;
			}
			return fromStart.normalized;
		}
	}

	/// <summary>
	/// Swing angle over 30 degrees gives a pitch from -1 to 1, negative when the rope hangs behind
	/// the facing. It is 0 when not swinging and is smoothed against the Animator's last value
	/// before being written.
	/// </summary>
	public void UpdateRopeSwingPitch() {
		if (IsOnRope) {
			Vector3 down = RopeDownwardVector;
			
			float swingAmount = Vector3.Angle(down, Vector3.down);
			bool swingingBehind = IsForwardDirection && Mathf.Sign(down.x) < 0 ||
			                      !IsForwardDirection && Mathf.Sign(down.x) > 0;
			
			float angle = IsSwinging ? Mathf.Clamp(swingAmount / MAX_SWING_PITCH * (swingingBehind? -1 : 1), -1, 1) : 0f;
			float last = m_anim.GetFloat(PARAM_ROPE_SWING_PITCH);
			m_anim.SetFloat(PARAM_ROPE_SWING_PITCH, MathUtils.Smooth(last, angle, m_ropeSmoothingFactor));
		}
	}

	/// <summary>
	/// Also expires the 0.25-second no-leave timer, so CanLeaveSwinging depends on this being
	/// called. Pitch maps to progress by (angle + 1) / 2: 15 degrees in front gives 0.5 and then
	/// 0.75. During a spin, progress lerps from the start value to its mirror instead. Skipped with
	/// no swing link.
	/// </summary>
	public void UpdateRopeSwingAnimation(bool immediate = false) {
		if (m_ropeSwingNoLeaveTimer.IsRunElapsed(0.25f)) {
			m_ropeSwingNoLeaveTimer.StopTiming();
		}

		if (IsOnRope && m_swingLink != null) {
			float pct = 0f;

			if (IsRopeSpinning) {
				pct = Mathf.Lerp(m_swingPitchAtSpinStart, 1f - m_swingPitchAtSpinStart, m_ropeSpinTimer.GetElapsedPercentage(m_ropeSpinDuration));
			} else {
				Vector3 down = RopeDownwardVector;
					
				float swingAmount = Vector3.Angle(down, Vector3.down);
				bool swingingBehind = IsForwardDirection && Mathf.Sign(down.x) < 0 ||
				                      !IsForwardDirection && Mathf.Sign(down.x) > 0;

				float angle = IsSwinging ? Mathf.Clamp(swingAmount / MAX_SWING_PITCH * (swingingBehind ? -1 : 1), -1, 1) : 0f;
				pct = (angle + 1f) / 2f;
			}

			// immediate skips smoothing, e.g. to set the pose right away when a swing begins.
			m_ropeSwingProgress = immediate ? pct : MathUtils.Smooth(m_ropeSwingProgress, pct, m_ropeSmoothingFactor);
			ForceAnimationPct(m_ropeSwingProgress);
		}
	}

	public void RewindSwingAnimation() {
		if (m_ropeSwingProgress > m_ropeMaxPctForJumpOff) {
			m_ropeSwingProgress = m_ropeMaxPctForJumpOff;
			ForceAnimationPct(m_ropeSwingProgress);
		}
	}

	/// <summary>
	/// Reads the cached swing link without a null check, so it may only be used while a swing link
	/// exists.
	/// </summary>
	public float RopeSwingNodeVelocity {
		get { return m_swingLink.velocity.x; }
	}

	public void ResetRopeSwingProgress() {
		m_ropeSwingProgress = 0.5f;
	}

	/// <summary>
	/// Resets every rope boolean and the swing pitch so no stale parameter re-triggers a rope state
	/// after leaving.
	/// </summary>
	public void CleanUpRopeParams() {
		if (!m_canUseRopes) { return; }
		m_anim.SetBool(PARAM_ROPE_MOUNT_HORZ, false);
		m_anim.SetBool(PARAM_ROPE_MOUNT_VERT_UP, false);
		m_anim.SetBool(PARAM_ROPE_MOUNT_VERT_DOWN, false);
		m_anim.SetBool(PARAM_ROPE_DISMOUNT_HORZ, false);
		m_anim.SetBool(PARAM_ROPE_DISMOUNT_VERT_UP, false);
		m_anim.SetBool(PARAM_ROPE_DISMOUNT_VERT_DOWN, false);
		m_anim.SetBool(PARAM_ROPE_REVERSAL, false);
		m_anim.SetBool(PARAM_ROPE_RELEASE, false);
		m_anim.SetBool(PARAM_ROPE_GRAB, false);
		m_anim.SetBool(PARAM_ROPE_MOUNT_JUMP, false);
		m_anim.SetBool(PARAM_TRAVERSAL_PLUMMET, false);
		m_anim.SetFloat(PARAM_ROPE_SWING_PITCH, 0f);
	}

	/// <summary>
	/// Raises Fall first if requested, then restores movement and ground snapping, clears all rope
	/// flags and parameters, and makes the rope links dynamic before the rope reference is dropped,
	/// since ResetRopePhysics needs ActiveRope. Does nothing when ropes are disabled.
	/// </summary>
	public void CleanUpRope(bool fell = false) {
		if (!m_canUseRopes) { return; }

		if (fell && RopeEventHappened != null) {
			RopeEventHappened(this, new TraversalArgs(TraversalEventType.Fall, m_ropeMountObject));
		}

		SetAnimSpeed(1f);
		FollowPath(true);
		m_charCtrl.Bypass = false;
		m_charCtrl.SnapToGround = true;
		IsOnRope = false;
		CanMountRope = false;
		CanAutoDismountRope = false;
		PendingRopeRelease = false;
		RopeMountObject = null;
		ProhibitRopeMount = false;
		ProhibitRopeDismountTop = false;
		ProhibitRopeDismountBottom = false;
		ProhibitRopeSpin = false;
		IsSwinging = false;
		AllowJumpMount = true;
		AllowRopeSwinging = false;
		CleanUpRopeParams();
		ResetRopePhysics();
		ActiveRopeTrigger = null;
		m_swingLink = null;
		ActiveRope = null;
	}

	public bool PlummetFromRope {
		get;
		set;
	}

	/// <summary>
	/// Jump trajectory handling is skipped while on a ladder or rope, or plummeting from a rope.
	/// </summary>
	public override void ManageTrajectory(bool forwardJump = true) {
		if (IsTraversing || PlummetFromRope) { return; }
		base.ManageTrajectory(forwardJump);
	}

	/// <summary>
	/// Always immune on a rope. On a ladder, wind matters only when knockback is allowed and the
	/// wind blows against the facing direction; otherwise the base rule applies.
	/// </summary>
	public override bool WindImmune {
		get {
			if (IsOnRope) { return true; }
			if (IsOnLadder) {
				if (!AllowLadderKnockBack) { return true; }
				bool headWind = WeatherManager.WindIsInForwardDirection != IsForwardDirection;
				if (!headWind) { return true; }
			}
			return base.WindImmune;
		}
	}
	#endregion

	#region Inverse Kinematics
	public Vector3 GetFootfallPosition(AvatarIKGoal foot) {
		return m_anim.GetIKPosition(foot);
	}

	public Quaternion GetFootfallRotation(AvatarIKGoal foot) {
		return m_anim.GetIKRotation(foot);
	}

	/// <summary>
	/// Casts 1 unit down from the given point, ignoring characters, and stores the hit in the same
	/// fields the foot IK uses; read the outcome through IsValidfootfall and GetFootfallHit.
	/// </summary>
	public virtual void TestFootfall(Vector3 footPosition) {
		if (!m_anim) { return; }
		Ray ray = new Ray(footPosition, Vector3.down);
		m_rayHitValid = false;
		if (Physics.Raycast(ray, out m_hitInfo, 1f, PhysicsUtils.IgnoreCharactersMask)) {
			m_rayHitValid = true;
		}
	}

	public bool IsValidfootfall() {
		return m_rayHitValid;
	}

	public RaycastHit GetFootfallHit() {
		return m_hitInfo;
	}
	#endregion

	#region Sounds
	/// <summary>
	/// Called with the side that splashed; currently performs no action.
	/// </summary>
	public void HandSplash(bool left) {
	}
	#endregion

	#region Bola Control
	/// <summary>
	/// Looked up once in Start; null when the object has no BolaAttack.
	/// </summary>
	protected BolaAttack m_bolaAttack;
	public BolaAttack BolaAttackComponent {
		get { return m_bolaAttack; }
	}

	public bool CanBola {
		get;
		set;
	}

	public bool ValidBolaAnimState {
		get;
		set;
	}

	public bool BolaAimMode {
		get;
		set;
	}
	#endregion

	#region Editor Support
	/// <summary>
	/// Draws three spheres in the editor: two beside the rope start, red when that swing direction
	/// is restricted and green otherwise, and one above it, blue when the current swing is forward
	/// and yellow when it is not.
	/// </summary>
	protected virtual void OnDrawGizmosSelected() {
		if (IsOnRope && ActiveRope != null) {
			Vector3 start = ActiveRope.RopeStart.transform.position;
			Gizmos.color = m_swingRestrictedFwd ? Color.red : Color.green;
			Gizmos.DrawSphere(start + Vector3.right * 0.25f, 0.2f);
			Gizmos.color = m_swingRestrictedBkwd ? Color.red : Color.green;
			Gizmos.DrawSphere(start - Vector3.right * 0.25f, 0.2f);
			Gizmos.color = m_currentSwingFwd ? Color.blue : Color.yellow;
			Gizmos.DrawSphere(start + Vector3.up * 0.3f, 0.2f);
		}
	}
	#endregion
}
