using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base AI of the enemies and NPCs: keeps the list of targets (the players), notices them,
/// reacts to bola attacks and drives its character controller as its input proxy.
/// </summary>
public abstract class NonPlayerAI : BaseAI, IAnimationInput
{
	#region public member data

	public float m_detectionDistance = 5.0f;		// targets in front of us and closer than this are noticed
	public float m_perilDistance = 2.0f;			// targets closer than this are noticed whichever way we face
	public float m_blindDetectionDistance = 1.0f;	// targets closer than this are sensed without being seen

	[SerializeField]
	[HideInInspector]
	public int m_damageDefID = Def.DefaultValue;

	#endregion


	#region Internal fields

	protected DamageDef m_damageDef;
	protected Targetable m_targetable;

	protected List<GameObject> m_targetList;
	protected GameObject m_overrideTarget;

	protected bool m_targetBlindDetected;

	#endregion


	#region Properties

	public bool HasValidTargets
	{
		get { return (m_targetList != null) && (m_targetList.Count > 0); }
	}

	public bool ProhibitAttack { get; set; }

	// Horizontal offset from the target the AI heads to when pursuing it
	public virtual float PursuitOffset { get; set; }

	#endregion


	#region Unity functions

	protected NonPlayerAI() : base()
	{
	}

	protected override void Awake()
	{
		base.Awake();

		GameEventManager.Instance.Subscribe(OnBolaGameEvent, GameEvent.BolaAttack);
	}

	protected override void Start()
	{
		base.Start();

		m_targetable = GetComponent<Targetable>();

		if (m_damageDefID != Def.DefaultValue)
		{
			DamageDefDB db = Game.AcquireDatabase<DamageDefDB>();
			if (db != null)
			{
				m_damageDef = db.Defs.FindByID(m_damageDefID) as DamageDef;
			}
		}

		CreateTargetList();
	}

	protected override void OnDestroy()
	{
		GameEventManager.Instance.Unsubscribe(OnBolaGameEvent, GameEvent.BolaAttack);

		base.OnDestroy();
	}

	protected override void Update()
	{
		// The players may spawn after us
		if (!HasValidTargets)
		{
			CreateTargetList();
		}

		base.Update();

		if (m_aiEnabled && !IsDead)
		{
			UpdateBlindDetection();
		}
	}

	#endregion


	#region Targeting functions

	/// <summary>
	/// Builds the list of objects this AI hunts or fears: the players.
	/// </summary>
	protected virtual void CreateTargetList()
	{
		m_targetList = new List<GameObject>();

		GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
		if (girl != null)
		{
			m_targetList.Add(girl);
		}

		GameObject companion = PlayerManager.GetPlayer(ActorType.Companion);
		if (companion != null)
		{
			m_targetList.Add(companion);
		}
	}

	/// <summary>
	/// Forces the AI onto one target (null gives it back its own choice).
	/// </summary>
	public void OverrideTarget(GameObject target)
	{
		m_overrideTarget = target;

		if (m_overrideTarget != null)
		{
			m_currentTarget = m_overrideTarget;
		}
	}

	/// <summary>
	/// The overriding target, else the target we noticed, else the closest of our targets.
	/// </summary>
	public override GameObject GetCurrentTarget()
	{
		if (m_overrideTarget != null)
		{
			return m_overrideTarget;
		}

		if (m_currentTarget == null)
		{
			m_currentTarget = FindClosestTarget();
		}

		return m_currentTarget;
	}

	private GameObject FindClosestTarget()
	{
		if (!HasValidTargets)
		{
			return null;
		}

		GameObject closest = null;
		float closestDistSq = float.MaxValue;

		foreach (GameObject target in m_targetList)
		{
			if (target == null || !target.activeInHierarchy)
			{
				continue;
			}

			float distSq = (target.transform.position - transform.position).sqrMagnitude;
			if (distSq < closestDistSq)
			{
				closest = target;
				closestDistSq = distSq;
			}
		}

		return closest;
	}

	public bool IsFacingTarget(Transform target)
	{
		return Vector3.Dot(transform.forward, target.position - transform.position) > 0.0f;
	}

	/// <summary>
	/// Looks for a target we can notice: in front of us within the detection distance, or anywhere within the peril distance.
	/// Stealthy targets are only noticed within the peril distance. The noticed target becomes the current target.
	/// </summary>
	public bool ScanForTargets()
	{
		if (m_overrideTarget != null)
		{
			return ScanTarget(m_overrideTarget);
		}

		if (!HasValidTargets)
		{
			return false;
		}

		foreach (GameObject target in m_targetList)
		{
			if (ScanTarget(target))
			{
				return true;
			}
		}

		return false;
	}

	protected bool ScanTarget(GameObject target)
	{
		if (target == null || !target.activeInHierarchy)
		{
			return false;
		}

		float distSq = (target.transform.position - transform.position).sqrMagnitude;
		bool inPeril = distSq < MathUtils.Square(m_perilDistance);

		if (!inPeril)
		{
			if (distSq > MathUtils.Square(m_detectionDistance) || !IsFacingTarget(target.transform))
			{
				return false;
			}

			CharacterAnimBase animCtrl = target.GetComponent<CharacterAnimBase>();
			if (animCtrl != null && animCtrl.IsStealthy())
			{
				return false;
			}
		}

		m_currentTarget = target;
		return true;
	}

	/// <summary>
	/// Senses a target that comes very close, whatever we face or do; OnBlindDetectTarget is called when it arrives.
	/// </summary>
	protected void UpdateBlindDetection()
	{
		GameObject sensed = null;

		if (HasValidTargets)
		{
			foreach (GameObject target in m_targetList)
			{
				if (target != null && target.activeInHierarchy &&
				    (target.transform.position - transform.position).sqrMagnitude < MathUtils.Square(m_blindDetectionDistance))
				{
					sensed = target;
					break;
				}
			}
		}

		if (sensed != null && !m_targetBlindDetected)
		{
			m_currentTarget = sensed;
			OnBlindDetectTarget();
		}

		m_targetBlindDetected = (sensed != null);
	}

	protected virtual void OnBlindDetectTarget()
	{
	}

	#endregion


	#region Combat functions

	public virtual void Attack()
	{
		m_animCtrl.SetAnimFlag(CharacterAnimBase.PARAM_ATTACK, true);
	}

	private void OnBolaGameEvent(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		BolaEventArgs bolaArgs = args as BolaEventArgs;
		if (bolaArgs == null)
		{
			return;
		}

		BolaProjectile projectile = (instigator != null) ? instigator.GetComponent<BolaProjectile>() : null;
		OnBolaEvent(projectile, bolaArgs);
	}

	/// <summary>
	/// A bola was launched, thrown, hit something or was destroyed. When it hits us, its thrower becomes our target.
	/// </summary>
	protected virtual void OnBolaEvent(BolaProjectile projectile, BolaEventArgs args)
	{
		if (args.m_type == BolaEventType.Hit && m_targetable != null && args.m_hitObj == m_targetable.gameObject && args.m_hunter != null)
		{
			m_currentTarget = args.m_hunter.gameObject;
		}
	}

	#endregion


	#region Input Interface Functions

	public virtual float GetDesiredSpeed()
	{
		return Mathf.Clamp(m_desiredSpeed, -ClampSpeed, ClampSpeed);
	}

	public virtual float GetDesiredStance()
	{
		if (m_shouldJump)
		{
			return 1.0f;
		}
		else if (m_shouldDrop)
		{
			return -1.0f;
		}
		return m_desiredVertical;
	}

	public virtual bool IsJumpRequested()
	{
		bool success = m_animCtrl.ForceJump || m_shouldJump;
		m_animCtrl.ForceJump = false;
		return success;
	}

	public virtual bool IsJumpHeld()
	{
		return false;
	}

	public virtual bool IsJumpStopRequested()
	{
		bool success = m_animCtrl.ForceJumpStop;
		m_animCtrl.ForceJumpStop = false;
		return success;
	}

	public virtual bool IsInteractRequested()
	{
		bool success = m_animCtrl.ForceInteractionStart;
		m_animCtrl.ForceInteractionStart = false;
		return success;
	}

	public virtual bool IsInteractHeld()
	{
		return false;
	}

	public virtual bool IsInteractGranted(InteractUsage usage)
	{
		return false;
	}

	public virtual bool IsInteractStopRequested(bool reset = true)
	{
		bool success = m_animCtrl.ForceInteractionStop;
		if (reset)
		{
			m_animCtrl.ForceInteractionStop = false;
		}
		return success;
	}

	public virtual bool IsSpecialRequested()
	{
		return false;
	}

	public virtual bool IsSpecialStopRequested()
	{
		return false;
	}

	public virtual bool IsSpecialHeld()
	{
		return false;
	}

	public virtual bool IsToggleRequested()
	{
		return false;
	}

	public virtual bool IsAI()
	{
		return true;
	}

	// Non-player characters keep acting while the players' input is ignored
	public virtual bool IsInputIgnored()
	{
		return false;
	}

	public virtual bool UseDirectionToStartTraversal()
	{
		return false;
	}

	public virtual float GetSecondaryStickHorz()
	{
		return 0.0f;
	}

	public virtual float GetSecondaryStickVert()
	{
		return 0.0f;
	}

	#endregion
}
