/*
 * Drives the girl character's animator on top of the shared humanoid controller. Start resets her
 * carry, hand IK, wind-grab and flight state, listens for animation curve events, and gives her an
 * input proxy while keeping any proxy that is already set. CreateAnimStates binds each animator
 * state hash to a processor object on the Main, Fidget or Wind layer, but only for the layers the
 * animator actually has. Input can be switched between the player proxy and an optional
 * GirlCompanionAI. Each frame, helpers called from the states apply the girl's hand IK, pull a
 * carried object in away from walls, slide her toward a wind-grab point, and move and pitch her in
 * flight with a flap budget that limits lift.
 */
using System;
using UnityEngine;

/// <summary>
/// Animation controller of the girl: the humanoid controller with the girl's states (carrying, rowing, wind grabs,
/// petting and other fidgets, flight), her input proxy (player or companion AI) and the events her states raise.
/// </summary>
public class GirlAnimController : HumanoidAnimController
{
	#region Animation Parameters
	/// <summary>
	/// Animator parameter names. PARAM_COMMAND and PARAM_HOLDING_OAR are set as bools through
	/// SetAnimFlag further down, so they must match the animator's parameter names exactly.
	/// </summary>
	public const string PARAM_TAKE_OFF = "TakeOff";
	public const string PARAM_HOLDING_OAR = "HoldingOar";
	public const string PARAM_COMMAND = "Command";
	#endregion

	#region State Hashes
	/// <summary>
	/// Each hash is Animator.StringToHash of a dotted "Path.State" name, and IsInLayerState
	/// compares it with the current state's nameHash. Renaming a state or its dotted prefix in the
	/// animator silently breaks both the match and the processor binding in CreateAnimStates.
	/// </summary>
	public static readonly int s_knockbackReachState = Animator.StringToHash("Knockback.KnockbackReach");

	/// <summary>
	/// Push and pull hashes, bound to the humanoid push and pull processors on the Main layer.
	/// </summary>
	public static readonly int s_pushState = Animator.StringToHash("PushPull.Push");
	public static readonly int s_pullState = Animator.StringToHash("PushPull.Pull");

	/// <summary>
	/// Carry hashes, all registered on the Main layer. PickUp and PutDown are the clips that raise
	/// the "ShouldCarry" curve event.
	/// </summary>
	public static readonly int s_pickUpState = Animator.StringToHash("Carry.PickUp");
	public static readonly int s_carryIdleState = Animator.StringToHash("Carry.CarryIdle");
	public static readonly int s_carryState = Animator.StringToHash("Carry.Carry");
	public static readonly int s_carryBrinkState = Animator.StringToHash("Carry.CarryBrink");
	public static readonly int s_putDownState = Animator.StringToHash("Carry.PutDown");
	public static readonly int s_tossForwardState = Animator.StringToHash("Carry.TossForward");
	public static readonly int s_tossAsideState = Animator.StringToHash("Carry.TossAside");
	/// <summary>
	/// Although the name starts with "Specialized.", this state is registered on the Main layer
	/// like the carry states.
	/// </summary>
	public static readonly int s_stowState = Animator.StringToHash("Specialized.Stow");

	/// <summary>
	/// Hashes for one-off object interactions, each with its own girl-specific processor.
	/// </summary>
	public static readonly int s_pullAdzeState = Animator.StringToHash("Interactions.PullAdze");
	public static readonly int s_removeAdzeState = Animator.StringToHash("Interactions.RemoveAdze");
	public static readonly int s_resetSnareState = Animator.StringToHash("Interactions.ResetSnare");
	public static readonly int s_openCageState = Animator.StringToHash("Interactions.OpenCage");
	public static readonly int s_lightLampState = Animator.StringToHash("Interactions.LightLamp");

	/// <summary>
	/// Wind-grab hashes. IsInWindGrabState counts only the grab and its idle, not the rise.
	/// </summary>
	public static readonly int s_windGrabState = Animator.StringToHash("Cover.WindGrab");
	public static readonly int s_windGrabIdleState = Animator.StringToHash("Cover.WindGrabIdle");
	public static readonly int s_windGrabRiseState = Animator.StringToHash("Cover.WindGrabRise");

	/// <summary>
	/// Boat hashes. The one paddle state and the seven rowing states each get a separate processor.
	/// </summary>
	public static readonly int s_boatingPaddleState = Animator.StringToHash("Boating.BoatPaddle");
	public static readonly int s_rowingIdleState = Animator.StringToHash("Rowing.RowingIdle");
	public static readonly int s_rowingPreStrokeIdleState = Animator.StringToHash("Rowing.PreStrokeIdle");
	public static readonly int s_rowingStrokeForwardState = Animator.StringToHash("Rowing.StrokeForward");
	public static readonly int s_rowingStrokeReverseState = Animator.StringToHash("Rowing.StrokeReverse");
	public static readonly int s_rowingPostStrokeIdleState = Animator.StringToHash("Rowing.PostStrokeIdle");
	public static readonly int s_rowingReturnState = Animator.StringToHash("Rowing.Return");

	/// <summary>
	/// Flight phase hashes, registered only when the animator has a Main state machine.
	/// </summary>
	public static readonly int s_flightTakeOffState = Animator.StringToHash("Flight.TakeOff");
	public static readonly int s_flightFlapState = Animator.StringToHash("Flight.Flap");
	public static readonly int s_flightGlideState = Animator.StringToHash("Flight.Glide");
	public static readonly int s_flightTouchDownState = Animator.StringToHash("Flight.TouchDown");

	/// <summary>
	/// These three live on the Wind layer, so they are registered only when the animator has at
	/// least three state machines.
	/// </summary>
	public static readonly int s_windEntryState = Animator.StringToHash("Wind.WindEntry");
	public static readonly int s_headwindState = Animator.StringToHash("Wind.IdleHeadwind");
	public static readonly int s_tailwindState = Animator.StringToHash("Wind.IdleTailwind");
	#endregion

	#region Tuning
	[AnimCtrlField(AnimCtrlFieldType.Ledge)]
	public float m_ledgeLookBackAmount = 2f;

	[AnimCtrlField(AnimCtrlFieldType.Wind)]
	public Transform m_cuddleMatchBone;

	/// <summary>
	/// Lerp rate per second used by MatchWindGrabTarget. At 6 and 60 fps, each frame closes about
	/// 0.1 of the remaining horizontal gap.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Wind)]
	public float m_windGrabMatchSpeed = 6f;

	/// <summary>
	/// Extra probe distance beyond the capsule radius. With a radius of 0.3 the forward ray is 0.9
	/// long.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Interaction)]
	public float m_carryClearance = 0.6f;

	/// <summary>
	/// Rate at which CarryOffsetAdjust eases toward its target. At 8 and 60 fps, each frame moves
	/// about 0.13 of the way.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Interaction)]
	public float m_carryAdjustSpeed = 8f;

	[AnimCtrlField(AnimCtrlFieldType.Flight)]
	public bool m_canFly;

	[AnimCtrlField(AnimCtrlFieldType.Flight)]
	public float m_takeOffSpeed = 4f;

	/// <summary>
	/// Upper bound for CanFlap and the divisor of ExhaustionLevel. A value of 0 or less allows no
	/// flaps and reads as fully exhausted.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Flight)]
	public int m_maxFlaps = 3;

	/// <summary>
	/// Upward speed per second while flapping. It falls linearly to half this value as
	/// ExhaustionLevel reaches 1.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Flight)]
	public float m_flapLift = 3f;

	/// <summary>
	/// Downward speed per second applied while not flapping.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Flight)]
	public float m_glideSinkSpeed = 1f;

	/// <summary>
	/// Copied into CurrentFlightPitchSpeed once in Start, so changing it later has no effect until
	/// that property is set again.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Flight)]
	public float m_flightPitchSpeed = 3f;
	#endregion

	#region Events
	/// <summary>
	/// These are public delegate fields. Of them, this class raises only CommandIssued, from
	/// StartCommandGesture, with the default game event args.
	/// </summary>
	public Action<GirlAnimController, InteractionArgs> PettingOccurred;
	public Action<GirlAnimController, InteractionArgs> SimplePettingOccurred;
	public Action<GirlAnimController, GameEventArgs> ReachOutOccurred;
	public Action<GirlAnimController, GameEventArgs> SupriseRequestOccurred;
	public Action<GirlAnimController, GameEventArgs> CommandIssued;
	#endregion

	#region References
	/// <summary>
	/// Typed as PartnerAI but always filled with a GirlCompanionAI component, either by SetupAI or
	/// lazily by EnableAIInputProxy. It is also stored as m_inputProxy, so it has to work as an
	/// input proxy.
	/// </summary>
	protected PartnerAI m_ai;
	/// <summary>
	/// Backing field for IsFlying; its setter runs the touchdown reset.
	/// </summary>
	private bool m_isFlying;
	#endregion

	#region Init
	/// <summary>
	/// Runs base.Start first so the humanoid setup is in place before the girl's state is reset and
	/// her listeners and input are added.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		IsCarrying = false;
		LiftCarryEventType = LiftCarryBehavior.EventType.Lifted;
		CarryOffsetAdjust = 0f;
		IKInterestPoint = false;
		DoManualHandIK = false;
		WindGrabSpun = false;
		CurrentFlap = 0;
		// Any negative value means "no override"; AdjustFlightPitch uses the override only when it
		// is 0 or more.
		OverrideFlightPitchSpeed = -1f;
		CurrentFlightPitchSpeed = m_flightPitchSpeed;

		// Listeners are added before the input proxy. SetInputProxy keeps a proxy assigned before
		// Start, for example the AI from EnableAIInputProxy, instead of replacing it with the
		// player.
		AddEventListeners();
		SetInputProxy();
	}

	/// <summary>
	/// Listens to the curve events the girl's animations raise.
	/// </summary>
	protected virtual void AddEventListeners()
	{
		// The names come from the base controller constants; the states read the matching curve
		// events as the clips play.
		AddCurveEventListener(EVENT_FALL);
		AddCurveEventListener(EVENT_PLUMMET);
		AddCurveEventListener(EVENT_SWIM_TREAD);
		AddCurveEventListener(EVENT_SWIM_STROKE);
		AddCurveEventListener(EVENT_SWIM_BURST);
		// A literal rather than a constant, so it must match the curve name in those clips
		// exactly.
		AddCurveEventListener("ShouldCarry");   // the pick-up and put-down clips: GirlPickUpState, GirlPutDownState
	}
	#endregion

	#region Animation States
	/// <summary>
	/// Called to construct the animator's state machine processors.
	/// </summary>
	protected override void CreateAnimStates()
	{
		// Main Animation Layer
		if (m_animFSMs.Count > 0)
		{
			// Main-layer states are built only when the animator has at least one state machine.
			// Each hash gets its own processor instance, even when several hashes share a class,
			// such as the left and right turns here.
			CreateIdleState();
			AddAnimationState(AnimLayerType.Main, m_motionState, new GirlMotionState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_turnLState, new HumanoidTurnState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_turnRState, new HumanoidTurnState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_wallStopState, new CharacterWallStopState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_slideState, new GirlSlideState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_crawlSlideState, new GirlCrawlSlideState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_backslideState, new GirlBackslideState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_crouchState, new GirlCrouchState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_standupState, new GirlStandUpState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_crouchIdleState, new GirlCrouchIdleState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_crawlState, new GirlCrawlingState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_turnCrawlLState, new GirlCrouchTurnState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_turnCrawlRState, new GirlCrouchTurnState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_jumpStartState, new GirlJumpStartState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_jumpFallState, new GirlJumpFallState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_jumpLandState, new CharacterJumpLandState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ledgeReachState, new CharacterLedgeReachState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ledgeHangState, new GirlLedgeHangState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ledgeDangleState, new GirlLedgeDangleState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ledgePullUpState, new GirlLedgePullUpState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ledgeLandState, new GirlLedgeLandState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ledgeBrinkState, new GirlLedgeBrinkLandState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ledgeDropAttachState, new HumanoidLedgeDropAttachState(gameObject));
			// Hashes from PlayerSharedAnimation are bound here to processors, just like this
			// class's own hashes.
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_reverseLedgeHangState, new CharacterReverseLedgeHangState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_plummetFallState, new GirlPlummetFallState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_plummetRiseState, new GirlPlummetRiseState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_knockbackFwdState, new GirlKnockbackFwdState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_knockbackBkwdState, new GirlKnockbackBkwdState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_knockbackReachState, new GirlKnockbackReachState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_beckonState, new CharacterBeckonState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_braceState, new CharacterBraceState(gameObject));
			// The four wait hashes each get a separate PlayerWaitState with the same behaviour.
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_waitChoiceState, new PlayerWaitState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_waitFearState, new PlayerWaitState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_waitConfusionState, new PlayerWaitState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_waitAweState, new PlayerWaitState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_abandonedState, new PlayerAbandonedState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_drownState, new HumanoidDrownState(gameObject));
			// A virtual hook, so a subclass can replace the whole swim set while the order around
			// it stays the same.
			CreateSwimStates();
			AddAnimationState(AnimLayerType.Main, m_doorEnterFwdState, new CharacterDoorState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_doorEnterBkwdState, new CharacterDoorState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_doorExitFwdState, new CharacterDoorState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_doorExitBkwdState, new CharacterDoorState(gameObject));
			// The grab and its loop share one processor class, each with its own instance.
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_grabbedState, new PlayerGrabbedState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_grabbedLoopState, new PlayerGrabbedState(gameObject));
			// The wind hunker-down states on the Main layer are separate from the cover states on
			// the Fidget layer and the wind-grab states below.
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_windHunkerInState, new GirlHunkerInState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_windHunkerIdleFwdState, new GirlHunkerDownState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_windHunkerIdleBkwdState, new GirlHunkerDownState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_windHunkerOutState, new GirlHunkerOutState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_windGrabState, new GirlWindGrabState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_windGrabIdleState, new GirlWindGrabIdleState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_windGrabRiseState, new GirlWindGrabRiseState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_reachedExtentsIntroState, new PlayerExtentsReachedIntroState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_reachedExtentsLoopState, new PlayerExtentsReachedLoopState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_reachedExtentsOutroState, new PlayerExtentsReachedOutroState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_mournFwdState, new PlayerMournState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_mournBkwdState, new PlayerMournState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_tackleState, new PlayerTackleCinematicState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_spiritPlummetLandState, new PlayerSpiritPlummetLandState(gameObject));

			// interactions
			AddAnimationState(AnimLayerType.Main, s_pushState, new HumanoidPushState(gameObject));
			// Interactions reuse the humanoid push and pull; carrying and the object interactions
			// use girl-specific processors.
			AddAnimationState(AnimLayerType.Main, s_pullState, new HumanoidPullState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_pickUpState, new GirlPickUpState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_carryIdleState, new GirlCarryIdleState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_carryState, new GirlCarryState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_carryBrinkState, new GirlCarryBrinkState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_putDownState, new GirlPutDownState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_tossForwardState, new GirlTossForwardState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_tossAsideState, new GirlTossAsideState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_stowState, new GirlStowState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_pullAdzeState, new GirlPullAdzeState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_removeAdzeState, new GirlRemoveAdzeState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_resetSnareState, new GirlResetSnareState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_openCageState, new GirlOpenCageState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_lightLampState, new GirlLightLampState(gameObject));

			// ladders
			AddAnimationState(AnimLayerType.Main, m_ladderAttachTopState, new HumanoidLadderAttachTopState(gameObject));
			// The ladder states are mostly the shared humanoid ones; only the top detach is
			// girl-specific.
			AddAnimationState(AnimLayerType.Main, m_ladderAttachTopRevertState, new HumanoidLadderAttachTopRevertState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderAttachBottomState, new HumanoidLadderAttachBottomState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderDetachTopState, new GirlLadderDetachTopState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderDetachBottomState, new HumanoidLadderDetachState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderClimbState, new HumanoidLadderClimbState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderDescendState, new HumanoidLadderDescendState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderSlideState, new HumanoidLadderSlideState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderPanicState, new HumanoidLadderPanicState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderJumpState, new HumanoidLadderJumpState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderBraceState, new HumanoidLadderBraceState(gameObject));

			// ropes
			AddAnimationState(AnimLayerType.Main, m_ropeHorzTieOffFwd, new GirlRopeHorizontalTieOffState(gameObject));
			// Both tie-off directions use the girl's tie-off processor; the rest of the rope set
			// is humanoid.
			AddAnimationState(AnimLayerType.Main, m_ropeHorzTieOffBkwd, new GirlRopeHorizontalTieOffState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzMount, new HumanoidRopeHorizontalMountState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzMountRevert, new HumanoidRopeHorizontalMountRevertState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzTraverseFwd, new HumanoidRopeHorizontalTraversalFwdState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzTraverseBkwd, new HumanoidRopeHorizontalTraversalBkwdState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzDismount, new HumanoidHorizontalRopeDismountState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzDropFwd, new HumanoidHorizontalRopeDropState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzDropBkwd, new HumanoidHorizontalRopeDropState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzTurnFwd, new HumanoidHorizontalRopeTurnState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzTurnBkwd, new HumanoidHorizontalRopeTurnState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeVertMountBottom, new HumanoidVerticalRopeMountState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeVertMountTop, new HumanoidVerticalRopeMountTopState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeVertClimb, new HumanoidVerticalRopeClimbState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeVertDescend, new HumanoidVerticalRopeDescendState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeVertDismountBottom, new HumanoidVerticalRopeDismountState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeVertDismountTop, new HumanoidVerticalRopeDismountState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeVertJumpOff, new HumanoidVerticalRopeJumpOffState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeVertSwing, new HumanoidVerticalRopeSwingState(gameObject));

			// bola
			AddAnimationState(AnimLayerType.Main, m_bolaDeploy, new HumanoidBolaDeployState(gameObject));
			// Bola deploy, aim and throw use the shared humanoid processors.
			AddAnimationState(AnimLayerType.Main, m_bolaAim, new HumanoidBolaAimState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_bolaThrow, new HumanoidBolaThrowState(gameObject));

			// boats
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_boatIdleState, new PlayerBoatIdleState(gameObject));
			// The paddle and rowing states are the girl's own; idle, dive and climb are shared
			// player boat processors.
			AddAnimationState(AnimLayerType.Main, s_boatingPaddleState, new GirlBoatingPaddleState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_rowingIdleState, new GirlRowingIdleState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_rowingPreStrokeIdleState, new GirlRowingPreStrokeIdleState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_rowingStrokeForwardState, new GirlRowingStrokeForwardState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_rowingStrokeReverseState, new GirlRowingStrokeReverseState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_rowingPostStrokeIdleState, new GirlRowingPostStrokeIdleState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_rowingReturnState, new GirlRowingReturnState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_boatDiveTipState, new PlayerBoatingDiveTipState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_boatDiveSideState, new PlayerBoatingDiveSideState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_boatClimbTipState, new PlayerBoatingClimbTipState(gameObject));
			AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_boatClimbSideState, new PlayerBoatingClimbSideState(gameObject));

			// flight
			AddAnimationState(AnimLayerType.Main, s_flightTakeOffState, new FlightTakeOffState(gameObject));
			// Flight states are always registered on the Main layer, whatever the value of
			// m_canFly.
			AddAnimationState(AnimLayerType.Main, s_flightFlapState, new FlightFlapAnimState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_flightGlideState, new FlightGlideAnimState(gameObject));
			AddAnimationState(AnimLayerType.Main, s_flightTouchDownState, new FlightTouchDownState(gameObject));
		}

		// Fidget Animation Layer
		if (m_animFSMs.Count > 1)
		{
			// The Fidget layer is filled only when the animator has at least two state machines.
			// Its states, including petting and cover, run beside the Main layer.
			AddAnimationState(AnimLayerType.Fidget, m_fidgetEntryState, new CharacterFidgetEntryState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, m_fidget1State, new CharacterFidgetState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, m_fidget2State, new CharacterFidgetState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, m_fidget3State, new CharacterFidgetState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, m_fidget4State, new CharacterFidgetState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, m_fidget5State, new CharacterFidgetState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, PlayerSharedAnimation.s_fidgetPetBeckonState, new GirlPettingBeckonFidgetState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, PlayerSharedAnimation.s_fidgetPettingState, new GirlPettingFidgetState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, PlayerSharedAnimation.s_fidgetSimplePettingState, new GirlSimplePettingFidgetState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, PlayerSharedAnimation.s_fidgetReachOutState, new GirlReachOutFidgetState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, PlayerSharedAnimation.s_fidgetHoodieWaitState, new GirlHoodieWaitingFidgetState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, PlayerSharedAnimation.s_fidgetHoodieSurpriseState, new GirlHoodieSurpriseFidgetState(gameObject));
			// IsInCoverState counts only the cover state and cover idle, not the cover rise.
			AddAnimationState(AnimLayerType.Fidget, PlayerSharedAnimation.s_fidgetCoverState, new GirlTakeCoverState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, PlayerSharedAnimation.s_fidgetCoverIdleState, new GirlWindCoverState(gameObject));
			AddAnimationState(AnimLayerType.Fidget, PlayerSharedAnimation.s_fidgetCoverRiseState, new GirlTakeCoverRiseState(gameObject));
		}

		// Wind Anytime Animation Layer
		if (m_animFSMs.Count > 2)
		{
			// The Wind layer is filled only when the animator has a third state machine. Headwind
			// and tailwind share the same processor class.
			AddAnimationState(AnimLayerType.Wind, s_windEntryState, new GirlWindEntryState(gameObject));
			AddAnimationState(AnimLayerType.Wind, s_headwindState, new GirlWindAnytimeState(gameObject));
			AddAnimationState(AnimLayerType.Wind, s_tailwindState, new GirlWindAnytimeState(gameObject));
		}

		// An optional component that adds its dialog states to this controller. It runs whatever
		// the number of state machines.
		PlayerDialogAnimations anims = GetComponent<PlayerDialogAnimations>();
		if (anims)
		{
			anims.AddAnimationStates(this);
		}
	}

	/// <summary>
	/// A virtual hook so a subclass can bind a different idle processor to m_idleState.
	/// </summary>
	protected virtual void CreateIdleState()
	{
		AddAnimationState(AnimLayerType.Main, m_idleState, new GirlIdleState(gameObject));
	}

	/// <summary>
	/// Registers the water states on the Main layer; the stun recovery state gets a plain
	/// CharacterAnimState processor.
	/// </summary>
	protected virtual void CreateSwimStates()
	{
		AddAnimationState(AnimLayerType.Main, m_treadWaterState, new CharacterTreadWaterState(gameObject));
		AddAnimationState(AnimLayerType.Main, m_treadToSwimState, new CharacterTreadToSwimState(gameObject));
		AddAnimationState(AnimLayerType.Main, m_swimIdleState, new CharacterSwimIdleState(gameObject));
		AddAnimationState(AnimLayerType.Main, m_swimBubbleIdleState, new CharacterBubbleIdleState(gameObject));
		AddAnimationState(AnimLayerType.Main, m_swimState, new CharacterSwimState(gameObject));
		AddAnimationState(AnimLayerType.Main, m_swimBurstState, new CharacterSwimBurstState(gameObject));
		AddAnimationState(AnimLayerType.Main, m_swimStunnedState, new CharacterSwimStunnedState(gameObject));
		AddAnimationState(AnimLayerType.Main, m_swimStunnedIdleState, new CharacterSwimStunnedIdleState(gameObject));
		AddAnimationState(AnimLayerType.Main, m_swimStunRecoveryState, new CharacterAnimState(gameObject));
		AddAnimationState(AnimLayerType.Main, m_swimDrownState, new CharacterSwimDrownState(gameObject));
		AddAnimationState(AnimLayerType.Main, PlayerSharedAnimation.s_driftState, new PlayerDriftState(gameObject));
		AddAnimationState(AnimLayerType.Main, m_swimCurrentRidingState, new CharacterCurrentRidingState(gameObject));
	}

	/// <summary>
	/// True when the Fidget layer is in the cover state or the cover idle. It is false during the
	/// cover rise.
	/// </summary>
	public bool IsInCoverState()
	{
		return IsInLayerState(AnimLayerType.Fidget, PlayerSharedAnimation.s_fidgetCoverState)
			|| IsInLayerState(AnimLayerType.Fidget, PlayerSharedAnimation.s_fidgetCoverIdleState);
	}

	/// <summary>
	/// Checks the Main layer. It is false once the rise state starts, even though the girl is still
	/// on the grab.
	/// </summary>
	public bool IsInWindGrabState()
	{
		return IsInLayerState(AnimLayerType.Main, s_windGrabState) || IsInLayerState(AnimLayerType.Main, s_windGrabIdleState);
	}

	/// <summary>
	/// Covers drowning both on land and while swimming.
	/// </summary>
	public bool IsInDrownState()
	{
		return IsInLayerState(AnimLayerType.Main, m_drownState) || IsInLayerState(AnimLayerType.Main, m_swimDrownState);
	}

	/// <summary>
	/// Casts the enum straight to an animator layer index, so AnimLayerType values must follow the
	/// animator's layer order. A missing animator or an absent layer returns false instead of
	/// raising an error.
	/// </summary>
	private bool IsInLayerState(AnimLayerType layer, int stateHash)
	{
		int index = (int)layer;
		if (m_anim == null || index >= m_anim.layerCount)
		{
			return false;
		}
		// During a transition the current state is still the source state, so the target reads
		// false until the transition ends.
		return m_anim.GetCurrentAnimatorStateInfo(index).nameHash == stateHash;
	}
	#endregion

	#region Input Proxy
	/// <summary>
	/// The controller the girl is played with when no AI drives her.
	/// </summary>
	protected virtual int DefaultControllerIdx
	{
		// The int passed to SetPlayerInputProxy; a subclass can return another InputProxyType.
		get { return (int)InputProxyType.Player; }
	}

	/// <summary>
	/// Gives the girl her input at start.
	/// </summary>
	protected virtual void SetInputProxy()
	{
		// An override point in Start; by default it only builds the default proxy.
		CreateInputProxy();
	}

	protected virtual void CreateInputProxy()
	{
		if (m_inputProxy != null)
		{ // already set, don't mess it up
			return;
		}

		// Gives the girl the player proxy chosen by DefaultControllerIdx.
		SetPlayerInputProxy(DefaultControllerIdx);
	}

	/// <summary>
	/// Caches the companion AI and switches it off without touching the input proxy. m_ai stays
	/// null if the component is missing.
	/// </summary>
	public override void SetupAI()
	{
		m_ai = GetComponent<GirlCompanionAI>();
		if (m_ai != null)
		{
			m_ai.AIEnabled = false;
		}
	}

	/// <summary>
	/// Looks the AI up if SetupAI has not run, and does nothing if there is none. Enabling makes
	/// the AI the input proxy; disabling only turns the AI off and leaves m_inputProxy as it was.
	/// </summary>
	public override void EnableAIInputProxy(bool enable)
	{
		if (m_ai == null)
		{
			m_ai = GetComponent<GirlCompanionAI>();
			if (m_ai == null)
			{
				return;
			}
		}

		if (enable)
		{
			m_inputProxy = m_ai;
		}
		m_ai.AIEnabled = enable;
	}

	/// <summary>
	/// There is no lazy lookup here, so this does nothing until SetupAI or EnableAIInputProxy has
	/// found the AI. Enabling does not reassign the proxy.
	/// </summary>
	public override void EnableAI(bool enable)
	{
		if (m_ai == null)
		{
			return;
		}

		if (!enable)
		{ // AI has been stashed, set the input proxy to nothing
			// A new CriticalPlayerAnimInputProxy is created on every disable call.
			m_inputProxy = new CriticalPlayerAnimInputProxy(this);
		}
		m_ai.AIEnabled = enable;
	}
	#endregion

	#region Interaction
	/// <summary>
	/// Null when the controller has no interaction component or nothing is being interacted with.
	/// </summary>
	public GameObject CurrentInteractiveObject
	{
		get { return m_interaction != null ? m_interaction.CurrentInteractiveObject : null; }
	}

	/// <summary>
	/// The point the girl points the companion to when she issues a command (none: no command can be issued).
	/// </summary>
	public Transform IssueCommandPoint { get; set; }

	/// <summary>
	/// Sets the Command flag and then notifies listeners. The flag is never cleared in this class.
	/// </summary>
	public void StartCommandGesture()
	{
		SetAnimFlag(PARAM_COMMAND, true);

		if (CommandIssued != null)
		{
			CommandIssued(this, GameEventManager.DefaultGameEventArgs);
		}
	}

	/// <summary>
	/// Safe to call when no push or pull is active; it only ends one that is running.
	/// </summary>
	public void EndPushPull()
	{
		if (m_pushPull != null && m_pushPull.IsActive)
		{
			m_pushPull.End();
		}
	}

	/// <summary>
	/// True when the girl turns her hands toward the ladder in reach.
	/// </summary>
	public bool IKInterestPoint { get; set; }

	/// <summary>
	/// Set every frame a cutscene places the girl's hands: the manual positions and weights are applied on the next IK pass.
	/// </summary>
	public bool DoManualHandIK { get; set; }
	/// <summary>
	/// Read only on a frame when DoManualHandIK is true; otherwise they keep their last values.
	/// </summary>
	public Vector3 ManualHandIKPositionLeft { get; set; }
	public Vector3 ManualHandIKPositionRight { get; set; }
	public float ManualHandIKWeightLeft { get; set; }
	public float ManualHandIKWeightRight { get; set; }

	/// <summary>
	/// Base IK runs first, then manual hand IK takes precedence over the ladder hand. Only position
	/// goals are set, never rotation.
	/// </summary>
	public override void OnAnimatorIK(int layerIndex)
	{
		base.OnAnimatorIK(layerIndex);

		if (!m_anim)
		{
			return;
		}

		if (DoManualHandIK)
		{
			m_anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, ManualHandIKWeightLeft);
			m_anim.SetIKPosition(AvatarIKGoal.LeftHand, ManualHandIKPositionLeft);
			m_anim.SetIKPositionWeight(AvatarIKGoal.RightHand, ManualHandIKWeightRight);
			m_anim.SetIKPosition(AvatarIKGoal.RightHand, ManualHandIKPositionRight);
			// Cleared right after use, so the values apply once. If several layers have an IK
			// pass, only the first OnAnimatorIK call in a frame applies them.
			DoManualHandIK = false;
		}
		else if (IKInterestPoint && LadderMountObject != null)
		{
			// The weight comes from an animator float, so the clip's curve fades the right hand
			// onto and off the ladder mount point.
			float weight = m_anim.GetFloat(PARAM_RIGHT_HAND_IK_WEIGHT);
			m_anim.SetIKPositionWeight(AvatarIKGoal.RightHand, weight);
			m_anim.SetIKPosition(AvatarIKGoal.RightHand, LadderMountObject.position);
		}
	}
	#endregion

	#region Carrying
	/// <summary>
	/// Cleared in Start; the carry states set it.
	/// </summary>
	public bool IsCarrying { get; set; }

	/// <summary>
	/// How the carried object was last let go of.
	/// </summary>
	public LiftCarryBehavior.EventType LiftCarryEventType { get; set; }

	/// <summary>
	/// How far the carried object is pulled in toward the girl so that it stays out of the walls ahead (0 or less).
	/// </summary>
	public float CarryOffsetAdjust { get; set; }

	/// <summary>
	/// Keeps the carried object out of the geometry ahead of the girl.
	/// </summary>
	public void DoCarryCharacterCollision()
	{
		// Casts forward from the capsule center, ignoring characters, over radius plus clearance.
		// For example, with radius 0.3 and clearance 0.6 and a hit at 0.5, adjust is 0.5 - 0.9 =
		// -0.4. With no hit the target is 0 and the offset eases back.
		float adjust = 0f;
		RaycastHit hit;
		Ray ray = new Ray(CharacterCapsuleCenterPoint, transform.forward);
		if (Physics.Raycast(ray, out hit, m_charCtrl.radius + m_carryClearance, PhysicsUtils.IgnoreCharactersMask))
		{
			adjust = hit.distance - (m_charCtrl.radius + m_carryClearance);
		}

		// Mathf.Lerp clamps its factor, so a frame longer than 1/m_carryAdjustSpeed (0.125 s at 8)
		// jumps straight to the target.
		CarryOffsetAdjust = Mathf.Lerp(CarryOffsetAdjust, adjust, Time.deltaTime * m_carryAdjustSpeed);
	}
	#endregion

	#region Boating
	/// <summary>
	/// Puts the oar away once the girl is no longer on a boat.
	/// </summary>
	public void CheckOarDeployment()
	{
		// Only ever clears the oar and "Paddle" flags, when the girl is off a boat or swimming.
		// Setting them is done elsewhere.
		if (!IsOnABoat || IsSwimming)
		{
			SetAnimFlag(PARAM_HOLDING_OAR, false);
			SetAnimFlag("Paddle", false);
		}
	}
	#endregion

	#region Wind
	/// <summary>
	/// Set once the wind grab has spun the girl around (so the spin plays once per grab).
	/// </summary>
	public bool WindGrabSpun { get; set; }

	/// <summary>
	/// Does nothing without a WindGrabObject. The target keeps the girl's own height, so only
	/// horizontal position is eased, and it writes the transform directly.
	/// </summary>
	public void MatchWindGrabTarget()
	{
		if (WindGrabObject == null)
		{
			return;
		}

		Vector3 target = WindGrabObject.position;
		target.y = transform.position.y;
		transform.position = Vector3.Lerp(transform.position, target, m_windGrabMatchSpeed * Time.deltaTime);
	}
	#endregion

	#region Flight
	/// <summary>
	/// Setting it to true only stores the flag. Setting it to false also refills the flaps and
	/// drops the pitch override, but leaves CurrentFlightPitchSpeed as it was.
	/// </summary>
	public virtual bool IsFlying
	{
		get { return m_isFlying; }
		set
		{
			m_isFlying = value;
			if (!m_isFlying)
			{
				// touched down: rested and back to the tuned pitch speed
				CurrentFlap = 0;
				OverrideFlightPitchSpeed = -1f;
			}
		}
	}

	/// <summary>
	/// Flaps made since taking off.
	/// </summary>
	public int CurrentFlap { get; set; }

	/// <summary>
	/// With m_maxFlaps at 3, flaps are allowed while CurrentFlap is 0, 1 or 2 and refused at 3.
	/// </summary>
	public bool CanFlap
	{
		get { return CurrentFlap < m_maxFlaps; }
	}

	/// <summary>
	/// How tired the wings are, 0 to 1 (1 once every flap is spent).
	/// </summary>
	public float ExhaustionLevel
	{
		// The guard avoids dividing by zero when there are no flaps. The clamp holds the value at
		// 1 if CurrentFlap goes past the maximum. For example, 2 of 3 flaps gives about 0.67.
		get { return m_maxFlaps > 0 ? Mathf.Clamp01((float)CurrentFlap / m_maxFlaps) : 1f; }
	}

	/// <summary>
	/// A pitch speed that wins over CurrentFlightPitchSpeed while flying; negative for none.
	/// </summary>
	public float OverrideFlightPitchSpeed { get; set; }

	/// <summary>
	/// Set from m_flightPitchSpeed in Start; used whenever there is no non-negative override.
	/// </summary>
	public float CurrentFlightPitchSpeed { get; set; }

	/// <summary>
	/// Moves the girl along her flight: forward as she swims, lifted while flapping and sinking while gliding.
	/// </summary>
	public void UpdateFlightPath(bool flapping)
	{
		// Swim supplies the horizontal motion, then vertical motion is added to the accumulated
		// motion.
		Swim();

		// With lift 3 and exhaustion 2/3, flapping gives 3 × (1 - 0.33) = 2 per second, and 1.5
		// when fully exhausted. Gliding gives -m_glideSinkSpeed.
		float lift = flapping ? m_flapLift * (1f - ExhaustionLevel * 0.5f) : -m_glideSinkSpeed;
		AddAccumulatedMotion(Vector3.up * lift * Time.deltaTime);
	}

	/// <summary>
	/// Pitches the body toward the direction of flight.
	/// </summary>
	public void AdjustFlightPitch()
	{
		// The heading is the smoothed velocity with z removed, so the pitch follows motion in the
		// x-y plane.
		Vector3 heading = m_velocity.GetSmoothedVelocity();
		heading.z = 0f;
		// Below the dead zone the rotation is left alone, which avoids LookRotation on a near-zero
		// vector.
		if (heading.sqrMagnitude < DEADZONE_H * DEADZONE_H)
		{
			return;
		}

		// An override of exactly 0 freezes the pitch; -1 falls back to CurrentFlightPitchSpeed.
		float pitchSpeed = OverrideFlightPitchSpeed >= 0f ? OverrideFlightPitchSpeed : CurrentFlightPitchSpeed;
		Quaternion desired = Quaternion.LookRotation(heading.normalized, Vector3.up);
		// At a pitch speed of 3 and 60 fps, each frame turns about 0.05 of the remaining angle.
		transform.rotation = Quaternion.Slerp(transform.rotation, desired, pitchSpeed * Time.deltaTime);
	}
	#endregion
}
