/*
 * Drives the fox boy companion's animation as a swimmer that always reports flying, on top of the
 * girl controller. It registers its own Main, Fidget and dialog animation states and picks either
 * the companion AI or a player controller as input. Each frame it resets AI intent, clamps input
 * at the screen extents and adds wind drift. Public helpers, called from its animation states,
 * handle idle sway, uprighting away from nearby geometry, reaching out, interaction look,
 * encouragement and the surprise bone match. Idle sway and wind share the sway timer, and the base
 * swim and tread roll are skipped while that timer runs.
 */
using UnityEngine;

// External Libraries

public class FoxBoyAnimController : GirlAnimController
{
	#region Constants
	// HUMAN ->
	private const float SWAY_THRESH = 5f;
	// <- HUMAN
	public const string EVENT_FOX_BOY_APPEARS = "EventFoxBoyAppears";
	/// <summary>
	/// Animator parameter names; PARAM_ABORT_REACH_OUT, PARAM_CURRENT_SWIM_SPEED, PARAM_INTERACT,
	/// PARAM_INTERACT_LOOK and PARAM_ENCOURAGE are written below.
	/// </summary>
	public const string PARAM_REACH_OUT = "ReachOut";
	public const string PARAM_EXTENTS_DIRECTION = "ExtentsDirection";
	public const string PARAM_EXTENTS_DIRECTION_V = "ExtentsDirectionVert";
	public const string PARAM_ABORT_REACH_OUT = "AbortReachOut";
	public const string PARAM_CURRENT_SWIM_SPEED = "SwimSpeed";
	public const string PARAM_DODGE_BOLA = "DodgeBola";
	public const string PARAM_DODGE_BOLA_DIR = "DodgeBolaDirection";
	public const string PARAM_INTERACT = "Interact";
	public const string PARAM_INTERACT_LOOK = "InteractLook";
	public const string PARAM_ENCOURAGE = "Encourage";
	#endregion
	#region Inspector
	#region Editable Attributes*
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public float m_reachOutSpeedInitial = 4f;
	/// <summary>
	/// Angle in degrees between the requested reach-out vector and SwimVector below which
	/// UpdateReachingOut reports the reach as aligned.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public float m_reachOutThreshold = 5f;
	/// <summary>
	/// Radius of the sphere around the capsule center that must be free of CollisionMask geometry
	/// before Encourage may raise its flag.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public float m_encourageClearance = 1.5f;
	/// <summary>
	/// When set, Start calls OnSpawnSwimming straight away.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public bool m_startFlying = false;
	/// <summary>
	/// Bone whose offset from the root is subtracted from SurpriseMatchBone in MatchSupriseTarget,
	/// so the bone, not the root, lands on the target; it must be assigned before that call.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public Transform m_surpriseBone = null;
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public float m_suprirseTrailDistance = 1.5f;
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public float m_suprirseElevation = 1.25f;
	/// <summary>
	/// Per-second lerp factor for MatchSupriseTarget; at 8 and 60 fps each frame covers about 13%
	/// of the remaining distance.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public float m_suprirseLerpSpeed = 8f;
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public float m_suprirseUprightSpeed = 12f;
	[AnimCtrlField(AnimCtrlFieldType.Flight)]
	public bool m_autoLand = false;
	[AnimCtrlField(AnimCtrlFieldType.Flight)]
	public float m_autoLandFactor = 0.6f;
	[AnimCtrlField(AnimCtrlFieldType.Flight)]
	public float m_orientingRetroForce = 1.25f;
	/// <summary>
	/// Swim speed at which PARAM_CURRENT_SWIM_SPEED reaches 1; a speed of 2.25 gives 0.5.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public float m_maximumHeadLiftSpeed = 4.5f;
	/// <summary>
	/// Sway curves are sampled over 0..1 of m_swimIdleSwayDuration and scaled by the matching
	/// magnitude; the default flat curves produce no sway.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public AnimationCurve m_swimIdleRollCurve = AnimationCurve.Linear(0f,0f,1f,0f);
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public AnimationCurve m_swimIdleDriftCurveX = AnimationCurve.Linear(0f,0f,1f,0f);
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public AnimationCurve m_swimIdleDriftCurveY = AnimationCurve.Linear(0f,0f,1f,0f);
	/// <summary>
	/// Seconds per sway cycle; the sway timer restarts with a new origin once this has elapsed.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public float m_swimIdleSwayDuration = 15f;
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public float m_swimIdleRollMagnitude = 0.25f;
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public float m_swimIdleDriftMagnitudeX = 0.25f;
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public float m_swimIdleDriftMagnitudeY = 0.25f;
	/// <summary>
	/// Multiplier on SwimGlideSpeed while AnimationIsInteraction is set.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public float m_interactSpeedModifier = 0.75f;
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public float m_interactLookLerpSpeed = 5f;
	/// <summary>
	/// Seconds after StartIgnoringLand during which CheckForUprighting returns without uprighting.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Swimming)]
	public float m_ignoreUprightDelay = 1f;
	/// <summary>
	/// Per-second lerp factor that eases m_curDriftSpeed toward the wind drift.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.Wind)]
	public float m_windDriftLerpSpeed = 2f;
	#endregion
	#endregion
	#region Member Variables
	/// <summary>
	/// Grace timer started by StartIgnoringLand and read by CheckForUprighting.
	/// </summary>
	protected Timer m_flightIgnoreUprightingTimer;
	/// <summary>
	/// Furthest x reached in the AI's intended direction; IntendedDirectionHasChanged measures
	/// backtracking from it.
	/// </summary>
	protected float m_intentHighWaterMark;
	/// <summary>
	/// Runs while idle sway owns the roll parameter; stopping it hands roll back to the base swim
	/// and tread code.
	/// </summary>
	protected Timer m_swimIdleSwayTimer = null;
	/// <summary>
	/// Position captured at the start of each sway cycle; offsets from the curves are applied
	/// relative to it.
	/// </summary>
	protected Vector3 m_swayOrigin;
	protected SpiritActivator m_spiritActivator;
	/// <summary>
	/// Smoothed 0..1 value written to PARAM_INTERACT_LOOK.
	/// </summary>
	protected float m_curInteractLookValue = 0f;
	#endregion
	#region References
	protected FoxBoyCompanionAI m_foxBoyAI;
	#endregion
	#region Defines
	/// <summary>
	/// Full-path state hashes used as keys when the states below are registered.
	/// </summary>
	public static int s_reachOutState = Animator.StringToHash("Specialized.ReachOut");
	public static int s_bolaDodgeState = Animator.StringToHash("Main.BolaDodge");
	public static int s_interactionState = Animator.StringToHash("Swimming.Interaction");
	public static int s_interactIdleState = Animator.StringToHash("Swimming.InteractIdle");
	public static int s_encourageState = Animator.StringToHash("Specialized.Encourage");
	#endregion
	#region Init
	protected override void Awake()
	{
		base.Awake();
		// May be absent, in which case CanInteract is false and DoInteract raises no event.
		m_spiritActivator = GetComponent<SpiritActivator>();
	}
	
	protected override void Start()
	{
		base.Start();
		OrientingToUpright = false;
		m_flightIgnoreUprightingTimer = new Timer();
		CanBola = false;
		IsDodgingBola = false;
		m_swimIdleSwayTimer = new Timer();
		// Flight mask that ignores characters; Encourage tests its clearance against this same
		// mask through CollisionMask.
		m_charCtrl.CollisionMask = PhysicsUtils.IgnoreCharactersFlightMask;
		m_charCtrl.BypassAxisAlignment = true;
		// Registered here rather than in AddEventListeners, so it is added after the base Start.
		AddCurveEventListener(EVENT_FOX_BOY_APPEARS);
		if (m_startFlying)
		{
			OnSpawnSwimming();
		}
	}

	/// <summary>
	/// Does not call the base, so only these three swim curve events come from this method.
	/// </summary>
	protected override void AddEventListeners()
	{
		AddCurveEventListener(EVENT_SWIM_TREAD);
		AddCurveEventListener(EVENT_SWIM_STROKE);
		AddCurveEventListener(EVENT_SWIM_BURST);
	}
	#endregion
	#region Controller Overrides
	#region Input Proxy
	/// <summary>
	/// Does nothing; the proxy is instead built by CreateInputProxy, which Update calls every
	/// frame.
	/// </summary>
	protected override void SetInputProxy() {}
	#endregion
	#region Animation State Methods
	protected override void CreateAnimStates()
	{
		// The Main layer needs at least one FSM and the Fidget layer a second; a missing layer
		// just skips its states.
		if (m_animFSMs.Count > 0 ) // Main
		{
			CreateIdleState();
			CreateSwimStates();
			AddAnimationState( AnimLayerType.Main, PlayerSharedAnimation.s_abandonedState, new PlayerAbandonedState(gameObject) );
			AddAnimationState( AnimLayerType.Main, PlayerSharedAnimation.s_reachedExtentsIntroState, new FoxBoyExtentsReachedIntroState(gameObject) );
			AddAnimationState( AnimLayerType.Main, PlayerSharedAnimation.s_reachedExtentsLoopState, new FoxBoyExtentsReachedLoopState(gameObject) );
			AddAnimationState( AnimLayerType.Main, PlayerSharedAnimation.s_reachedExtentsOutroState, new FoxBoyExtentsReachedOutroState(gameObject) );
			AddAnimationState( AnimLayerType.Main, PlayerSharedAnimation.s_mournFwdState, new FoxBoyMournState(gameObject) );
			AddAnimationState( AnimLayerType.Main, s_reachOutState, new FoxBoyReachOutState(gameObject) );
			AddAnimationState( AnimLayerType.Main, s_bolaDodgeState, new FoxBoyBolaDodgeState(gameObject) );
			AddAnimationState( AnimLayerType.Main, PlayerSharedAnimation.s_grabbedLoopState, new PlayerGrabbedState(gameObject) );
			AddAnimationState( AnimLayerType.Main, s_encourageState, new FoxBoyEncourageState(gameObject) );
			AddAnimationState( AnimLayerType.Main, PlayerSharedAnimation.s_fidgetHoodieSurpriseState, new FoxBoyHoodieSurpriseState(gameObject) );
		}
		if(m_animFSMs.Count > 1 ) // Fidget
		{
			AddAnimationState( AnimLayerType.Fidget, m_fidgetEntryState, new CharacterFidgetEntryState(gameObject) );
			AddAnimationState( AnimLayerType.Fidget, m_fidget1State, new CharacterFidgetState(gameObject) );
			AddAnimationState( AnimLayerType.Fidget, m_fidget2State, new CharacterFidgetState(gameObject) );
			AddAnimationState( AnimLayerType.Fidget, m_fidget3State, new CharacterFidgetState(gameObject) );
		}
		PlayerDialogAnimations dialogAnims = GetComponent<PlayerDialogAnimations>();
		// Dialog states are added only when a PlayerDialogAnimations component is present.
		if( dialogAnims ) // Dialog
		{
			dialogAnims.AddAnimationStates( this );
		}
	}
	protected override void CreateIdleState()
	{
		AddAnimationState( AnimLayerType.Main, m_idleState, new FoxBoyIdleState(gameObject) );
	}
	protected override void CreateSwimStates()
	{
		AddAnimationState( AnimLayerType.Main, m_swimIdleState, new FoxBoySwimIdleState(gameObject) );
		AddAnimationState( AnimLayerType.Main, m_swimBubbleIdleState, new FoxBoyBubbleIdeState(gameObject) );
		AddAnimationState( AnimLayerType.Main, m_swimState, new FoxBoySwimState(gameObject) );
		AddAnimationState( AnimLayerType.Main, m_swimBurstState, new FoxBoySwimBurstState(gameObject) );
		AddAnimationState( AnimLayerType.Main, PlayerSharedAnimation.s_driftState, new PlayerDriftState(gameObject) );
		AddAnimationState( AnimLayerType.Main, s_interactionState, new FoxBoyInteractSwimState(gameObject) );
		AddAnimationState( AnimLayerType.Main, s_interactIdleState, new FoxBoyInteractIdleState(gameObject) );
	}
	#region Controller
	/// <summary>
	/// Player controller index used when the companion is not AI-driven.
	/// </summary>
	protected override int DefaultControllerIdx { get { return 2; } }

	/// <summary>
	/// Called every frame from Update; after a proxy exists it returns at once.
	/// </summary>
	protected override void CreateInputProxy()
	{
		if (m_inputProxy != null)
		{
			return; // Already created proxy
		}
		m_ai = GetComponent<FoxBoyCompanionAI>();
		// The AI becomes the proxy only if the GamestateManager exists, marks the companion as AI
		// and the component is present; otherwise a player controller is bound.
		if (GameObjectSingleton<GamestateManager>.HasInstance() 
			&& GameObjectSingleton<GamestateManager>.Instance.m_companionIsAI
			&& m_ai != null)
		{
			m_inputProxy = m_ai;
			m_ai.AIEnabled = true;
		}
		else
		{
			SetPlayerInputProxy(DefaultControllerIdx);
		}
	}
	#endregion --

	/// <summary>
	/// Caches the typed AI reference that IntendedDirectionHasChanged needs and leaves the AI
	/// disabled until EnableAIInputProxy turns it on.
	/// </summary>
	public override void SetupAI()
	{
		m_ai = GetComponent<FoxBoyCompanionAI>();
		if ( m_ai != null )
		{
			m_foxBoyAI = m_ai as FoxBoyCompanionAI;
			m_ai.AIEnabled = false; // turn off automatically
		}
	}

	public override void EnableAIInputProxy( bool enable )
	{
		if ( m_ai == null )
		{
			return;
		}

		// The AI takes over only when enabling and either the game runs the companion as AI or the
		// AI is in its automaton state; any other call just disables the AI without changing
		// m_inputProxy.
		if( (GameObjectSingleton<GamestateManager>.Instance.m_companionIsAI || m_ai.IsInAutomatonState()) && enable )
		{
			m_inputProxy = m_ai;
			if ( m_ai != null ) { m_ai.AIEnabled = true; }
		}
		else
		{
			m_ai.AIEnabled = false;
		}
	}
	#region Flight/Swim Speed
	public override void OnSwitchFromAI()
	{
		// Motion is sampled before the base switch; if the fox was moving, the new proxy's speed
		// and stance are copied straight into the desired values, and speed also into the current
		// value.
		bool isMoving = m_currentAbsSpeedVal > DEADZONE_H;
		base.OnSwitchFromAI();
		if(isMoving)
		{
			m_desiredSpeed = m_currentSpeedVal = m_inputProxy.GetDesiredSpeed();
			m_desiredVertical = m_inputProxy.GetDesiredStance();
		}
	}

	protected override void HandleScreenExtents()
	{
		PollForScreenExtents();
		if( m_restrictDirectionX )
		{
			// A forward restriction clamps input to at most 0 and a backward one to at least 0;
			// desired 0.8 with forward restricted becomes 0, while -0.5 passes unchanged.
			m_desiredSpeed = (int) m_restrictedDirectionX == (int) CurrentDirection.DirForward ? Mathf.Min(m_desiredSpeed,0f) : Mathf.Max(0f,m_desiredSpeed);
		}
		if( m_restrictDirectionY )
		{
			m_desiredVertical = (int) m_restrictedDirectionY == (int) CurrentDirection.DirForward ? Mathf.Min(m_desiredVertical,0f) : Mathf.Max(0f,m_desiredVertical);
		}
	}

	/// <summary>
	/// Reads raw proxy input rather than clamped values: an axis counts as obeyed when it is not
	/// violated or the input no longer pushes past the edge, forward needing input below DEADZONE_H
	/// and backward above -0.1.
	/// </summary>
	public override bool ExtentsAreBeingObeyed()
	{
		bool violationX = true;
		bool violationY = true;
		float desiredSpeed = m_inputProxy.GetDesiredSpeed();
		float desiredStance = m_inputProxy.GetDesiredStance();
		
		if(!ExtentsAreViolatedX || (RestrictedDirectionX == CurrentDirection.DirForward && desiredSpeed < DEADZONE_H) || (RestrictedDirectionX == CurrentDirection.DirBackward && desiredSpeed > -0.1f) )
		{
			violationX = false;
		}
		if(!ExtentsAreViolatedY || (RestrictedDirectionY == CurrentDirection.DirForward && desiredStance < DEADZONE_H) || (RestrictedDirectionY == CurrentDirection.DirBackward && desiredStance > -0.1f) )
		{
			violationY = false;
		}
		if ( !violationX && !violationY )
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	#endregion --

	public override bool CameraExtentsActAsWall
	{
		get
		{
			// Reading this property sets both wall-stop flags as a side effect, so the extents
			// stop vertical and horizontal motion.
			CameraExtentsWallStopsVertical = true;
			CameraExtentsWallStopsHorizontal = true;
			return true;
		}
	}
	#endregion --
	#region Update
	protected override void Update()
	{
		// Proxy creation runs before the base update, so a proxy can be in place before the base
		// update runs.
		CreateInputProxy();
		base.Update();
	}

	protected override void PreUpdate()
	{
		// Only reached with an AI reference, since IntendedDirectionHasChanged returns false when
		// m_foxBoyAI is null.
		if (IntendedDirectionHasChanged())
		{
			m_ai.ResetIntent();
		}
		base.PreUpdate();
	}

	protected override void PostUpdate()
	{
		UpdateWindDrift();
		base.PostUpdate();
	}

	/// <summary>
	/// Tracks the furthest x in the intended direction and reports a change once the fox falls back
	/// more than m_intentResetDistance from it; moving forward with a mark of 10 and a distance of
	/// 2, x = 7.9 returns true.
	/// </summary>
	protected bool IntendedDirectionHasChanged()
	{
		if (m_foxBoyAI == null)
		{
			return false;
		}
		if (m_foxBoyAI.IntendedDirectionIsForward)
		{
			m_intentHighWaterMark = Mathf.Max(m_intentHighWaterMark, CharacterCapsuleCenterPoint.x);
			if (CharacterCapsuleCenterPoint.x < m_intentHighWaterMark - m_foxBoyAI.m_intentResetDistance)
			{
				return true;
			}
		}
		else
		{
			m_intentHighWaterMark = Mathf.Min(m_intentHighWaterMark, CharacterCapsuleCenterPoint.x);
			if (CharacterCapsuleCenterPoint.x > m_intentHighWaterMark + m_foxBoyAI.m_intentResetDistance)
			{
				return true;
			}
		}
		return false;
	}
	#endregion --
	#region Swimming
	protected override void SetSwimRoll()
	{
		// While idle sway runs it owns PARAM_SWIM_ROLL, so the base roll is skipped.
		if (!m_swimIdleSwayTimer.IsTiming())
			base.SetSwimRoll();
	}
	protected override void SetTreadRoll()
	{
		if (!m_swimIdleSwayTimer.IsTiming())
			base.SetTreadRoll();
	}
	public override void CheckForSwimBurst()
	{
		// No swim bursts while an interaction animation plays.
		if (!AnimationIsInteraction)
			base.CheckForSwimBurst();
	}
	public void AdjustSwimIdleSway()
	{
		// Sway only runs when the swim vector is within SWAY_THRESH degrees of upright, no fidget
		// plays and no repulsion trigger is active; otherwise the timer stops.
		if (Vector3.Angle(SwimVector, UprightSwimVector) > SWAY_THRESH
			|| IsFidgeting
			|| ActiveRepulsionTrigger != null)
		{
			StopSwimIdleSwayTimer();
			return;
		}
		// A stopped or finished timer starts a new cycle anchored at the current position.
		if( !m_swimIdleSwayTimer.IsTiming() || m_swimIdleSwayTimer.IsRunElapsed(m_swimIdleSwayDuration) )
		{
			m_swimIdleSwayTimer.StartTiming();
			m_swayOrigin = transform.position;
		}
		// Fraction 0..1 of the current cycle; halfway through a 15 s cycle gives 0.5, and a curve
		// value of 1 there yields 0.25 at the default magnitudes.
		float itime = m_swimIdleSwayTimer.GetElapsedPercentage(m_swimIdleSwayDuration);
		// Roll
		float swayAngle = m_swimIdleRollCurve.Evaluate(itime) * m_swimIdleRollMagnitude;
		m_anim.SetFloat(PARAM_SWIM_ROLL,swayAngle);
		// Drift
		float swayDriftX = m_swimIdleDriftCurveX.Evaluate(itime) * m_swimIdleDriftMagnitudeX;
		float swayDriftY = m_swimIdleDriftCurveY.Evaluate(itime) * m_swimIdleDriftMagnitudeY;
		Vector3 targetPos = m_swayOrigin + new Vector3(swayDriftX,swayDriftY,0f);
		// Adds only the gap to origin plus offset, so the sway stays anchored to the origin
		// instead of accumulating frame after frame.
		AddAccumulatedMotion(targetPos - transform.position);
	}
	public void StopSwimIdleSwayTimer()
	{
		m_swimIdleSwayTimer.StopTiming();
	}
	protected void UpdateWindDrift()
	{
		if (m_usesWind)
		{
			Vector3 drift = Vector3.right;
			float windDrift = GetWindRelatedDrift();
			// Exponential easing; at a lerp speed of 2 and 0.016 s frames each step covers about
			// 3% of the gap.
			m_curDriftSpeed = Mathf.Lerp(m_curDriftSpeed,windDrift,Time.deltaTime*m_windDriftLerpSpeed);
			AnimDriftSpeed = m_curDriftSpeed;
			drift.z = 0f;
			Vector3 deltaPos = drift.normalized * m_curDriftSpeed * Time.deltaTime;
			// If the character is in bypass mode, apply this directly.
			if (m_charCtrl.Bypass)
			{
				Vector3 newPos = transform.position;
				newPos += deltaPos;
				transform.position = newPos;
			}
			else
			{
				AddAccumulatedMotion(deltaPos);
			}

			// Wind stronger than 0.15 in either sign stops idle sway, so the next cycle takes a
			// fresh origin.
			if (Mathf.Abs(WeatherManager.WindIntensity) > 0.15f)
			{
				m_swimIdleSwayTimer.StopTiming();
			}
		}
	}
	override public void Swim(float overrideSwimSpeed = 0f)
	{
		base.Swim(overrideSwimSpeed);
		// Normalised swim speed; with the default 4.5, speeds of 4.5 and above give 1.
		m_anim.SetFloat(PARAM_CURRENT_SWIM_SPEED,Mathf.Clamp01(m_currentSwimSpeed/m_maximumHeadLiftSpeed));
	}
	#endregion --
	#region Public
	#region Overrides
	/// <summary>
	/// Always true, so flight-only logic in the base applies to this character.
	/// </summary>
	override public bool IsFlying { get { return true; } }
	public bool OrientingToUpright { get; set; }
	public bool IsReachingOut { get; set; }
	// HUMAN ->
	public bool IsDodgingBola { get; set; }
	// <- HUMAN
	public bool IsEncouraging { get; set; }
	#endregion
	public override bool DoFootIK() { return false; }

	public override bool CanFidget()
	{
		// Fidgets also need the animator's Fear float below DEADZONE_H.
		return NumberOfFidgets > 0 && !ProhibitFidget && m_anim.GetFloat("Fear") < DEADZONE_H;
	}

	#endregion --
	#region Gameplay
	/// <summary>
	/// Opens the grace window in which CheckForUprighting does nothing.
	/// </summary>
	public void StartIgnoringLand()
	{
		m_flightIgnoreUprightingTimer.StartTiming();
	}

	/// <summary>
	/// Called each settled swim idle frame; after the grace window it marks the fox as uprighting
	/// and, if geometry lies within 0.55 of the capsule height, pushes it away along the axes where
	/// short rays hit.
	/// </summary>
	public void CheckForUprighting()
	{
		// Uprighting ends once the swim orientation has settled.
		if ( OrientingToUpright && !IsSwimOrienting )
		{
			OrientingToUpright = false;
		}
		// While the timer runs within m_ignoreUprightDelay nothing else happens; after that the
		// timer is stopped for good until the next StartIgnoringLand.
		if ( m_flightIgnoreUprightingTimer.IsRunNotElapsed(m_ignoreUprightDelay) )
		{
			return;
		}
		m_flightIgnoreUprightingTimer.StopTiming();

		OrientingToUpright = true;
		Vector3 environmentCenterPoint = m_charCtrl.CapsuleCenterPoint;
		float envChkRadius = m_charCtrl.height * 0.55f;
		if (Physics.CheckSphere(environmentCenterPoint,envChkRadius,PhysicsUtils.IgnoreCharactersFlightMask))
		{
			// Check the four dir vectors for a environment collisions
			Vector3 netRetro = Vector3.zero;

			// Up
			if (Physics.Raycast(environmentCenterPoint,Vector3.up,envChkRadius,PhysicsUtils.IgnoreCharactersFlightMask))
			{
				netRetro += Vector3.down;
			}
			// Down
			if (Physics.Raycast(environmentCenterPoint,Vector3.down,envChkRadius,PhysicsUtils.IgnoreCharactersFlightMask))
			{
				netRetro += Vector3.up;
			}
			// Left
			if (Physics.Raycast(environmentCenterPoint,Vector3.left,envChkRadius,PhysicsUtils.IgnoreCharactersFlightMask))
			{
				netRetro += Vector3.right;
			}
			// Right
			if (Physics.Raycast(environmentCenterPoint,Vector3.right,envChkRadius,PhysicsUtils.IgnoreCharactersFlightMask))
			{
				netRetro += Vector3.left;
			}

			// Hits above and to the left sum to (1,-1), normalised to about (0.71,-0.71) times
			// 1.25 per second; opposite hits cancel to zero, and normalising zero gives zero, so
			// no push.
			AddAccumulatedMotion(netRetro.normalized * m_orientingRetroForce * Time.deltaTime);
		}
	}

	/// <summary>
	/// Aborts the reach-out when the partner moves faster than DEADZONE_H; squared values are
	/// compared to avoid a square root.
	/// </summary>
	public void CheckForReachOutInterrupt()
	{
		if (m_ai.PartnerAnimCtrl.Velocity.sqrMagnitude > MathUtils.Square(DEADZONE_H))
		{
			m_anim.SetBool(PARAM_ABORT_REACH_OUT,true);
		}
	}

	/// <summary>
	/// DeathReactionType.None is ignored; any other reaction starts mourning and its timer.
	/// </summary>
	public override void ReactToPartnerDeath(DeathReactionType reactionType)
	{
		if (reactionType == DeathReactionType.None)
		{
			return;
		}
		m_anim.SetBool("Mourn",true);
		m_mourningTimer.StartTiming();
	}

	/// <summary>
	/// Special input raises a hunker event with true and special-stop with false; neither does
	/// nothing, and nothing is raised without subscribers.
	/// </summary>
	public void ListenForWindHunker()
	{
		if (InputProxy.IsSpecialRequested())
		{
			if (HunkerDownOccurred != null)
			{
				HunkerDownOccurred(this,new WindCoverArgs(null,false,true));
			}
		}
		else if (InputProxy.IsSpecialStopRequested())
		{
			if (HunkerDownOccurred != null)
			{
				HunkerDownOccurred(this,new WindCoverArgs(null,false,false));
			}
		}
	}
	#endregion --
	#region State Methods
	/// <summary>
	/// Always false for this character.
	/// </summary>
	public override bool IsSubmerged { get { return false; } }
	/// <summary>
	/// Only the swim idle state counts as idle here, not the state registered in CreateIdleState.
	/// </summary>
	public override bool IsInIdleState()
	{
		return (m_currentAnimState.nameHash == CharacterAnimBase.m_swimIdleState);
	}
	#endregion --
	#region Reaching Out
	/// <summary>
	/// Steers pitch toward the target each call and reports alignment; an angle of 12 degrees
	/// against a threshold of 5 returns false, so the caller keeps calling.
	/// </summary>
	public bool UpdateReachingOut(Vector3 reachOutSwimVector)
	{
		float reachOutDist = Vector3.Angle(reachOutSwimVector,SwimVector);
		ForceSwimmingPitch(reachOutSwimVector,m_treadOrientSpeed);
		return (reachOutDist < m_reachOutThreshold);
	}
	#endregion --
	#region Interaction
	/// <summary>
	/// False when no SpiritActivator is attached.
	/// </summary>
	public bool CanInteract { 
		get { return (m_spiritActivator == null) ? false : m_spiritActivator.CanInfluence; }
	}
	/// <summary>
	/// The event target is the last activated object's GameObject, or null when there is none.
	/// </summary>
	public void DoInteract(bool start)
	{
		m_anim.SetBool(PARAM_INTERACT,start);
		if (InteractionOccurred != null && m_spiritActivator != null)
		{
			GameObject target = (m_spiritActivator.LastActivatedObject == null) ? null : m_spiritActivator.LastActivatedObject.gameObject;
			InteractionOccurred(this,new InteractionArgs(target,start));
		}
	}
	#endregion --
	#region Swimming
	/// <summary>
	/// At the default modifier, a glide speed of 4 becomes 3 during interaction.
	/// </summary>
	override public float SwimGlideSpeed { get { return m_swimGlideSpeed * (AnimationIsInteraction ? m_interactSpeedModifier : 1f); } }
	/// <summary>
	/// Eases the look value toward 1 when the last activated object is ahead along SwimVector and
	/// toward 0 when it is behind or absent.
	/// </summary>
	public void AdjustInteractLook()
	{
		if (!AnimationIsInteraction || m_spiritActivator == null)
		{
			return;
		}
		float targetIntVal = 0f;
		if (m_spiritActivator.LastActivatedObject == null)
		{
			targetIntVal = 0f;
		}
		else
		{
			// Mathf.Sign returns 1 for 0, so an exactly sideways object counts as ahead; Clamp01
			// turns -1 into 0.
			targetIntVal = Mathf.Clamp01(Mathf.Sign(Vector3.Dot( (m_spiritActivator.LastActivatedObject.InfluencingPosition - this.CharacterCapsuleCenterPoint).normalized ,this.SwimVector)));
		}
		m_curInteractLookValue = Mathf.Lerp(m_curInteractLookValue,targetIntVal,m_interactLookLerpSpeed * Time.deltaTime);
		m_anim.SetFloat(PARAM_INTERACT_LOOK,m_curInteractLookValue);
	}
	#endregion
	#region Encourage
	public bool CanEncourage { get; set; }
	/// <summary>
	/// Only AI-driven encouragement is honoured; it needs free space around the capsule,
	/// CanEncourage (set by the swim idle state) and no swim orientation in progress.
	/// </summary>
	public void Encourage(int style)
	{
		if (!InputProxy.IsAI())
		{
			return;
		}
		if (Physics.CheckSphere(this.CharacterCapsuleCenterPoint,m_encourageClearance,m_charCtrl.CollisionMask))
		{
			return;
		}
		if (CanEncourage 
		    && !IsSwimOrienting)
		{
			m_anim.SetBool(PARAM_ENCOURAGE,true);
		}
	}
	#endregion
	#region Surprise
	public Transform SurpriseMatchBone { get; set; }

	/// <summary>
	/// Offset of the surprise bone from the root this frame.
	/// </summary>
	Vector3 GetSurpriseOffset()
	{
		return m_surpriseBone.position - transform.position;
	}

	/// <summary>
	/// Eases the root so the surprise bone moves toward SurpriseMatchBone; both bones must be
	/// assigned.
	/// </summary>
	public void MatchSupriseTarget()
	{
		Vector3 targetPos = SurpriseMatchBone.position - GetSurpriseOffset();
		transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * m_suprirseLerpSpeed);
	}
	#endregion
	#endregion
	#region HUMAN DEBUG CODE
	protected override Color ExtentGUIColor { get { return Color.yellow; } }
	#endregion --
}
