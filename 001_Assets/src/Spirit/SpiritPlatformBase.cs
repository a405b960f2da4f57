/*
 * Spirit platform base that adds attachment tracking, trickster timing and event forwarding to
 * SpiritObject. Start subscribes to the activating object's fade, to child AutoparentCharacter
 * events and to HangOnLedge and Land game events, and OnDestroy removes the same handlers. Each
 * PreUpdate first counts actors parented under the platform to raise Attach or Detach, then
 * advances the trickster timers. In trickster mode, an actor autoparenting onto the platform or
 * hanging from its ledge starts a countdown that deactivates it after m_tricksterDuration; with
 * m_tricksterReset, disappearing starts a second countdown that reactivates it after
 * m_tricksterResetDuration.
 */
using UnityEngine;


public abstract class SpiritPlatformBase : SpiritObject
{
	public const string PARAM_COMPLETE		= "Complete";
	public const string PARAM_TRICKSTER		= "Trickster";

	public bool	m_trickster				= false;
	public bool m_tricksterReset		= false;
	public float m_tricksterDuration	= 5.0f;
	public float m_tricksterResetDuration = 5.0f;
	public bool	m_animateTrickster		= false;

	/// <summary>
	/// Both timers are created in Awake, so any code that runs before Awake cannot use them.
	/// </summary>
	protected Timer m_tricksterTimer;
	protected Timer m_tricksterResetTimer;
	/// <summary>
	/// While true, ShouldAppear returns false, which keeps a tricked platform from reappearing
	/// until ActivatePlatform clears the flag.
	/// </summary>
	protected bool	m_tricksterStarted	= false;
	
	protected int m_attachedActorCount;

	/// <summary>
	/// Full-path state hashes used as keys when registering animator states in CreateAnimStates.
	/// </summary>
	protected int m_idleState		= Animator.StringToHash("Main.Idle");
	protected int m_tricksterState	= Animator.StringToHash("Main.Trickster");


	//
	// Spirit Methods
	//
	protected override void Awake()
	{
		base.Awake();

		m_tricksterTimer = new Timer();
		m_tricksterResetTimer = new Timer();
	}

	
	//
	// MonoBehaviour Methods
	//
	protected override void Start()
	{
		base.Start();

		// start activated
		IsActive = true;
		m_attachedActorCount = 0;
		m_tricksterStarted = false;

		// A proximity-activated platform follows its activating object's current active state
		// instead of starting active.
		if(m_proximityActivated == true &&
		   m_activatingObject != null)
		{
			m_alphaMorpher = m_activatingObject.GetComponent<TimedAlphaMorpher>();
			if(m_alphaMorpher)
			{
				m_alphaMorpher.FadeComplete += OnFinishedFading;
			}

			IsActive = m_activatingObject.activeInHierarchy;
		}

		// subscribe
		AutoparentCharacter[] autoparents = gameObject.GetComponentsInChildren<AutoparentCharacter>();
		foreach(AutoparentCharacter autoparent in autoparents)
		{
			autoparent.AutoparentingOccurred += OnAutoparenting;
		}

		GameEventManager.Instance.Subscribe(OnGameEventHang, GameEvent.HangOnLedge);
		GameEventManager.Instance.Subscribe(OnGameEventLand, GameEvent.Land);
	}

	protected override void CreateAnimStates()
	{
		// States are only registered when at least one animator state machine exists.
		if(m_animFSMs.Count > 0)
		{
			AddAnimationState(AnimLayerType.Main, m_idleState, new SpiritAnimState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_tricksterState, new SpiritAnimState(gameObject));
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// unsubscribe
		if(m_proximityActivated == true &&
		   m_activatingObject != null)
		{
			// The morpher is looked up again here so the handler is removed from the same
			// component it was added to in Start.
			m_alphaMorpher = m_activatingObject.GetComponent<TimedAlphaMorpher>();
			if(m_alphaMorpher)
			{
				m_alphaMorpher.FadeComplete -= OnFinishedFading;
			}
		}

		AutoparentCharacter[] autoparents = gameObject.GetComponentsInChildren<AutoparentCharacter>();
		foreach(AutoparentCharacter autoparent in autoparents)
		{
			autoparent.AutoparentingOccurred -= OnAutoparenting;
		}

		GameEventManager.Instance.Unsubscribe(OnGameEventHang, GameEvent.HangOnLedge);
		GameEventManager.Instance.Unsubscribe(OnGameEventLand, GameEvent.Land);
	}


	protected override void PreUpdate()
	{
		base.PreUpdate();

		// Attachments are processed before the trickster update, so an actor that attaches in a
		// frame is counted before the timers advance.
		ProcessAttachments();
		UpdateTrickster();
	}


	//
	// Methods
	//
	public virtual bool IsInMotion { get { return false; } }
	public virtual bool IsInUse { get { return m_attachedActorCount > 0; } }

	// virtual MP interface
	public virtual void StartLedgeTipLeft() {}
	public virtual void StartLedgeTipRight() {}
	public virtual void StartJumpDepression() {}
	
	public virtual void StartForwardMotion() {}
	public virtual void StartReverseMotion() {}
	public virtual void StopMotion() {}


	public override void DeactivatePlatform()
	{
		// The flag is set before the base call, so ShouldAppear and DoDisappear already see the
		// trickster as started if the base deactivation reaches them.
		m_tricksterStarted = true;
		base.DeactivatePlatform();

		if(m_animateTrickster == true)
		{
			m_anim.SetBool(PARAM_TRICKSTER, true);
		}
	}

	public override void ActivatePlatform()
	{
		// Both countdowns are stopped here, which also ends the reset timer that UpdateTrickster
		// does not stop itself.
		m_tricksterTimer.StopTiming();
		m_tricksterResetTimer.StopTiming();

		base.ActivatePlatform();
		m_tricksterStarted = false;

		if(SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.Activate));
		}
	}
	

	protected override bool ShouldAppear()
	{
		return base.ShouldAppear() && !m_tricksterStarted;
	}

	protected override void DoDisappear()
	{
		base.DoDisappear();

		// The reset countdown starts only when the disappearance was caused by the trickster and
		// resetting is enabled.
		if(m_tricksterReset && m_tricksterStarted)
		{
			m_tricksterResetTimer.StartTiming();
		}
	}

	protected void OnAutoparenting(AutoparentCharacter trigger, AutoparentEventArgs args)
	{
		// act only if we are the parent
		if(trigger.transform.IsChildOf(transform) &&
		   m_trickster == true &&
		   m_tricksterTimer.IsTiming() == false &&
		   args.m_started == true)
		{
			StartTrickster();
		}
	}

	protected void StartTrickster()
	{
		m_tricksterStarted = true;
		m_tricksterTimer.StartTiming();
	}

	protected void UpdateTrickster()
	{
		if(m_trickster == true)
		{
			// Neither countdown is checked unless one of the two timers is running.
			if(m_tricksterTimer.IsTiming() == true ||
			   m_tricksterResetTimer.IsTiming() == true)
			{
				// deactivation timer is running
				if(m_tricksterTimer.IsRunElapsed(m_tricksterDuration) == true)
				{
					// stop ticking
					m_tricksterTimer.StopTiming();

					// deactivate ourselves
					DeactivatePlatform();
				}

				// activation timer is running
				if(m_tricksterResetTimer.IsRunElapsed(m_tricksterResetDuration) == true)
				{
					// activate ourself
					ActivatePlatform();
				}
			}
		}
	}

	//
	// attachments
	//
	protected virtual void ProcessAttachments()
	{
		// GetComponentsInChildren includes inactive-excluded children only, and the count covers
		// every actor currently parented under the platform.
		CharacterAnimBase[] attachedActors = gameObject.GetComponentsInChildren<CharacterAnimBase>();

		// Events fire only on the change between empty and occupied; for example, 2 to 1 actors
		// raises nothing, and 1 to 0 raises Detach.
		if(m_attachedActorCount > 0 && attachedActors.Length == 0) // we were attached
		{
			OnDetachment();
		}
		else if(m_attachedActorCount <= 0 && attachedActors.Length > 0) // we were not attached
		{
			OnAttachment();
		}

		m_attachedActorCount = attachedActors.Length;
	}

	protected virtual void OnAttachment()
	{
		if(SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.Attach, m_activatingObject));
		}
	}

	protected virtual void OnDetachment()
	{
		if(SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.Detach, m_activatingObject));
		}
	}


	//
	// events
	//
	protected virtual void OnGameEventHang(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		if(evt == GameEvent.HangOnLedge && args is LedgeDangleArgs)
		{
			LedgeDangleArgs ledgeArgs = args as LedgeDangleArgs;

			// check if actor grabbed ledge of this object
			bool isLedgeNull = ledgeArgs.m_ledge != null;
			// Both the ledge transform and the IsChildOf test read m_ledge directly.
			bool isLedgeTransformNull = ledgeArgs.m_ledge.transform != null;
			bool isLedgeTransformOurs = ledgeArgs.m_ledge.transform.IsChildOf(transform);
			if(isLedgeNull == true && isLedgeTransformNull == true && isLedgeTransformOurs == true && SpiritPlatEventOccurred != null)
			{
				SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.LedgeGrab, null));
			}

			// check if trickster should start ticking
			if(m_trickster == true && isLedgeTransformOurs == true && m_tricksterTimer.IsTiming() == false)
			{
				StartTrickster();
			}
		}
	}
	
	protected virtual void OnGameEventLand(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		// check if we landed on this object
		bool isTransformNull = instigator.transform != null;
		// JumpLand is raised only when the landing instigator's transform lies inside this
		// platform's hierarchy.
		bool isTransformOurs = instigator.transform.IsChildOf(transform);
		if(evt == GameEvent.Land && isTransformNull == true && isTransformOurs == true && SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.JumpLand, null));
		}
	}
}
