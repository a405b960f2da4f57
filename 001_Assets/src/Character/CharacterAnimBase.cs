/*
 * Gathers what every part of the partial controller shares: the string names used to query and
 * drive the Animator, inspector tuning tagged with AnimCtrlField categories, public delegate
 * fields for listeners, cached components, per-feature state, timers and console switches. The
 * state-info properties read layer 0 only, while IsInTransition and SetLayerWeight take a layer.
 * Speed flows one way: code writes CurrentSpeed, and Update sends it and its absolute value to the
 * animator each frame after the base update. OnAnimatorMove turns root motion into accumulated
 * movement and a direct rotation.
 */
using System.Collections.Generic;
using UnityEngine;
using Ash;

/// <summary>
/// The state of the character animation controller: its components, the animator parameter and event names,
/// the input it is driven by, its runtime state, timers and events, and the small animator helpers the other
/// parts of the class use.
/// </summary>
public abstract partial class CharacterAnimBase : BasicAnimation
{
	/// <summary>
	/// Who drives the character (the value is the input index given to SetPlayerInputProxy).
	/// </summary>
	public enum InputProxyType
	{
		/// <summary>
		/// Keep these explicit values, because they are used as input indices and renumbering them
		/// changes which input drives a character.
		/// </summary>
		AI = 0,
		Player = 1
	}

	#region Constants
	public const float DEADZONE_H = 0.1f;
	public const float WILD_SLIPPERY_SPEED = 0.65f;
	/// <summary>
	/// Equal to standard gravity in metres per second squared.
	/// </summary>
	public const float DOWNWARD_FORCE = 9.81f;
	public const float DEFAULT_INITIAL_JUMP_Y = -1000f;
	public const string ACCEPT_FORCES_TAG = "AcceptForces";

	// animator parameters
	public const string PARAM_SPEED = "Speed";
	public const string PARAM_ABS_SPEED = "AbsSpeed";
	public const string PARAM_ABS_DESIRED_SPEED = "AbsDesiredSpeed";
	public const string PARAM_VERTICAL_SPEED = "VerticalSpeed";
	public const string PARAM_ABS_VERTICAL_SPEED = "AbsVerticalSpeed";
	public const string PARAM_CUR_DIRECTION = "CurrentDirection";
	public const string PARAM_TURN = "Turn";
	public const string PARAM_GROUND_CONDITION = "GroundCondition";
	public const string PARAM_IDLE_SLIPPERY_DRIFT = "IdleSlipperyDrift";
	public const string PARAM_SLIPPERY_WILDNESS = "SlipperyWildness";
	public const string PARAM_QUADRUPED_ROT = "QuadrupedRotation";
	public const string PARAM_SLIDE = "Sliding";
	public const string PARAM_BACKSLIDE = "Backsliding";
	public const string PARAM_JUMP = "Jump";
	public const string PARAM_CORNER_SLIDE_JUMP = "CornerSlideJump";
	public const string PARAM_LAND = "Land";
	public const string PARAM_DROP = "Drop";
	public const string PARAM_PLUMMET = "Plummet";
	public const string PARAM_PLUMMET_RISE = "PlummetRise";
	public const string PARAM_PLUMMET_DIR = "PlummetDirection";
	public const string PARAM_PLUMMET_STANDING = "PlummetStanding";
	public const string PARAM_HANG = "Hang";
	public const string PARAM_HANG_APPROACH = "HangApproach";
	public const string PARAM_HANG_FROM_BELOW = "HangFromBelow";
	public const string PARAM_REACH = "Reach";
	public const string PARAM_ALLOW_REACHING = "AllowReaching";
	public const string PARAM_PULLUP = "PullUp";
	public const string PARAM_LEDGE_ATTACH = "LedgeAttach";
	public const string PARAM_LEDGE_LAND = "LedgeLand";
	public const string PARAM_LEDGE_BRINK = "LedgeBrink";
	public const string PARAM_LEDGE_REACHED = "LedgeReached";
	public const string PARAM_LEDGE_TREAD = "LedgeTread";
	public const string PARAM_BRINK_TURN = "BrinkTurn";
	public const string PARAM_WALLSTOP = "WallStop";
	public const string PARAM_KNOCKBACK_FWD = "KnockbackFwd";
	public const string PARAM_KNOCKBACK_BKWD = "KnockbackBkwd";
	public const string PARAM_RECOIL_LIGHT = "RecoilLight";
	public const string PARAM_RECOIL_HEAVY = "RecoilHeavy";
	public const string PARAM_ATTACK = "Attack";
	public const string PARAM_WIND_SPEED = "WindSpeed";
	public const string PARAM_WIND_COVER = "WindCover";
	public const string PARAM_FIDGET = "Fidget";
	public const string PARAM_DIALOG = "Dialog";
	public const string PARAM_DROWN = "Drown";
	public const string PARAM_TREAD = "Tread";
	public const string PARAM_SWIM = "Swim";
	public const string PARAM_SWIM_TREAD = "SwimTread";
	public const string PARAM_SWIM_DROP = "SwimDrop";
	public const string PARAM_SWIM_ROLL = "SwimRoll";
	public const string PARAM_SWIM_TWIST = "SwimTwist";
	public const string PARAM_SWIM_STROKE = "SwimStroke";
	public const string PARAM_SWIM_SPEED_BURST = "SwimSpeedBurst";
	public const string PARAM_SWIM_BUBBLE = "SwimBubble";
	public const string PARAM_SWIM_STUN = "SwimStun";
	public const string PARAM_SWIM_STUN_END = "SwimStunEnd";
	public const string PARAM_SWIM_DROWN = "SwimDrowning";
	public const string PARAM_BOATING = "Boating";
	public const string PARAM_BOAT_CENTER = "BoatCenter";
	public const string PARAM_FACING_BOAT_CENTER = "FacingBoatCenter";
	public const string PARAM_COLL_RADIUS = "CollRadius";
	public const string PARAM_COLL_HEIGHT = "CollHeight";
	public const string PARAM_COLL_Y = "CollY";
	public const string PARAM_COLL_Z = "CollZ";

	// animation events (and curve parameters listened to as events)
	public const string EVENT_FALL = "EventFall";
	public const string EVENT_PLUMMET = "EventPlummet";
	public const string EVENT_PULLUP_ANGLE = "EventPullUpAngle";
	public const string EVENT_LOCK_FIDGET = "EventLockFidget";
	public const string EVENT_UNLOCK_FIDGET = "EventUnlockFidget";
	public const string EVENT_ATTACK = "EventAttack";
	public const string EVENT_SWIM_TREAD = "EventSwimTread";
	public const string EVENT_SWIM_STROKE = "EventSwimStroke";
	public const string EVENT_SWIM_BURST = "EventSwimBurst";
	#endregion

	#region Tuning
	[AnimCtrlField(AnimCtrlFieldType.Motion)] public float m_motionSmoothingSpeed = 0.1f;
	[AnimCtrlField(AnimCtrlFieldType.Motion)] public Transform m_gazeUponBone;
	[AnimCtrlField(AnimCtrlFieldType.Sliding)] public bool m_canBackslide;
	[AnimCtrlField(AnimCtrlFieldType.Jumping)] public bool m_allowJumpDuringCornerSlide;
	[AnimCtrlField(AnimCtrlFieldType.Jumping)] public bool m_allowPreLandJumping;
	[AnimCtrlField(AnimCtrlFieldType.Jumping)] public bool m_showJumpTrajectories;
	[AnimCtrlField(AnimCtrlFieldType.Jumping)] public bool m_showJumpInfo;
	/// <summary>
	/// The default curve is linear from (0,0) to (1,1), so an unedited curve passes its input
	/// straight through: Evaluate(0.3) gives 0.3.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Jumping)] public AnimationCurve m_airControlIdleCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	[AnimCtrlField(AnimCtrlFieldType.Jumping)] public AnimationCurve m_airControlFullSpeedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	[AnimCtrlField(AnimCtrlFieldType.Jumping)] public AnimationCurve m_airControlBlendCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	[AnimCtrlField(AnimCtrlFieldType.Ledge)] public Transform m_hangBone;
	[AnimCtrlField(AnimCtrlFieldType.Ledge)] public bool m_canLedgeBrinkLand;
	[AnimCtrlField(AnimCtrlFieldType.Ledge)] public bool m_canLedgeDropAttach;
	[AnimCtrlField(AnimCtrlFieldType.Ledge)] public bool m_canReverseLedgeGrab;
	[AnimCtrlField(AnimCtrlFieldType.Ledge)] public bool m_ledgePullUpRotate;
	[AnimCtrlField(AnimCtrlFieldType.Ledge)] public bool m_requireFacingForGuaranteedGrabs;
	[AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_ledgeLandWindowHeight = 0.5f;
	[AnimCtrlField(AnimCtrlFieldType.Ledge)] public float m_maxUnderhangDistance = 0.5f;
	[AnimCtrlField(AnimCtrlFieldType.WallStop)] public Transform m_wallPushbackRaycastBone;
	[AnimCtrlField(AnimCtrlFieldType.Swimming)] public bool m_canSwim;
	[AnimCtrlField(AnimCtrlFieldType.Swimming)] public bool m_canSwimCourseCorrect;
	[AnimCtrlField(AnimCtrlFieldType.Swimming)] public bool m_canUseSwimBubbles;
	[AnimCtrlField(AnimCtrlFieldType.Swimming)] public Transform m_swimBreathBone;
	[AnimCtrlField(AnimCtrlFieldType.Swimming)] public Transform m_treadBone;
	/// <summary>
	/// The default curve is a single rise and fall over one unit of time: 0 at the start, a peak of
	/// 1 at 0.5, and back to 0 at 1.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Swimming)] public AnimationCurve m_swimBobCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
	[AnimCtrlField(AnimCtrlFieldType.Wind)] public bool m_canHunkerDown;
	[AnimCtrlField(AnimCtrlFieldType.Wind)] public bool m_canKnockBack;
	[AnimCtrlField(AnimCtrlFieldType.Boating)] public bool m_canBoat;
	[AnimCtrlField(AnimCtrlFieldType.Boating)] public Transform m_boatTransitionBone;
	[AnimCtrlField(AnimCtrlFieldType.Miscellaneous)] public bool m_canUseExtents;
	[AnimCtrlField(AnimCtrlFieldType.Miscellaneous)] public bool m_canUseLookAtPoints;
	[AnimCtrlField(AnimCtrlFieldType.Miscellaneous)] public GameObject m_ragdollPrefab;
	[AnimCtrlField(AnimCtrlFieldType.Miscellaneous)] public GameObject m_dropShadowObject;
	#endregion

	#region Events
	/// <summary>
	/// These are public delegate fields, not C# events, so any holder can replace or invoke them.
	/// Each is null while nobody is assigned, so check for null before invoking.
	/// </summary>
	public AutoparentHandler AutoparentingChangeOccurred;
	public FidgetInterruptHandler FidgetInterruptOccurred;
	public HunkerDownHandler HunkerDownOccurred;
	public InteractionHandler InteractionOccurred;
	public KnockbackHandler KnockbackOccurred;
	public LedgeBrinkHandler LedgeBrinkOccurred;
	public LedgeDangleHandler StartedDangling;
	public RagdollHandler RagdollOccurred;
	public SwimTransitionHandler SwimTransitionOccurred;
	public WallStopHandler WallStopOccurred;
	public WindCoverHandler WindCoverOccurred;
	#endregion

	#region Components
	protected ActorController m_charCtrl;
	protected VelocityAggregate m_velocity;
	protected PushPullBehavior m_pushPull;
	protected ActorInteraction m_interaction;
	protected FidgetManager m_fidgetMgr;
	public PlayerHealth m_health;
	protected LookAtPointSystem m_lookAtPointSystem;

	/// <summary>
	/// GetComponent runs on every read, so a PathController added or removed at runtime is picked
	/// up, at the cost of one lookup per access; FollowPath and OrientToPath each read it twice.
	/// </summary>
	protected PathController m_pathController
	{
		get { return GetComponent<PathController>(); }
	}
	#endregion

	#region Runtime State
	// motion
	protected float m_desiredSpeed;
	protected float m_desiredVertical;
	protected float m_currentSpeedVal;
	protected float m_currentAbsSpeedVal;
	protected float m_motionSmoothingVel;
	protected float m_nonZeroBurstLength;
	protected float m_currentWeight;
	protected float m_defaultHeight;
	protected float m_cumulativeTurn;
	protected float m_prohibitedTurnDuration;
	protected float m_speedGovernorDuration;
	protected Vector3 m_initTurnDirection;
	protected bool m_stealthMode;
	protected bool m_shouldAdjustQuadrupedRotation;
	protected float m_maxPoiInfluence;

	// camera extents
	protected bool m_restrictDirectionX;
	protected bool m_restrictDirectionY;
	protected CurrentDirection m_restrictedDirectionX;
	protected CurrentDirection m_restrictedDirectionY;

	// ground conditions and sliding
	protected bool m_slipperyIsWild;
	protected float m_slipperyInterval;
	protected float m_slipperyDurationReal;
	protected float m_slipperyTurnDuration;
	protected float m_slipperyWildSmoothVel;
	protected float m_curDriftSpeed;
	protected float m_laggedDriftStick;
	protected float m_curControlledSlideSpeed;
	protected float m_controlledSlideEntrySpeed;
	protected Vector3 m_curControlledSlideVelocity;
	protected bool m_doPostSlideSlippery;

	// jumping
	protected Vector3 m_initialJumpPos;
	protected float m_initialJumpVelY;
	protected float m_horizontalSpeedAtJump;
	protected float m_inheritedVelocityHorz;
	protected float m_trajectoryVelocityHorz;
	protected float m_trajectoryVelocityVert;
	protected float m_curTrajectoryVelocityHorz;
	protected float m_desiredTrajectoryVelocityHorz;
	protected float m_airCtrlSmoothingVel;
	protected int m_trajectoryStickHorz;
	protected bool m_tapJumpTimeUp;
	protected bool m_isLanding;
	/// <summary>
	/// Both TrajectoryRenderer and JumpInfo stop recording once IsComplete is set. A
	/// TrajectoryRenderer measures IsExpired from its own creation time, so a queue of them can be
	/// trimmed by age from the front.
	/// </summary>
	protected Queue<TrajectoryRenderer> m_jumpTrajectories;
	protected TrajectoryRenderer m_curJumpTrajectory;
	protected Queue<JumpInfo> m_jumpInfos;
	protected JumpInfo m_curJumpInfo;

	// ledges
	protected Transform m_hangTargetObject;
	protected Transform m_lastUsedLedgeTarget;
	protected Vector3 m_initialReachPos;
	protected Vector3 m_initialPullUpPos;
	protected float m_reachDuration;
	protected float m_currentLedgeApproach;
	protected bool m_allowReaching;
	protected bool m_doingLedgePushBack;
	protected Vector3 m_wallStopPoint;

	// wind
	protected float m_curAnimWindSpeed;
	protected float m_windSmoothingVel;
	protected bool m_inWindCoverPosition;
	protected bool m_knockedBack;
	protected bool m_knockbackHit;
	protected bool m_knockbackWasForward;

	// swimming
	protected float m_waterLevelElevation;
	protected float m_actualWaterLevel;
	protected float m_currentSwimSpeed;
	protected float m_curSwimTwist;
	protected float m_swimDiveHorz;
	protected float m_swimDiveVert;
	protected float m_swimBobHeightRatio;
	protected bool m_isSubmerged;
	protected bool m_swimStunned;
	protected bool m_inCourseCorrection;

	// parenting, rigidbodies and ragdolls
	protected GameObject m_recentParent;
	protected GameObject m_currRigidBody;
	protected bool m_hitRigidBody;
	protected GameObject m_currRagdoll;
	protected Transform m_leftHandIK;
	protected Transform m_rightHandIK;

	// active triggers
	protected LedgeTrigger m_activeLedgeTrigger;
	protected SlideTrigger m_activeSlideTrigger;
	protected StanceTrigger m_activeStanceTrigger;
	protected SwimTrigger m_activeSwimTrigger;
	protected SwimTrigger m_activeDrownTrigger;
	protected GroundConditionTrigger m_activeGroundConditionTrigger;
	protected WindDriftTrigger m_activeWindDriftTrigger;
	protected AutoparentCharacter m_activeParentingTrigger;

	// timers
	protected Timer m_jumpTapTimer;
	protected Timer m_jumpParentTimer;
	protected Timer m_cornerSlideJumpTimer;
	protected Timer m_backslideDelayTimer;
	protected Timer m_postSlideTimer;
	protected Timer m_slipperyTimer;
	protected Timer m_slipperyTurnTimer;
	protected Timer m_ledgeReachTimer;
	protected Timer m_ledgeRegrabBanTimer;
	protected Timer m_knockbackTimer;
	protected Timer m_swimStunTimer;
	protected Timer m_swimBobTimer;
	protected Timer m_swimDiveTimer;
	protected Timer m_drownDeathTimer;
	protected Timer m_fearDecoraterTimer;
	protected Timer m_fidgetWeightTimer;
	protected Timer m_speedGovernorTimer;
	protected Timer m_nonZeroSpeedTimer;
	protected Timer m_prohibitTurnTimer;
	protected Timer m_camExtentTimer;
	protected Timer m_mourningTimer;

	// console switches
	protected ConsoleVariable m_showJumpTrajectoryVar;
	protected ConsoleVariable m_showJumpInfoVar;
	protected ConsoleVariable m_removeBrace;
	protected ConsoleVariable m_showCamExtents;
	#endregion

	#region Animator State
	/// <summary>
	/// The main layer's current state.
	/// </summary>
	protected AnimatorStateInfo m_currentAnimState
	{
		// AnimatorStateInfo is a struct and layer 0 is read again on every access, so each read is
		// a fresh snapshot. When several fields are needed, copy it to a local.
		get { return m_anim.GetCurrentAnimatorStateInfo(0); }
	}

	/// <summary>
	/// The state the main layer is transitioning to (empty when not in transition).
	/// </summary>
	protected AnimatorStateInfo m_nextAnimState
	{
		get { return m_anim.GetNextAnimatorStateInfo(0); }
	}

	public float NextStateElapsedPct
	{
		get { return ElapsedPct(m_nextAnimState); }
	}

	/// <summary>
	/// Seconds the current state of the main layer has played.
	/// </summary>
	public float CurrentStateTotalElapsed
	{
		// normalizedTime counts whole loops and the result is not wrapped to one play: a looping 2
		// s state at normalizedTime 2.5 gives 5 s.
		get { return m_currentAnimState.normalizedTime * m_currentAnimState.length; }
	}

	/// <summary>
	/// Seconds the state being transitioned to has played.
	/// </summary>
	public float NextStateTotalElapsed
	{
		// This only means something while the main layer is in a transition.
		get { return m_nextAnimState.normalizedTime * m_nextAnimState.length; }
	}

	/// <summary>
	/// Seconds one play of the current state lasts at the current playback speed.
	/// </summary>
	public float CurrentAnimationDuration
	{
		get
		{
			float speed = GetAnimSpeed();
			// Dividing by the playback speed gives real time: a 2 s clip at speed 2 lasts 1 s. At
			// zero or negative speed the raw length is returned, so there is no division by zero
			// and no negative result.
			return speed > 0f ? m_currentAnimState.length / speed : m_currentAnimState.length;
		}
	}

	public bool IsInTransition(AnimLayerType layer)
	{
		// The enum value is cast straight to the animator layer index, so AnimLayerType's values
		// must follow the controller's layer order.
		return m_anim.IsInTransition((int)layer);
	}

	public float GetAnimSpeed()
	{
		return m_anim.speed;
	}

	public bool GetAnimFlag(string paramName)
	{
		return m_anim.GetBool(paramName);
	}

	public void SetAnimInteger(string paramName, int value)
	{
		m_anim.SetInteger(paramName, value);
	}

	/// <summary>
	/// Sets the weight of a layer, unless it is overridden.
	/// </summary>
	public void SetLayerWeight(int layerIndex, float weight)
	{
		// Only a negative override lets the new weight through. Any override of zero or more makes
		// this call do nothing, so the caller's weight is silently dropped.
		if (GetOverrideLayerWeight(layerIndex) < 0f)
		{
			m_anim.SetLayerWeight(layerIndex, weight);
		}
	}

	public virtual List<string> GetAnimatorDebugInfo()
	{
		List<string> debugPrintout = new List<string>();
		// Turn, Jump, Land, Hang and Swim are read with GetBool, so the controller must declare
		// them as bool parameters.
		debugPrintout.Add("Forward Direction: " + IsForwardDirection);
		debugPrintout.Add("Speed: " + m_anim.GetFloat(PARAM_SPEED));
		debugPrintout.Add("Turn: " + m_anim.GetBool(PARAM_TURN));
		debugPrintout.Add("Jump: " + m_anim.GetBool(PARAM_JUMP));
		debugPrintout.Add("Land: " + m_anim.GetBool(PARAM_LAND));
		debugPrintout.Add("Hang: " + m_anim.GetBool(PARAM_HANG));
		debugPrintout.Add("Swim: " + m_anim.GetBool(PARAM_SWIM));
		return debugPrintout;
	}
	#endregion

	#region Input and Motion
	public IAnimationInput InputProxy
	{
		get { return m_inputProxy; }
	}

	public float DesiredSpeed
	{
		get { return m_desiredSpeed; }
		// Only stored here; the animator is not told until another part of the class uses it.
		set { m_desiredSpeed = value; }
	}

	public float DesiredVertical
	{
		get { return m_desiredVertical; }
		set { m_desiredVertical = value; }
	}

	/// <summary>
	/// The smoothed speed the animator is given (signed along the path).
	/// </summary>
	public float CurrentSpeed
	{
		get { return m_currentSpeedVal; }
		set
		{
			m_currentSpeedVal = value;
			// The parameter is sent at once as well as in the next Update, so the animator sees
			// the new speed in the same frame.
			m_anim.SetFloat(PARAM_SPEED, value);
		}
	}

	public float CurrentAbsSpeed
	{
		get { return m_currentAbsSpeedVal; }
		set
		{
			// Whatever is set here lasts only until the next Update, which overwrites it with the
			// absolute value of CurrentSpeed.
			m_currentAbsSpeedVal = value;
			m_anim.SetFloat(PARAM_ABS_SPEED, value);
		}
	}

	/// <summary>
	/// The highest speed the character is asked for: the override speed when there is one.
	/// </summary>
	public float MaxSpeed
	{
		// A negative OverrideSpeed means no override. For example, -1 gives 1 and 0.5 gives 0.5,
		// and an override of 0 is kept, giving 0.
		get { return OverrideSpeed >= 0f ? OverrideSpeed : 1f; }
	}

	/// <summary>
	/// Gives the animator the speeds of the last update before the states run.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		// With no animator there is nothing to send to, so the speed sends are skipped.
		if (m_anim == null)
		{
			return;
		}

		// AbsSpeed is always rebuilt from the signed speed, so -0.4 gives 0.4.
		m_currentAbsSpeedVal = Mathf.Abs(m_currentSpeedVal);
		m_anim.SetFloat(PARAM_SPEED, m_currentSpeedVal);
		m_anim.SetFloat(PARAM_ABS_SPEED, m_currentAbsSpeedVal);
	}

	/// <summary>
	/// Root motion is accumulated and applied through the actor controller in LateUpdate.
	/// </summary>
	protected void OnAnimatorMove()
	{
		// With root motion off, the animator's deltas for the frame are dropped, not saved for
		// later.
		if (RootMotionEnabled)
		{
			AddAccumulatedMotion(m_anim.deltaPosition);
			// Rotation is applied to the transform at once, while position goes through the
			// accumulated motion. Multiplying on the right applies the delta in the body's local
			// frame.
			transform.rotation *= m_anim.deltaRotation;
		}
	}

	public void FollowPath(bool follow)
	{
		// Without a PathController this does nothing, and no error is raised.
		if (m_pathController != null)
		{
			m_pathController.Following = follow;
		}
	}

	public void OrientToPath(bool orient)
	{
		if (m_pathController != null)
		{
			m_pathController.Orienting = orient;
		}
	}
	#endregion

	#region Direction
	/// <summary>
	/// The direction the body faces.
	/// </summary>
	protected CurrentDirection m_prevDirection
	{
		// Facing comes from the sign of forward dot world right. A body facing along +z gives a
		// dot of 0, which counts as DirForward.
		get { return Vector3.Dot(transform.forward, Vector3.right) >= 0f ? CurrentDirection.DirForward : CurrentDirection.DirBackward; }
	}

	/// <summary>
	/// The position at the end of the previous update.
	/// </summary>
	protected Vector3 m_prevPosition
	{
		get { return PreviousPosition; }
	}

	/// <summary>
	/// Sets the heading of the character (the body is turned to it once the turn has been made).
	/// </summary>
	public void ToggleFacingDirection()
	{
		// Two calls in a row restore the heading, and the transform is not touched here.
		IsForwardDirection = !IsForwardDirection;
	}

	/// <summary>
	/// Turns the body around on the spot.
	/// </summary>
	public void FlipFacingDirection()
	{
		// The turn is about world up even when the body is tilted. m_prevDirection follows the new
		// transform, but the stored heading is left alone.
		transform.Rotate(Vector3.up, 180f, Space.World);
	}

	/// <summary>
	/// Sets the heading and faces the body that way.
	/// </summary>
	public void InitializeDirection(CurrentDirection direction)
	{
		// The heading is stored first, and the body is flipped only when the side it faces
		// differs. For example, forward (-1,0,0) gives a dot of -1, which is DirBackward, so
		// asking for DirForward turns it to (1,0,0); asking for DirBackward leaves the transform
		// as it is.
		m_curDirection = direction;
		if (m_prevDirection != direction)
		{
			FlipFacingDirection();
		}
	}
	#endregion
}
