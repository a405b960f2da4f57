/*
 * Drives the Manslayer's animation on top of NPCAnimController. It maps Animator state hashes from
 * the Main and Fidget layers to state objects, and those objects clear request flags, toggle the
 * swipe-attack flag and react to curve events. Awake caches the ManslayerAI and AttachmentNodes.
 * Start registers the curve event names and resets the direction parameter, the swipe flag and the
 * bola visuals. Update hooks the AI in as input proxy before the base update runs, and PostUpdate
 * then feeds the facing direction back to the Animator each frame. The state classes reach
 * controller members through a reference cast in their constructors.
 */
using UnityEngine;

/// <summary>
/// Manslayer-specific animation controller implementation.
/// Attach to: All Manslayer archetypes
/// </summary>
public class ManslayerAnimController : NPCAnimController
{
    // incoming param names
	public const string PARAM_ATTACK_HEIGHT		= "AttackHeight";
    public const string PARAM_ATTACK_SUCCESS	= "AttackSuccess";
    public const string PARAM_LOOT				= "Loot";
    public const string PARAM_SUMMON			= "Summon";
    /// <summary>
    /// The EVENT_ names are registered in Start as curve event listeners, and states compare
    /// against them in OnAnimationEventFired. The PARAM_ names are Animator parameters that states
    /// set or clear.
    /// </summary>
    public const string EVENT_SUMMON			= "EventSummon";
	public const string EVENT_SWIPE_KNOCKBACK	= "EventSwipeKnockback";
    public const string EVENT_LOOT				= "EventLoot";
    public const string PARAM_RANGE_ATTACK		= "RangeAttack";
    public const string EVENT_RANGE_ATTACK		= "EventRangeAttack";
    public const string PARAM_CLUMSY_LAND		= "ClumsyLand";
	public const string PARAM_STOP			  	= "Stop";
	public const string PARAM_KILLED				= "Killed";

    // Fireball states
    public const string EVENT_FIREBALL_THROW		= "EventFireBallThrow";
    public const string PARAM_FIREBALL				= "FireBall";

    public const string EVENT_DEMANDBOLA			= "DemandBolaEvent";


    // animation state hashes
    public static readonly int m_motionFwdState = Animator.StringToHash("Main.MotionFwd");
    /// <summary>
    /// These are full-path hashes of the form "Layer.State", so each string must match the
    /// Animator's layer and state name exactly, or the state object registered for it in
    /// CreateAnimStates is never reached.
    /// </summary>
    public static readonly int m_motionBkwdState = Animator.StringToHash("Main.MotionBkwd");
	public static readonly int m_motionStopState = Animator.StringToHash("Main.RunStop");

	public static readonly int m_summonState			= Animator.StringToHash("Combat.Summon");
	public static readonly int m_attackSwipeFwdState	= Animator.StringToHash("Combat.SwipeAttackFwd");
	public static readonly int m_attackSwipeBkwdState	= Animator.StringToHash("Combat.SwipeAttackBkwd");
    public static readonly int m_lootFwdState			= Animator.StringToHash("Combat.LootFwd");
    public static readonly int m_lootBkwdState			= Animator.StringToHash("Combat.LootBkwd");
    public static readonly int m_lootIdleFwdState		= Animator.StringToHash("Combat.LootIdleFwd");
    public static readonly int m_lootIdleBkwdState		= Animator.StringToHash("Combat.LootIdleBkwd");
    public static readonly int m_rangeAttackFwdState	= Animator.StringToHash("Combat.RangeAttackFwd");
    public static readonly int m_rangeAttackBkwdState	= Animator.StringToHash("Combat.RangeAttackBkwd");
    /// <summary>
    /// These are Head-layer states, registered on the Fidget FSM only when a second FSM exists.
    /// </summary>
    public static readonly int m_recoilState			= Animator.StringToHash("Head.Recoil");
    public static readonly int m_noRecoilState			= Animator.StringToHash("Head.NoRecoil");

	
	/// <summary>
	/// m_killedState hashes the drown-death state, and a Manslayer-specific class handles it.
	/// </summary>
	public static readonly int m_drownFwdState			= Animator.StringToHash("Acrobatics.DrownFwd");
	public static readonly int m_drownBkwdState			= Animator.StringToHash("Acrobatics.DrownBkwd");
	public static readonly int m_killedState			= Animator.StringToHash("Acrobatics.DrownDeath");
    public static readonly int m_fireBallState      = Animator.StringToHash("Combat.FireBall");

	
	// serialized params	
    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public Transform m_bolaGeometry = null;

    /// <summary>
    /// EnableBolaAttachment shows and hides this together with m_bolaGeometry.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public Transform m_bolaBones = null;
	
	// references
	private ManslayerAI m_ai;
	/// <summary>
	/// This supplies the chest node from which ThrowRollingFireball computes its spawn point.
	/// </summary>
	private AttachmentNodes m_attachNodes;

    /// <summary>
    /// This is the distance along transform.forward added to the chest node position when a rolling
    /// fireball is thrown.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_fireballSpawnAdvance = 0.75f;
	
	// implementation
	protected override void Awake()
	{
		// Base Awake runs first. Both lookups are on this same GameObject and leave the field null
		// if the component is absent.
		base.Awake();
		m_ai = GetComponent<ManslayerAI>();
		m_attachNodes = GetComponent<AttachmentNodes>();
	}
	
	protected override void Start()
	{
		base.Start();
		// This registers every event name the Manslayer states listen for, for example EVENT_LOOT,
		// which the loot state checks.
		AddCurveEventListener(EVENT_SUMMON);
		AddCurveEventListener(EVENT_SWIPE_KNOCKBACK);
		AddCurveEventListener(EVENT_LOOT);
		AddCurveEventListener(EVENT_RANGE_ATTACK);
        AddCurveEventListener(EVENT_FIREBALL_THROW);
        AddCurveEventListener(EVENT_DEMANDBOLA);
		
		// The direction starts at 1, and PostUpdate overwrites it each frame from
		// transform.forward.x.
		m_anim.SetFloat(PARAM_CUR_DIRECTION, 1f);
		SwipeAttacking = false;
		// The bola starts hidden, and in this code only the loot state's EVENT_LOOT shows it.
		EnableBolaAttachment(false);
	}
	
	protected override void CreateAnimStates()
	{
		// CreateNPCAnimations runs before any Manslayer state is added.
		CreateNPCAnimations();
		// Nothing is registered when the controller has no FSMs, because the Main-layer states
		// need at least one.
		if (m_animFSMs.Count > 0)
		{
			// Idle states
			AddAnimationState(AnimLayerType.Main, m_idleState, new ManslayerIdleState(gameObject));

			// Motion states
			AddAnimationState(AnimLayerType.Main, m_motionFwdState, new ManslayerMotionState(gameObject));
			// Forward and backward variants share a class but each hash gets its own instance.
			AddAnimationState(AnimLayerType.Main, m_motionBkwdState, new ManslayerMotionState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_motionStopState, new ManslayerMotionStopState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_turnLState, new HumanoidTurnState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_turnRState, new HumanoidTurnState(gameObject));

			// action states
			AddAnimationState(AnimLayerType.Main, m_slideState, new CharacterSlideState(gameObject));
			
			// Falling states
			AddAnimationState(AnimLayerType.Main, m_jumpStartState, new CharacterJumpStartState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_jumpFallState, new HumanoidJumpFallState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_jumpLandState, new ManslayerJumpLandState(gameObject));
			
			// Ledge animations
			AddAnimationState(AnimLayerType.Main, m_ledgeReachState, new CharacterLedgeReachState(gameObject));
		    AddAnimationState(AnimLayerType.Main, m_ledgeHangState, new CharacterLedgeHangState(gameObject));
		    AddAnimationState(AnimLayerType.Main, m_ledgeDangleState, new CharacterLedgeDangleState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ledgePullUpState, new CharacterLedgePullUpState(gameObject));
		    AddAnimationState(AnimLayerType.Main, m_ledgeLandState, new CharacterLedgeLandState(gameObject));

			// combat states
			AddAnimationState(AnimLayerType.Main, m_summonState, new ManslayerSummonState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_attackSwipeFwdState, new ManslayerAttackState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_attackSwipeBkwdState, new ManslayerAttackState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_lootFwdState, new ManslayerLootState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_lootBkwdState, new ManslayerLootState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_lootIdleFwdState, new ManslayerLootIdleState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_lootIdleBkwdState, new ManslayerLootIdleState(gameObject));
			
			AddAnimationState(AnimLayerType.Main, m_rangeAttackFwdState, new ManslayerRangeAttackState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_rangeAttackBkwdState, new ManslayerRangeAttackState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_fireBallState, new ManslayerFireBallState(gameObject));
			
            // life states
            AddAnimationState(AnimLayerType.Main, m_drownFwdState, new CharacterDrownState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_drownBkwdState, new CharacterDrownState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_killedState, new ManslayerDrownDeathState(gameObject));
			
			//misc state
			AddAnimationState(AnimLayerType.Main, m_braceState, new CharacterBraceState(gameObject));
			
			// The Fidget-layer recoil states are added only when a second FSM exists, so a
			// single-FSM setup skips them without error.
			if (m_animFSMs.Count > 1)
			{
				AddAnimationState(AnimLayerType.Fidget, m_recoilState, new ManslayerRecoilState(gameObject));
				AddAnimationState(AnimLayerType.Fidget, m_noRecoilState, new ManslayerNoRecoilState(gameObject));
			}
		}
	}
	
	protected override void Update()
	{
		// The proxy must be in place before base.Update runs in the same frame.
		CreateInputProxy();
		
		base.Update();
    }
	
	protected override void PostUpdate()
	{
		base.PostUpdate();
		
		// This writes the facing x to the Animator, so it is 1 when facing +x and -1 when facing
		// -x.
		m_anim.SetFloat(PARAM_CUR_DIRECTION, transform.forward.x);
	}
	
	protected void CreateInputProxy()
	{
		if (m_inputProxy != null)
			return;
		
		// m_ai was cached in Awake. If ManslayerAI is missing, the proxy stays null and this
		// assignment is retried every frame.
		m_inputProxy = m_ai;
	}
	
	public override bool DoFootIK()
	{
		// Foot IK also runs in any of the four loot states, even when the base check declines it.
		return base.DoFootIK() || IsInLootState();
	}
	
	/// <summary>
	/// This is true from the swipe attack's enter transition until its exit, and Start resets it to
	/// false.
	/// </summary>
	public bool SwipeAttacking {get; set;}

	public bool IsInLootState()
	{
		// The current state's hash is compared against both loot and both loot-idle hashes, so the
		// idle loop after looting also counts as looting.
		return m_currentAnimState.nameHash == m_lootFwdState || m_currentAnimState.nameHash == m_lootBkwdState ||
			   m_currentAnimState.nameHash == m_lootIdleFwdState || m_currentAnimState.nameHash == m_lootIdleBkwdState;
	}

	public void EnableBolaAttachment(bool on)
	{
		// This does nothing when no bola geometry is assigned. Otherwise the geometry and bones
		// objects are switched together.
		if (m_bolaGeometry != null) 
		{
			m_bolaGeometry.gameObject.SetActive (on);
			m_bolaBones.gameObject.SetActive(on);
		}
	}

	public override void Drown(float elevation)
	{
		// Repeat calls while already drowning are ignored, so an ongoing drown is not restarted.
		if (!IsDrowning)
			base.Drown(elevation);
	}

    public void ThrowRollingFireball()
    {
        // For example, with the chest at (2, 1, 0), facing +x and an advance of 0.75, the spawn
        // point is (2.75, 1, 0), which is passed to the AI to perform the throw.
        Transform t = m_attachNodes.GetNode(AttachmentNode.Chest);
        m_ai.ThrowRollingFireball(t.position + (transform.forward * m_fireballSpawnAdvance));
    }
}

/// <summary>
/// Manslayer animation states
/// </summary>
public class ManslayerAnimState : CharacterAnimState
{
	/// <summary>
	/// This comes from an as-cast, so it is null if the GameObject's controller is not a
	/// ManslayerAnimController.
	/// </summary>
	protected ManslayerAnimController m_manslayerCtrl;
	
	public ManslayerAnimState(GameObject obj) : base(obj)
	{
		m_manslayerCtrl = m_animCtrl as ManslayerAnimController;
	}
}

public class ManslayerIdleState : HumanoidIdleState
{
	protected ManslayerAnimController m_manslayerCtrl;
    
	public ManslayerIdleState(GameObject obj) : base(obj)
	{
		m_manslayerCtrl = m_animCtrl as ManslayerAnimController;
	}
	
    public override bool OnUpdate()
    {	
		// If the base update reports false, none of the Manslayer logic runs this frame.
		if (!base.OnUpdate())
			return false;
		
		// A possible jump takes priority over turning, and the facing and turn checks wait until
		// any running transition finishes.
		if (m_manslayerCtrl.CanJump())
		{
			m_manslayerCtrl.SetAnimFlag("Jump", true);
		}
		else if (!m_inTransition)
		{
			m_manslayerCtrl.EnsureProperFacingDirection();
			m_manslayerCtrl.CheckForTurn();	
		}
		
		// This runs on every successful update, whichever branch above was taken.
		m_manslayerCtrl.ResetQuadrupedRotation();
		
        return true;
    }
}

public class ManslayerMotionState : HumanoidMotionState
{
	protected ManslayerAnimController m_manslayerCtrl;
	
	public ManslayerMotionState(GameObject obj) : base(obj)
	{
		m_manslayerCtrl = m_animCtrl as ManslayerAnimController;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// The collider is adjusted on every entry into a motion state, forward or backward.
		m_manslayerCtrl.AdjustCharacterCollider(false, true, true);
	}
	
	public override bool OnUpdate()
	{	
		if (!base.OnUpdate())
			return false;
		
		if (m_manslayerCtrl.CanJump())
		{
			// The jump start is recorded only on the first frame the Jump flag is raised, so later
			// frames keep the original position.
			if (!m_manslayerCtrl.GetAnimFlag("Jump"))
				m_manslayerCtrl.InitialJumpPosition = m_target.transform.position;
			m_manslayerCtrl.SetAnimFlag("Jump", true);
			// The early return skips the facing checks and ResetQuadrupedRotation for this frame.
			return true;
		}
	    
		if (!m_inTransition)
	    {
	    	m_manslayerCtrl.EnsureProperFacingDirection();
	    	m_manslayerCtrl.CheckForTurn();
	    }
		
		m_manslayerCtrl.ResetQuadrupedRotation();
		
		return true;
	}
}

public class ManslayerMotionStopState : ManslayerAnimState
{
	public ManslayerMotionStopState(GameObject obj) : base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Stop is cleared as soon as the transition into this state begins, so one request
		// triggers the stop only once.
		m_manslayerCtrl.SetAnimFlag(ManslayerAnimController.PARAM_STOP, false);
	}
}

public class ManslayerJumpLandState : CharacterJumpLandState
{
	protected ManslayerAnimController m_manslayerCtrl;
	
	public ManslayerJumpLandState(GameObject obj) : base(obj)
	{
		m_manslayerCtrl = m_animCtrl as ManslayerAnimController;
	}

	public override void OnExit()
	{
		base.OnExit();
		// The clumsy-land float is reset to 0 on exit, so the next landing does not inherit it
		// unless it is set again.
		m_manslayerCtrl.SetAnimFloat(ManslayerAnimController.PARAM_CLUMSY_LAND, 0);
	}
}

public class ManslayerAttackState : ManslayerAnimState
{
	public ManslayerAttackState(GameObject obj) : base(obj) {}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// This consumes the Attack request and marks the swipe as running for code that reads
		// SwipeAttacking.
		m_manslayerCtrl.SetAnimFlag("Attack", false);
		
		m_manslayerCtrl.SwipeAttacking = true;
	}
	
	public override void OnExit()
	{
		base.OnExit();
		
		// Clearing here keeps SwipeAttacking true only between this state's enter transition and
		// its exit.
		m_manslayerCtrl.SwipeAttacking = false;
	}
}

public class ManslayerLootState : ManslayerAnimState
{
	public ManslayerLootState(GameObject obj) : base(obj) {}
	
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		
		// The Loot request is consumed when the transition starts.
		m_manslayerCtrl.SetAnimFlag(ManslayerAnimController.PARAM_LOOT, false);
	}
	
	public override void OnAnimationEventFired(string paramName)
	{
		base.OnAnimationEventFired(paramName);
		// The loot animation's EVENT_LOOT curve event is the point at which the bola becomes
		// visible.
		if (paramName == ManslayerAnimController.EVENT_LOOT)
			m_manslayerCtrl.EnableBolaAttachment(true);
	}
}

public class ManslayerLootIdleState : ManslayerAnimState
{
	/// <summary>
	/// This adds nothing to the base state. It is used for both loot-idle hashes, which
	/// IsInLootState still counts.
	/// </summary>
	public ManslayerLootIdleState(GameObject obj) : base(obj) {}
}

public class ManslayerRangeAttackState : ManslayerAnimState
{
	public ManslayerRangeAttackState(GameObject obj) : base(obj) {}
	
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		
		// The RangeAttack request is consumed when the transition starts.
		m_manslayerCtrl.SetAnimFlag(ManslayerAnimController.PARAM_RANGE_ATTACK, false);
	}
}
