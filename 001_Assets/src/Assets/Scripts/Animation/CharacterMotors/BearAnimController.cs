/*
 * Drives a bear character's Animator by attaching a handler object to each named animation state.
 * The handlers reset one-shot flags and reconfigure the character controller as states begin and
 * end. Start creates two timers, enables the BearAI component and registers the curve event names.
 * CreateAnimStates maps state hashes to handlers on the main layer and, when a second FSM exists,
 * on the fidget layer. Each Update, the AI becomes the input proxy if none is set yet. The state
 * classes call back into the controller to run the menace-kill and stun timers, pick random menace
 * and attack styles, and turn off gravity and ground snapping while swimming.
 */
using System;
using UnityEngine;

public class BearAnimController : QuadrupedAnimController
{
	// moves
	public const string PARAM_INTRO_ROAR = "IntroRoar";
	/// <summary>
	/// Animator parameter names. Each must match a parameter in the Animator controller exactly, or
	/// the SetAnimFlag, SetFloat and SetInteger calls below have no effect.
	/// </summary>
	public const string PARAM_IMPACT = "Impact";
	public const string PARAM_STUNNED = "Stunned";
	public const string PARAM_MENACE_CROUCH = "MenaceCrouch";
	public const string PARAM_MENACE_STAND = "MenaceStand";
	public const string PARAM_MENACE_STYLE = "MenaceStyle";
	public const string PARAM_ANGRY_TURN = "AngryTurn";
	public const string PARAM_STAND_ROAR = "StandRoar";
	public const string PARAM_WATER_SHAKE_LIGHT = "WaterShakeLight";
	public const string PARAM_WATER_SHAKE_HEAVY = "WaterShakeHeavy";
	public const string PARAM_SWIM_DIVE = "Dive";
	public const string PARAM_BRACE_LONG = "BraceLong";
	public const string PARAM_CHASE_START = "ChaseStart";
	public const string PARAM_ATTACK_STYLE = "AttackStyle";
	public const string PARAM_LOOK_BACK = "LookBack";
	public const string PARAM_MENACE_KILL = "MenaceKill";
	public const string PARAM_SLOPPY_LANDING = "SloppyLanding";
	public const string PARAM_ADDITIONAL_FALL = "AdditionalFall";
	public const string PARAM_ROAR_TURN = "RoarTurn";

	// iceBridge
	public const string PARAM_BRIDGE_ROAR = "IceBridgeRoar";
	public const string PARAM_BRIDGE_STOP = "IceBridgeStop";

	/// <summary>
	/// Float written by BlendLedgeLand as the horizontal distance to the hang point, divided by
	/// m_ledgeBlendDistance.
	/// </summary>
	public const string PARAM_LEDGE_DISTANCE = "LedgeDistance";
    public const string PARAM_VARIABLE_ATTACK = "VariableAttack";
	public const string PARAM_VAR_ATTACK_DIST = "VariableAttackDist";
	public const string PARAM_LEDGE_VERT_APPROACH = "LedgeVerticalApproach";

	// events
	public const string EVENT_ROAR = "EventRoar";
	/// <summary>
	/// Curve event names that Start registers through AddCurveEventListener; they must match the
	/// event curve names on the clips.
	/// </summary>
	public const string EVENT_SHAKE = "EventShake";
	public const string EVENT_SWIPE = "EventSwipe";
	public const string EVENT_BITE = "EventBite";
	public const string EVENT_VOCAL_GRUNT = "EventVocalGrunt";
	public const string EVENT_GROUND_SLAM = "EventGroundSlam";
	public const string EVENT_COMBAT_TURN = "EventRoarTurn";

	/// <summary>
	/// Hashes of "SubMachine.State" names, computed once when the class loads. They are the keys
	/// under which CreateAnimStates registers handlers, so a name that differs from the Animator's
	/// state leaves that state without its handler.
	/// </summary>
	public static readonly int m_treadIdleState = Animator.StringToHash("Swimming.TreadIdle");
	public static readonly int m_turnSwimLState = Animator.StringToHash("Swimming.SwimTurn180L");
	public static readonly int m_turnSwimRState = Animator.StringToHash("Swimming.SwimTurn180R");
	public static readonly int m_swimDiveState = Animator.StringToHash("Swimming.SwimDive");
	/// <summary>
	/// Exclusive upper bound for RandomizeMenace when crouching, giving styles 0 to 2 for the three
	/// MenaceCrouch states.
	/// </summary>
	public const int NUM_CROUCH_MENACE = 3;
	public static readonly int m_menaceCrouch1State = Animator.StringToHash("CombatCrouching.MenaceCrouch1");
	public static readonly int m_menaceCrouch2State = Animator.StringToHash("CombatCrouching.MenaceCrouch2");
	public static readonly int m_menaceCrouch3State = Animator.StringToHash("CombatCrouching.MenaceCrouch3");
	/// <summary>
	/// Exclusive upper bound for RandomizeMenace when standing, giving styles 0 to 2 for the three
	/// MenaceStand states.
	/// </summary>
	public const int NUM_STAND_MENACE = 3;
	public static readonly int m_rearUpState = Animator.StringToHash("CombatStanding.RearUp");
	public static readonly int m_rearDownState = Animator.StringToHash("CombatStanding.RearDown");
	public static readonly int m_menaceStand1State = Animator.StringToHash("CombatStanding.MenaceStand1");
	public static readonly int m_menaceStand2State = Animator.StringToHash("CombatStanding.MenaceStand2");
	public static readonly int m_menaceStand3State = Animator.StringToHash("CombatStanding.MenaceStand3");
	public static readonly int m_menaceStandKillState = Animator.StringToHash("CombatStanding.MenaceStandKill");
	public static readonly int m_impactState = Animator.StringToHash("Stun.Impact");
	public static readonly int m_stunnedState = Animator.StringToHash("Stun.Stunned");
	public static readonly int m_stunRecoverState = Animator.StringToHash("Stun.StunRecover");
	public static readonly int m_recoilState = Animator.StringToHash("Head.Recoil");
	public static readonly int m_heavyRecoilState = Animator.StringToHash("Head.RecoilHeavy");
	public static readonly int m_noRecoilState = Animator.StringToHash("Head.NoRecoil");
	public static readonly int m_angryTurnState = Animator.StringToHash("CombatCrouching.AngryTurnL");
	public static readonly int m_deathState = Animator.StringToHash("Combat.Death");
	public static readonly int m_standRoarState = Animator.StringToHash("Specialized.StandRoar");
	public static readonly int m_waterShakeLightState = Animator.StringToHash("Specialized.WaterShakeLight");
	public static readonly int m_waterShakeHeavyState = Animator.StringToHash("Specialized.WaterShakeHeavy");
	/// <summary>
	/// Exclusive upper bound for RandomizeAttack, giving styles 0 to 2, one for each of AttackBoth,
	/// AttackLeft and AttackRight.
	/// </summary>
	public const int NUM_ATTACKS = 3;
	public static readonly int m_swimAttackState = Animator.StringToHash("Combat.SwimAttack");
	public static readonly int m_braceLongState = Animator.StringToHash("Specialized.BraceLong");
	public static readonly int m_braceLoopState = Animator.StringToHash("Specialized.BraceLoop");
	public static readonly int m_chaseStartState = Animator.StringToHash("Specialized.ChaseStart");
	public static readonly int m_attackBothState = Animator.StringToHash("Combat.AttackBoth");
	public static readonly int m_attackLeftState = Animator.StringToHash("Combat.AttackLeft");
	public static readonly int m_attackRightState = Animator.StringToHash("Combat.AttackRight");
	public static readonly int m_lookBackIntroState = Animator.StringToHash("CombatStanding.LookBackIntro");
	public static readonly int m_lookBackIdleState = Animator.StringToHash("CombatStanding.LookBackIdle");
	public static readonly int m_lookBackOutroState = Animator.StringToHash("CombatStanding.LookBackOutro");
	public static readonly int m_roarTurnState = Animator.StringToHash("CombatStanding.RoarTurnR");
    public static readonly int m_iceBridgeStopState = Animator.StringToHash("IceBridge.IceBridgeStop");
    public static readonly int m_iceBridgeIdleState = Animator.StringToHash("IceBridge.IceBridgeIdle");
    public static readonly int m_iceBridgeRoarState = Animator.StringToHash("IceBridge.IceBridgeRoar");
    public static readonly int m_introRoarState = Animator.StringToHash("Specialized.IntroRoar");

    public static readonly int m_variableAttackState = Animator.StringToHash("Combat.VariableAttack");

	[AnimCtrlField(AnimCtrlFieldType.Jumping)]
	public float m_additionalFallStart = -0.6f;

	[AnimCtrlField(AnimCtrlFieldType.Jumping)]
	public float m_additionalFallMaxBlend = 0.5f;

	[AnimCtrlField(AnimCtrlFieldType.Ledge)]
	public float m_ledgeBlendDistance = 2.5f;

	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public float m_impactStunnedTime = 3.0f;
	
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public float m_menaceTimeToKill = 30.0f;

	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public float m_roarTurnPct = 0.55f;

	private BearAI m_ai;
	private Timer m_impactStunTimer;
	private Timer m_menaceKillTimer;
	
	/// <summary>
	/// Keeps ManageTrajectory from re-rolling AdditionalFall on later frames of the same jump; the
	/// StartPitchVelocityY setter clears it.
	/// </summary>
	bool m_additionalLandSet = false;
	
	/// <summary>
	/// Read by BearLookBackOutroState.OnUpdate to decide whether to apply the roar turn; Start
	/// clears it.
	/// </summary>
	public bool DoingBearTurn { get; set; }
	
	protected override void Start()
	{
		// The timers are created before base.Start, so they exist before any state handler can
		// call the timer methods.
		m_impactStunTimer = new Timer();
		m_menaceKillTimer = new Timer();

		DoingBearTurn = false;

        base.Start();
        // The AI is looked up after base.Start. When the component is missing, m_ai stays null and
        // is not enabled.
        m_ai = GetComponent<BearAI>();
        if (m_ai)
        {
            m_ai.AIEnabled = true;
        }

		// Gives the Animator layer at index 1 full weight.
		SetLayerWeight(1, 1.0f);
		// Registers each curve event name so the base controller dispatches that event when the
		// curve fires.
		AddCurveEventListener(EVENT_VOCAL_GRUNT);
		AddCurveEventListener(EVENT_ROAR);
		AddCurveEventListener(EVENT_SHAKE);
		AddCurveEventListener(EVENT_SWIPE);
        AddCurveEventListener(EVENT_BITE);
		AddCurveEventListener(EVENT_GROUND_SLAM);
		AddCurveEventListener(EVENT_COMBAT_TURN);
	}
	
	protected override void CreateAnimStates()
	{
		// Registers nothing unless at least one FSM exists. Each hash gets its own handler
		// instance, even when several hashes share a handler class.
		if (m_animFSMs.Count > 0)
		{
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_idleState, new BearIdleState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_motionState, new BearMotionState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_turnLState, new QuadrupedTurnState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_turnRState, new QuadrupedTurnState(this.gameObject));

			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_slideState, new QuadrupedSlideState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_jumpStartState, new BearJumpStartState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_jumpFallState, new CharacterJumpFallState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_jumpLandState, new QuadrupedJumpLandState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_ledgeReachState, new CharacterLedgeReachState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_ledgeHangState, new QuadrupedLedgeHangState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_ledgeDangleState, new CharacterLedgeDangleState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_ledgePullUpState, new BearLedgePullUpState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_ledgeLandState, new BearLedgeLandState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_treadWaterState, new BearTreadWaterState(this.gameObject));

			// Swimming
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_treadIdleState, new BearTreadWaterState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_turnSwimLState, new BearSwimTurnState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_turnSwimRState, new BearSwimTurnState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_swimDiveState, new BearSwimDiveState(this.gameObject));

			// Attacks
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_attackBothState, new BearAttackState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_attackLeftState, new BearAttackState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_attackRightState, new BearAttackState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, QuadrupedAnimController.m_goreState, new QuadrupedGoreState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_swimAttackState, new BearSwimAttackState(this.gameObject));
			
			// Menace
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_menaceCrouch1State, new BearMenaceState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_menaceCrouch2State, new BearMenaceState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_menaceCrouch3State, new BearMenaceState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_rearUpState, new BearMenaceState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_rearDownState, new BearAngryRearDownState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_menaceStand1State, new BearMenaceState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_menaceStand2State, new BearMenaceState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_menaceStand3State, new BearMenaceState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_menaceStandKillState, new BearMenaceKillState(this.gameObject));
			
			// Knockdown
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_impactState, new BearImpactState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_stunnedState, new BearStunnedState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_stunRecoverState, new BearStunRecoverState(this.gameObject));

			// Misc
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_angryTurnState, new BearAngryTurnState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_deathState, new BearDeathState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, CharacterAnimBase.m_braceState, new CharacterBraceState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_braceLongState, new BearBraceLongState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_braceLoopState, new BearBraceLongState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, BearAnimController.m_standRoarState, new BearStandRoarState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, BearAnimController.m_waterShakeLightState, new BearWaterShakeState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_waterShakeHeavyState, new BearWaterShakeState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_chaseStartState, new BearChaseStartState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_lookBackIntroState, new BearLookBackState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_lookBackIdleState, new BearLookBackState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_lookBackOutroState, new BearLookBackOutroState(this.gameObject));
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_roarTurnState, new BearCombatTurnState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, BearAnimController.m_introRoarState, new BearIntroRoarState(this.gameObject));

            AddAnimationState(AnimLayerType.Main, BearAnimController.m_variableAttackState, new BearVariableAttackState(this.gameObject));

			// IceBridge Gameplay animations
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_iceBridgeStopState, new BearIceBridgeStopState(this.gameObject));
			// IceBridgeIdle gets a plain BearAnimState and so adds no behaviour beyond the base
			// state.
			AddAnimationState(AnimLayerType.Main, BearAnimController.m_iceBridgeIdleState, new BearAnimState(this.gameObject));
            AddAnimationState(AnimLayerType.Main, BearAnimController.m_iceBridgeRoarState, new BearIceBridgeRoarState(this.gameObject));
			
			//-------------- Sub-Layer Animations
			if (m_animFSMs.Count > 1)
			{
				AddAnimationState(AnimLayerType.Fidget, BearAnimController.m_recoilState, new BearRecoilState(this.gameObject));
				AddAnimationState(AnimLayerType.Fidget, BearAnimController.m_heavyRecoilState, new BearRecoilState(this.gameObject));
				AddAnimationState(AnimLayerType.Fidget, BearAnimController.m_noRecoilState, new BearNoRecoilState(this.gameObject));
			}
		}
	}
	
	protected override void Update()
	{
		// Runs before base.Update so the AI can act as the input proxy on the first frame it is
		// available.
		CreateInputProxy();
		base.Update();
	}
	
	protected void CreateInputProxy()
	{
		// An existing proxy, such as one set by SetPlayerInputProxy, is never replaced. While m_ai
		// is null the proxy stays null and this runs again every frame.
		if (m_inputProxy != null) return;
		
		m_inputProxy = m_ai;
	}
	
	public override void SetPlayerInputProxy(int index)
	{
		base.SetPlayerInputProxy(index);
		// Disables the AI after the base sets up player input, so the AI stops running its logic.
		m_ai.AIEnabled = false;
	}
	
	public override void OnTurnComplete()
	{
		base.OnTurnComplete();
		// Tells the AI the turn has finished, after the base has handled its own completion.
		m_ai.OnTurnComplete();
	}
	
	public override void ManageTrajectory(bool forwardJump = true)
	{
		base.ManageTrajectory(forwardJump);
		// Fires once per jump, when the bear is not landing and the Y velocity parameter is below
		// m_additionalFallStart. For example, at -0.8 against -0.6 a value from 0 to 0.5 is
		// stored; the flag then blocks later frames.
		if (!IsLanding && !m_additionalLandSet && m_anim.GetFloat(PARAM_JUMP_VELOCITY_Y) < m_additionalFallStart)
		{
			m_additionalLandSet = true;
			m_anim.SetFloat(PARAM_ADDITIONAL_FALL, UnityEngine.Random.Range(0.0f, m_additionalFallMaxBlend));
		}
	}
	/// <summary>
	/// Every assignment also re-arms the AdditionalFall roll and zeroes the parameter, so each new
	/// jump starts without the extra fall blend.
	/// </summary>
	public override float StartPitchVelocityY { 
		get { return base.StartPitchVelocityY; }
		set
		{
			base.StartPitchVelocityY = value;
			m_additionalLandSet = false;
			m_anim.SetFloat(PARAM_ADDITIONAL_FALL, 0);
		}
	}
	
	
	// Only landing, no pulling up
	public override bool ShouldLedgeLand()
	{
		// Gives no ledge landing without an active trigger, or while a ledge landing is already in
		// progress.
		if (ActiveLedgeTrigger == null || IsLedgeLanding)
		{
			return false;
		}
		
		// Lands when the trigger accepts the bear's direction and either the trigger forces a
		// scramble, or the leading capsule is grounded while the trailing one is not.
		bool val = ActiveLedgeTrigger.CheckDirection(this) &&
			(ActiveLedgeTrigger.m_guaranteedScramble || (!m_charCtrl.LeadingCapsuleUngrounded && m_charCtrl.TrailingUngrounded));
		if (val)
		{
			// On success the hang target is set as a side effect, so callers must only call this
			// when they act on a true result.
			HangTargetObject = ActiveLedgeTrigger.m_hangPosition;
		}
		return val;
	}
	
	public void BlendLedgeLand()
	{
		if (ActiveLedgeTrigger == null)
		{
			return;
		}
		Vector3 origin = m_charCtrl.TrailingRay.origin;
		Vector3 diff = origin - ActiveLedgeTrigger.m_hangPosition.position;
		// Uses only the x distance between the trailing ray origin and the hang point. The value
		// is not clamped: a gap of 5 with the default 2.5 gives 2.0.
		m_anim.SetFloat(PARAM_LEDGE_DISTANCE, Mathf.Abs(diff.x)/m_ledgeBlendDistance);
	}

	protected override void OnTreadDirectionChange()
	{
		base.OnTreadDirectionChange();
	}
	
	// Menace
	
	public void StartMenaceKillTimer()
	{
		// Not restarted when already running, so moving between menace states keeps the same count
		// toward the kill.
		if (!m_menaceKillTimer.IsTiming())
		{
			m_menaceKillTimer.StartTiming();
		}
	}
	public void StopMenaceKillTimer()
	{
		m_menaceKillTimer.StopTiming();
	}
	
	public void CheckForKillTime()
	{
		// When the time has elapsed, sets MenaceKill and stops the timer so the next menace entry
		// starts counting from zero. BearMenaceKillState clears the flag again.
		if (m_menaceKillTimer.IsRunElapsed(m_menaceTimeToKill))
		{
			m_anim.SetBool(PARAM_MENACE_KILL, true);
			m_menaceKillTimer.StopTiming();
		}
	}
	
	public void RandomizeMenace()
	{
		// Uses the MenaceCrouch bool to choose which pose family's count bounds the roll. Integer
		// Random.Range excludes the maximum, so a count of 3 yields 0, 1 or 2.
		int numMenace = (m_anim.GetBool(PARAM_MENACE_CROUCH) ? NUM_CROUCH_MENACE : NUM_STAND_MENACE);
		m_anim.SetInteger(PARAM_MENACE_STYLE, UnityEngine.Random.Range(0, numMenace));
	}
	
	public void RandomizeAttack()
	{
		// Picks 0, 1 or 2 for AttackStyle, since the upper bound is excluded.
		m_anim.SetInteger(PARAM_ATTACK_STYLE, UnityEngine.Random.Range(0, NUM_ATTACKS));
	}


	
	// Knockdowns
	
	
	public void StartImpactStunTimer() { m_impactStunTimer.StartTiming(); }
	/// <summary>
	/// True once the impact timer has run for m_impactStunnedTime.
	/// </summary>
	public bool IsImpactStunComplete { get { return m_impactStunTimer.IsRunElapsed(m_impactStunnedTime); } }
	public void StopImpactStunTimer() { m_impactStunTimer.StopTiming(); }
}

// this class used for general inheritance
public class BearAnimState : CharacterAnimState
{
	/// <summary>
	/// Set by an as-cast, so it is null when the owning controller is not a BearAnimController.
	/// </summary>
	protected BearAnimController m_bearCtrl;

	public BearAnimState(GameObject obj) : base(obj)
	{
		m_bearCtrl = m_animCtrl as BearAnimController;
	}
}

public class BearIdleState : QuadrupedIdleState
{
	/// <summary>
	/// Hides the inherited member of the same name, so this class uses its own reference cast to
	/// the bear controller.
	/// </summary>
	protected new BearAnimController m_bearCtrl;
	
	public BearIdleState(GameObject obj) : base(obj)
	{
		m_bearCtrl = m_animCtrl as BearAnimController;
	}
	
	public override bool OnUpdate()
	{
		// The base result is ignored. This state always returns true and always requests a jump
		// when CanJump allows it.
		base.OnUpdate();
		
		if (m_bearCtrl.CanJump())
		{
			m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_JUMP, true);
		}

		// Facing and turn checks are skipped while blending in, so a turn is not started
		// mid-transition.
		if (!m_inTransition)
		{
            m_bearCtrl.EnsureProperFacingDirection();
            m_bearCtrl.CheckForTurn(true);
		}
		
		return true;
	}
}

public class BearMotionState : QuadrupedMotionState
{
	protected new BearAnimController m_bearCtrl;
	
	public BearMotionState(GameObject obj) : base(obj)
	{
		m_bearCtrl = m_animCtrl as BearAnimController;
	}
	
	public override bool OnUpdate()
	{
		// Stops here when the base update reports failure, skipping the jump and turn logic.
		if(!base.OnUpdate())
		{
			return false;
		}
		
		if (m_bearCtrl.CanJump())
		{
			// Records the start position only on the frame the jump flag first goes up, so later
			// frames do not move it.
			if (!m_bearCtrl.GetAnimFlag(BearAnimController.PARAM_JUMP))
			{
				m_bearCtrl.InitialJumpPosition = m_target.transform.position;
			}
			m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_JUMP, true);
			// Returns early, so no turn check runs on a frame that requests a jump.
			return true;
		}

		if (!m_inTransition)
		{
            m_bearCtrl.EnsureProperFacingDirection();
            m_bearCtrl.CheckForTurn(true);
		}
		
		return true;
		
	}
}

public class BearJumpStartState : QuadrupedJumpStartState
{
	protected new BearAnimController m_bearCtrl;
	
	public BearJumpStartState(GameObject obj) : base(obj)
	{
		m_bearCtrl = m_animCtrl as BearAnimController;
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		// Applies only a positive override, clamped to 0 to 1; for example, 1.7 becomes 1.0.
		if (m_bearCtrl.OverrideJumpHeight > 0)
		{
			m_bearCtrl.SetAnimFloat("JumpSize", Mathf.Clamp01(m_bearCtrl.OverrideJumpHeight));
		}
	}

}

// SWIMMING

public class BearTreadWaterState : BearAnimState
{
	public BearTreadWaterState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Clears the tread and drop requests so the Animator does not enter this state again.
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_SWIM_TREAD, false);	
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_SWIM_DROP, false);
		m_bearCtrl.IsSwimming = true;
		// Turns off ground snapping, gravity, sliding and the backup check, and switches off root
		// motion, so the water movement code controls position.
		m_bearCtrl.CharController.SnapToGround = false;	
		m_bearCtrl.CharController.UseGravity = false;	
		m_bearCtrl.CharController.CheckSliding = false;		
		m_bearCtrl.CharController.IgnoreBackupCheck = true;
		m_bearCtrl.RootMotionEnabled = false;
		m_bearCtrl.AllowReaching = true;
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		// Reaching is allowed again here at full entry, in addition to the enter transition.
		m_bearCtrl.AllowReaching = true;
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Passes true only once the transition is over.
		m_bearCtrl.MatchTreadTarget(!m_inTransition);
		
		if (!m_inTransition)
		{
            m_bearCtrl.EnsureProperFacingDirection();
            m_bearCtrl.CheckForTurn(true);
		}
		
		return true;
	}
	
	public override void OnExitTransition()
	{
		base.OnExitTransition();
		// Restores every setting changed on entry. BearSwimDiveState, BearSwimTurnState and
		// BearSwimAttackState make the same changes without undoing them themselves.
		m_bearCtrl.CharController.SnapToGround = true;	
		m_bearCtrl.CharController.UseGravity = true;	
		m_bearCtrl.CharController.CheckSliding = true;		
		m_bearCtrl.CharController.IgnoreBackupCheck = false;
		m_bearCtrl.RootMotionEnabled = true;
		m_bearCtrl.IsSwimming = false;
	}
	
	public override void OnExit()
	{
		base.OnExit();	
		// Clears the tread request once more when the state ends.
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_SWIM_TREAD, false);
	}
}

public class BearSwimDiveState : BearAnimState
{
	public BearSwimDiveState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Clears the dive request and applies the swimming physics settings. Unlike tread water,
		// it does not touch AllowReaching.
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_SWIM_DIVE, false);	
		m_bearCtrl.IsSwimming = true;
		m_bearCtrl.CharController.SnapToGround = false;	
		m_bearCtrl.CharController.UseGravity = false;	
		m_bearCtrl.CharController.CheckSliding = false;		
		m_bearCtrl.CharController.IgnoreBackupCheck = true;
		m_bearCtrl.RootMotionEnabled = false;
	}
}

public class BearSwimTurnState : CharacterTurnState
{
	protected new BearAnimController m_bearCtrl;
	
	public BearSwimTurnState(GameObject obj) : base(obj)
	{
		m_bearCtrl = m_animCtrl as BearAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Keeps the swimming physics during a swim turn.
		m_bearCtrl.IsSwimming = true;
		m_bearCtrl.CharController.SnapToGround = false;	
		m_bearCtrl.CharController.UseGravity = false;	
		m_bearCtrl.CharController.CheckSliding = false;		
		m_bearCtrl.CharController.IgnoreBackupCheck = true;
		m_bearCtrl.RootMotionEnabled = false;
	}
}

public class BearLedgeLandState : CharacterLedgeLandState
{
	protected new BearAnimController m_bearCtrl;
	
	public BearLedgeLandState(GameObject obj) : base(obj)
	{
		m_bearCtrl = m_animCtrl as BearAnimController;
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_SWIM_TREAD, false);	
		// Sets the LedgeDistance blend as the landing begins, based on where the bear is relative
		// to the hang point.
		m_bearCtrl.BlendLedgeLand();
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		// After the base marks the landing inactive, the bear moves along its forward axis at its
		// horizontal speed. For example, a velocity.x of -4 over a 0.02 step moves it 0.08
		// forward.
		if (!m_isActive) // after landing, move
		{
			Vector3 pos = m_bearCtrl.transform.position;
			Vector3 offset = Mathf.Abs(m_bearCtrl.Velocity.x) * Time.deltaTime * m_bearCtrl.transform.forward;
			m_bearCtrl.transform.position = pos + offset;
		}
		return true;
	}
}

public class BearLedgePullUpState : CharacterLedgePullUpState
{
	protected new BearAnimController m_bearCtrl;
	
	public BearLedgePullUpState(GameObject obj) : base(obj)
	{
		m_bearCtrl = m_animCtrl as BearAnimController;
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Clears the tread request so climbing out of water does not drop back into treading.
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_SWIM_TREAD, false);	
	}
}

// FIDGETS


public class BearRecoilState : BearAnimState
{
	public BearRecoilState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Shared by light and heavy recoil; both requests are cleared so a single hit plays one
		// recoil.
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_RECOIL_LIGHT, false);
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_RECOIL_HEAVY, false);
	}
}

public class BearNoRecoilState : BearAnimState
{
	public BearNoRecoilState(GameObject obj) : base(obj)
	{
	}
}

public class BearMenaceState : BearAnimState
{
	public BearMenaceState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Starts the kill countdown unless it is already running and stops the bear from looking
		// around while it menaces.
		m_bearCtrl.StartMenaceKillTimer();
		m_bearCtrl.ProhibitLooking = true;
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Re-rolls MenaceStyle every frame, then checks whether the kill time has passed.
		m_bearCtrl.RandomizeMenace();
		m_bearCtrl.CheckForKillTime();
		
		return true;
	}
	
	public override void OnExitTransition()
	{
		base.OnExitTransition();
		// Allows looking again. The kill timer is not stopped here.
		m_bearCtrl.ProhibitLooking = false;
	}
}

public class BearMenaceKillState : BearAnimState
{
	public BearMenaceKillState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Clears the kill request so the kill animation plays only once per request.
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_MENACE_KILL, false);
	}
}

// ATTACKS



public class BearAttackState : BearAnimState
{
	public BearAttackState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		// turn off attack flag so we don't attack again.
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_ATTACK, false);
	}
	
	public override void OnExit()
	{
		// Clearing again on exit drops any attack request raised during the attack.
		base.OnExit();
		
		// turn off attack flag so we don't attack again.
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_ATTACK, false);
	}

}

public class BearVariableAttackState : BearAttackState
{
	public BearVariableAttackState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		// The base clears Attack, and this clears the separate VariableAttack request.
		base.OnEnterTransition();
		
		// turn off attack flag so we don't attack again.
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_VARIABLE_ATTACK, false);
	}
}

public class BearSwimAttackState : BearAttackState
{
	public BearSwimAttackState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
	
		// A swim attack keeps the swimming physics settings in place.
		m_bearCtrl.IsSwimming = true;
		m_bearCtrl.CharController.SnapToGround = false;	
		m_bearCtrl.CharController.UseGravity = false;	
		m_bearCtrl.CharController.CheckSliding = false;		
		m_bearCtrl.CharController.IgnoreBackupCheck = true;
		m_bearCtrl.RootMotionEnabled = false;
	}
}

// KNOCKDOWNS

public class BearImpactState : BearAnimState
{
	public BearImpactState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Chains Impact into Stunned: the Impact request is consumed and Stunned stays set until
		// BearStunnedState's timer ends it.
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_IMPACT, false);
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_STUNNED, true);
	}
}

public class BearStunnedState : BearAnimState
{
	public BearStunnedState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Restarts the stun timer on each entry.
		m_bearCtrl.StartImpactStunTimer();
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		// Once the duration has passed, stops the timer and clears Stunned, which lets the
		// Animator leave the stun.
		if (m_bearCtrl.IsImpactStunComplete)
		{
			m_bearCtrl.StopImpactStunTimer();
			m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_STUNNED, false);
		}
		
		return true;
	}
}

public class BearStunRecoverState : BearAnimState
{
	public BearStunRecoverState(GameObject obj) : base(obj)
	{
	}
}

// MISC

public class BearAngryTurnState : QuadrupedTurnState
{
	protected new BearAnimController m_bearCtrl;
	
	public BearAngryTurnState(GameObject obj) : base(obj)
	{
		m_bearCtrl = m_animCtrl as BearAnimController;
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Forces forward facing and clears the angry-turn and both menace pose requests, so the
		// bear leaves menace after turning.
		m_bearCtrl.IsForwardDirection = true;
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_ANGRY_TURN, false);
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_MENACE_STAND, false);
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_MENACE_CROUCH, false);
	}
}

public class BearLookBackState : BearAnimState
{
	public BearLookBackState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Shared by the look-back intro and idle states; looking is disabled for their duration.
		m_bearCtrl.ProhibitLooking = true;
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Updates the collider every frame to follow the changing pose.
		m_bearCtrl.AdjustCharacterCollider();
		return true;
	}
	
	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_bearCtrl.ProhibitLooking = false;
	}
}

public class BearLookBackOutroState : BearCombatTurnState
{
	public BearLookBackOutroState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Turns around the transform rather than the capsule centre, and resets the accumulated
		// turn so this outro starts from zero.
		m_bearCtrl.TurnAroundCapsuleCenter = false;
		m_bearCtrl.ResetCumulativeTurn();
	}
	
	public override bool OnUpdate()
	{
		// The base OnUpdate is not called. While DoingBearTurn is set, the bear turns about its
		// own up axis by m_roarTurnPct each frame.
		if (m_bearCtrl.DoingBearTurn)
		{
			m_bearCtrl.TurnAxis = (m_animCtrl.transform.up);
			m_bearCtrl.TurnAroundCapsuleCenter = false;
			m_bearCtrl.Turn(m_bearCtrl.m_roarTurnPct);
		}

		if (!m_inTransition)
		{
			// The collider is updated only after the blend in has finished.
			m_bearCtrl.AdjustCharacterCollider();
		}

		return true;
	}
	
	public override void OnExitTransition()
	{
		base.OnExitTransition();
		// Leaves the bear marked as facing forward when the outro ends.
		m_bearCtrl.IsForwardDirection = true;
	}
}
