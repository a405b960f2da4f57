/*
 * Drives a Little People NPC's animation on top of NPCAnimController, registering state objects
 * for movement, ledges, ladders, ropes, emotes and combat on the Main layer. Start registers the
 * curve event names, shows the chosen model variant, hides the bow and hooks LittlePeopleAI in as
 * input proxy. The controller and the rock states share one rock object. The pickup state's event
 * creates or reactivates it through OnPickupRock, and the throw event or the drop state hides it
 * through OnReleaseRock. Most combat and emote states clear their request flag when their
 * transition begins, and PostUpdate feeds the sign of the current speed back to the Animator as
 * direction.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Little People-specific animation controller implementation.
/// Attach to: All Civilian and Thief archetype Little People
/// </summary>
[RequireComponent(typeof(LittlePeopleAI))]
public class LittlePeopleAnimController : NPCAnimController
{
	// outgoing parameters
	public const string PARAM_SHOOT			= "Shoot";
	/// <summary>
	/// Start also registers this name as a curve event, and the shoot state listens for it to fire
	/// the shoot game event.
	/// </summary>
	public const string PARAM_WEAPON_FIRE	= "WeaponFire";
	public const string PARAM_TANTRUM		= "Tantrum";
	public const string PARAM_TAUNT			= "Taunt";
	public const string PARAM_ROCK_PICKUP	= "PickupRock";
	public const string PARAM_ROCK_THROW	= "ThrowRock";
	public const string PARAM_ROCK_DROP		= "DropRock";
	public const string PARAM_STARTLED		= "Startled";
	public const string PARAM_SIT			= "Sit";

	/// <summary>
	/// These are curve event names handled by the rock pickup and rock throw states.
	/// </summary>
	public const string EVENT_ROCK_PICKUP			= "EventPickupRock";
	public const string EVENT_ROCK_THROW			= "EventThrowRock";
	
	// serialized
	[RangeAttribute(1, 3), AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public int m_modelVarient = 1;
	
	// fields
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public List<GameObject> m_modelVariantObjects;
	/// <summary>
	/// Start hides this model if one is assigned.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public GameObject m_bowModel;
	/// <summary>
	/// The prefab is instantiated once, on the first pickup, and that instance is reused
	/// afterwards.
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public GameObject m_rockPrefab;

	// references
	private LittlePeopleAI m_ai;
	
	// animation state hashes
	protected int m_shootState = Animator.StringToHash("Combat.Shoot");
	/// <summary>
	/// These are Combat-layer hashes for the rock actions. Pickup, throw and drop have their own
	/// state classes, while hold uses the plain base state.
	/// </summary>
	protected int m_pickupRockState = Animator.StringToHash("Combat.PickupRock");
	protected int m_holdRockState = Animator.StringToHash("Combat.HoldRock");
	protected int m_throwRockState = Animator.StringToHash("Combat.ThrowRock");
	protected int m_dropRockState = Animator.StringToHash("Combat.DropRock");
	
	/// <summary>
	/// These are Emote-layer hashes. Tantrum and taunt clear their request flags, and the drum
	/// states use the plain base state.
	/// </summary>
	protected int m_tantrumState = Animator.StringToHash("Emote.Tantrum");
	protected int m_tauntState = Animator.StringToHash("Emote.Taunt");
	protected int m_drumIdleState = Animator.StringToHash("Emote.DrumIdle");
	protected int m_drumStartledState = Animator.StringToHash("Emote.DrumStartled");
	protected int m_drumStartledRunState = Animator.StringToHash("Emote.DrumStartledToRun");
	
	protected int m_pushState = Animator.StringToHash("Interact.Push");
	protected int m_pullState = Animator.StringToHash("Interact.Pull");
	
	protected int m_sitIdleState = Animator.StringToHash("Emote.SitIdle");
	
	// private fields
	private GameObject m_rockAttachment;
	
	// implementation
	protected override void Start()
	{
		// Base Start runs before the listeners and visuals are set up.
		base.Start();
		// This registers the names that the shoot and rock states compare against in
		// OnAnimationEventFired.
		AddCurveEventListener(PARAM_WEAPON_FIRE);
		AddCurveEventListener(EVENT_ROCK_PICKUP);
		AddCurveEventListener(EVENT_ROCK_THROW);
		
		// Only the entry at index m_modelVarient - 1 is shown. For example, with m_modelVarient =
		// 2, index 1 is activated and indexes 0 and 2 are deactivated. Null entries are skipped,
		// and if the list has fewer entries than the variant, every entry ends up hidden.
		for (int i = 0; i < m_modelVariantObjects.Count; ++i)
		{
			GameObject modelObj = m_modelVariantObjects[i];
			if (modelObj != null)		
				modelObj.SetActive(i == (m_modelVarient - 1));
		}
		

		if (m_bowModel != null)		
	 		m_bowModel.SetActive(false);
		
		// The direction starts at 1, and PostUpdate overwrites it each frame.
		m_anim.SetFloat(PARAM_CUR_DIRECTION, 1f);
		
		// There is no rock instance at first, and OnPickupRock creates one on demand.
		m_rockAttachment = null;
		// RequireComponent keeps a LittlePeopleAI on this object, but the proxy is still assigned
		// only when the lookup finds it.
		m_ai = GetComponent<LittlePeopleAI>();
		if (m_ai)
			m_inputProxy = m_ai;
	}
	
	protected override void CreateAnimStates()
	{
		// Nothing is registered if the controller has no FSMs.
		if (m_animFSMs.Count > 0)
		{
			// Idle states
			AddAnimationState(AnimLayerType.Main, m_idleState, new LittlePeopleIdleState(gameObject));

			// Motion states
			AddAnimationState(AnimLayerType.Main, m_motionState, new LittlePeopleMotionState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_turnLState, new HumanoidTurnState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_turnRState, new HumanoidTurnState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_wallStopState, new CharacterWallStopState(gameObject));
			
			// Falling states
		    AddAnimationState(AnimLayerType.Main, m_jumpStartState, new CharacterJumpStartState(gameObject));
		    AddAnimationState(AnimLayerType.Main, m_jumpFallState, new HumanoidJumpFallState(gameObject));
		    AddAnimationState(AnimLayerType.Main, m_jumpLandState, new CharacterJumpLandState(gameObject));
		    AddAnimationState(AnimLayerType.Main, m_slideState, new CharacterSlideState(gameObject));

			// Ledge animations
			AddAnimationState(AnimLayerType.Main, m_ledgeReachState, new CharacterLedgeReachState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ledgeHangState, new CharacterLedgeHangState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ledgeDangleState, new CharacterLedgeDangleState(gameObject));
			// Ledge pull-up uses its own class, which briefly blocks turning once the state's exit
			// transition ends.
			AddAnimationState(AnimLayerType.Main, m_ledgePullUpState, new LittlePeopleLedgePullUpState(gameObject));

			// plummet states
			AddAnimationState(AnimLayerType.Main, m_plummetFallState, new CharacterPlummetFallState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_plummetRiseState, new CharacterPlummetRiseState(gameObject));
			
			// emote states
			AddAnimationState(AnimLayerType.Main, m_tantrumState, new LittlePeopleTantrumState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_tauntState, new LittlePeopleTauntState(gameObject));
			// The drum states use the plain base state, which adds no behaviour beyond
			// CharacterAnimState.
			AddAnimationState(AnimLayerType.Main, m_drumIdleState, new LittlePeopleAnimState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_drumStartledState, new LittlePeopleAnimState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_drumStartledRunState, new LittlePeopleAnimState(gameObject));
			
			// interact states
			AddAnimationState(AnimLayerType.Main, m_pushState, new HumanoidPushState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_pullState, new HumanoidPullState(gameObject));
			
			// sit state
			AddAnimationState(AnimLayerType.Main, m_sitIdleState, new LittlePeopleAnimState(gameObject));
			
			// combat states
			AddAnimationState(AnimLayerType.Main, m_shootState, new LittlePeopleShootState(gameObject));

			// Pickup, throw and drop consume their flags and handle the rock object, while hold
			// needs no extra logic.
			AddAnimationState(AnimLayerType.Main, m_pickupRockState, new LittlePeopleRockPickupState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_holdRockState, new LittlePeopleAnimState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_throwRockState, new LittlePeopleRockThrowState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_dropRockState, new LittlePeopleRockDropState(gameObject));

			// ladder animation states
			AddAnimationState(AnimLayerType.Main, m_ladderAttachTopState, new HumanoidLadderAttachTopState(gameObject));
			// The attach-top revert state has its own class, separate from the plain attach-top
			// state.
			AddAnimationState(AnimLayerType.Main, m_ladderAttachTopRevertState, new HumanoidLadderAttachTopRevertState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderAttachBottomState, new HumanoidLadderAttachBottomState(gameObject));
			
			// Detaching at the top and at the bottom share a class, with a separate instance for
			// each hash.
			AddAnimationState(AnimLayerType.Main, m_ladderDetachTopState, new HumanoidLadderDetachState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderDetachBottomState, new HumanoidLadderDetachState(gameObject));
			
			AddAnimationState(AnimLayerType.Main, m_ladderClimbState, new HumanoidLadderClimbState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ladderDescendState, new HumanoidLadderDescendState(gameObject));			
			AddAnimationState(AnimLayerType.Main, m_ladderSlideState, new HumanoidLadderSlideState(gameObject));
			
			// rope animation states
			AddAnimationState(AnimLayerType.Main, m_ropeHorzMount, new HumanoidRopeHorizontalMountState(gameObject));
			// Forward and backward horizontal traversal use different classes, while both turn
			// hashes share HumanoidHorizontalRopeTurnState.
			AddAnimationState(AnimLayerType.Main, m_ropeHorzTraverseFwd, new HumanoidRopeHorizontalTraversalFwdState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzTraverseBkwd, new HumanoidRopeHorizontalTraversalBkwdState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzDismount, new HumanoidHorizontalRopeDismountState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzDropFwd, new HumanoidHorizontalRopeDropState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzTurnFwd, new HumanoidHorizontalRopeTurnState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeHorzTurnBkwd, new HumanoidHorizontalRopeTurnState(gameObject));
			
			// Mounting a vertical rope from the bottom and from the top use different classes,
			// while both dismount hashes share one class.
			AddAnimationState(AnimLayerType.Main, m_ropeVertMountBottom, new HumanoidVerticalRopeMountState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeVertMountTop, new HumanoidVerticalRopeMountTopState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeVertClimb, new HumanoidVerticalRopeClimbState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_ropeVertDescend, new HumanoidVerticalRopeDescendState(gameObject));			
			AddAnimationState(AnimLayerType.Main, m_ropeVertDismountBottom, new HumanoidVerticalRopeDismountState(gameObject));			
			AddAnimationState(AnimLayerType.Main, m_ropeVertDismountTop, new HumanoidVerticalRopeDismountState(gameObject));			
			AddAnimationState(AnimLayerType.Main, m_ropeVertJumpOff, new HumanoidVerticalRopeJumpOffState(gameObject));			
		}
	}
	
	protected override void PostUpdate()
	{
		base.PostUpdate();
		
		// Mathf.Sign returns 1 for zero or positive input and -1 for negative input. For example,
		// standing still at speed 0 reports 1, and a speed of -2.5 reports -1.
		m_anim.SetFloat(PARAM_CUR_DIRECTION, Mathf.Sign(m_currentSpeedVal));
	}
	
	// animation events
	public void OnPickupRock()
	{
		// The rock is created only once. Later pickups skip this block and reactivate the existing
		// instance, and with no prefab assigned nothing is created at all.
		if (m_rockAttachment == null && m_rockPrefab != null)
		{
			m_rockAttachment = GamestateManager.Instance.InstantiateObject(m_rockPrefab);
			
			// The rock is attached only when this character has AttachmentNodes and the rock has
			// an Attachment. Otherwise it is created but left unattached.
			AttachmentNodes attachNodes = GetComponent<AttachmentNodes>();
			if (attachNodes != null)
			{
				Attachment attach = m_rockAttachment.GetComponent<Attachment>();
				if (attach != null)
					attach.Attach(attachNodes);
			}
		}
		
		// This runs on every pickup, making the kept rock visible again after OnReleaseRock hid
		// it.
		if (m_rockAttachment != null)
			m_rockAttachment.SetActive(true);
	}
	
	public void OnReleaseRock()
	{
		// The rock is hidden but kept, so the next pickup reuses it. This does nothing when no
		// rock exists yet.
		if (m_rockAttachment != null)
			m_rockAttachment.SetActive(false);
	}
}

/// <summary>
/// Little People animation states
/// </summary>
public class LittlePeopleAnimState : CharacterAnimState
{
	/// <summary>
	/// This comes from an as-cast, so it is null when the controller on the GameObject is of
	/// another type.
	/// </summary>
	protected LittlePeopleAnimController m_littlePeopleCtrl;
	
	public LittlePeopleAnimState(GameObject obj) : base(obj)
	{
		m_littlePeopleCtrl = m_animCtrl as LittlePeopleAnimController;
	}
}

public class LittlePeopleIdleState : HumanoidIdleState
{
	protected LittlePeopleAnimController m_littlePeopleCtrl;
	
	public LittlePeopleIdleState(GameObject obj) : base(obj)
	{
		m_littlePeopleCtrl = m_animCtrl as LittlePeopleAnimController;
	}
	
	public override bool OnUpdate()
	{	
		// If the base update reports false, nothing below runs this frame.
		if (!base.OnUpdate())
			return false;
		
		// Both the jump request and the facing and turn checks wait until no transition is
		// running. During a transition, only the base update takes effect.
		if (!m_inTransition)
		{
			if (m_littlePeopleCtrl.CanJump())
			{
				m_littlePeopleCtrl.SetAnimFlag("Jump", true);
			}
			else
			{
				m_littlePeopleCtrl.EnsureProperFacingDirection();
				m_littlePeopleCtrl.CheckForTurn();	
			}
				
		}
		
		return true;
	}
}

public class LittlePeopleMotionState : HumanoidMotionState
{
	protected LittlePeopleAnimController m_littlePeopleCtrl;
	
	public LittlePeopleMotionState(GameObject obj) : base(obj)
	{
		m_littlePeopleCtrl = m_animCtrl as LittlePeopleAnimController;
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		// The collider is adjusted on every entry into the motion state.
		m_littlePeopleCtrl.AdjustCharacterCollider(false, true, true);
	}
	
	public override bool OnUpdate()
	{	
		if (!base.OnUpdate())
			return false;
		
		// As in idle, jumping and turning are handled only once any transition has finished.
		if (!m_inTransition)
		{
			if (m_littlePeopleCtrl.CanJump())
			{
				// The jump start is captured only while the Jump flag is still unset, so it is
				// taken once per jump request.
				if (!m_littlePeopleCtrl.GetAnimFlag("Jump"))
					m_littlePeopleCtrl.InitialJumpPosition = m_target.transform.position;
				m_littlePeopleCtrl.SetAnimFlag("Jump", true);
			}
			else
			{
				 m_littlePeopleCtrl.EnsureProperFacingDirection();
				m_littlePeopleCtrl.CheckForTurn();
			}
			
		}
		
		return true;
	}
}
	
public class LittlePeopleLedgePullUpState : CharacterLedgePullUpState
{
	private LittlePeopleAnimController m_littlePeopleCtrl;
	
	public LittlePeopleLedgePullUpState(GameObject obj) : base(obj)
	{
		m_littlePeopleCtrl = m_animCtrl as LittlePeopleAnimController;
	}
	
	public override void OnExitTransition()
	{
		base.OnExitTransition();
		
		// since our scale changes, we don't want to immediately turn around when we get off the ledge
		m_littlePeopleCtrl.ProhibitTurnForDuration();
	}
}

public class LittlePeopleShootState : LittlePeopleAnimState
{	
	public LittlePeopleShootState(GameObject obj) : base(obj) {}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// The Shoot request is consumed when the transition starts.
		m_littlePeopleCtrl.SetAnimFlag(LittlePeopleAnimController.PARAM_SHOOT, false);
	}
		
	public override void OnAnimationEventFired(string paramName)
	{
		// Only the WeaponFire curve event is handled here, and it is forwarded as the global
		// LittlePeopleShoot game event. Other events and base handling are not called.
		if (paramName == LittlePeopleAnimController.PARAM_WEAPON_FIRE)
			GameEventManager.Instance.FireEvent(GameEvent.LittlePeopleShoot);
	}
}

public class LittlePeopleTantrumState : LittlePeopleAnimState
{
	public LittlePeopleTantrumState(GameObject obj) : base(obj) {}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// The Tantrum request is consumed when the transition starts.
		m_littlePeopleCtrl.SetAnimFlag(LittlePeopleAnimController.PARAM_TANTRUM, false);
	}
}

public class LittlePeopleTauntState : LittlePeopleAnimState
{
	public LittlePeopleTauntState(GameObject obj) : base(obj) {}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// The Taunt request is consumed when the transition starts.
		m_littlePeopleCtrl.SetAnimFlag(LittlePeopleAnimController.PARAM_TAUNT, false);
	}
}


public class LittlePeopleRockPickupState :  LittlePeopleAnimState
{
	public LittlePeopleRockPickupState(GameObject obj) : base(obj) {}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// The PickupRock request is consumed when the transition starts.
		m_littlePeopleCtrl.SetAnimFlag(LittlePeopleAnimController.PARAM_ROCK_PICKUP, false);
	}
	
	public override void OnAnimationEventFired(string paramName)
	{
		// The pickup curve event is the point at which the rock is created or reactivated.
		if (paramName == LittlePeopleAnimController.EVENT_ROCK_PICKUP)
			m_littlePeopleCtrl.OnPickupRock();
	}
}

public class LittlePeopleRockThrowState : LittlePeopleAnimState
{
	public LittlePeopleRockThrowState(GameObject obj) : base(obj) {}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// The ThrowRock request is consumed when the transition starts.
		m_littlePeopleCtrl.SetAnimFlag(LittlePeopleAnimController.PARAM_ROCK_THROW, false);
	}
	
	public override void OnAnimationEventFired(string paramName)
	{
		// The throw event hides the rock, and the instance is kept for the next pickup.
		if (paramName == LittlePeopleAnimController.EVENT_ROCK_THROW)
			m_littlePeopleCtrl.OnReleaseRock();
	}
}

public class LittlePeopleRockDropState : LittlePeopleAnimState
{	
	public LittlePeopleRockDropState(GameObject obj) : base(obj) {}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// The DropRock request is consumed when the transition starts.
		m_littlePeopleCtrl.SetAnimFlag(LittlePeopleAnimController.PARAM_ROCK_DROP, false);
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		// The rock is hidden on entering the drop state itself, not on a curve event.
		m_littlePeopleCtrl.OnReleaseRock();
	}
	
	/// <summary>
	/// This override has an empty body, so any curve event fired during the drop is ignored.
	/// </summary>
	public override void OnAnimationEventFired(string paramName)
	{
	}
}
