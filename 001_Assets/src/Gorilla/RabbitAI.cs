/*
 * Implements a prey that cycles through idle, scanning, panicking, exploring, fleeing and dead.
 * Start creates three timers and all six states before entering IDLE, because IDLE's entry starts
 * the scan timer. Each timer gets a freshly randomized duration whenever it starts, and the states
 * poll the timer properties to move on. ScanForDanger and Panic weigh targets' distance, facing
 * and stealth to choose PANICKING or FLEEING. OnSafeScan picks IDLE or EXPLORING, and
 * SetExploreDestination moves along x or to a random waypoint. A child InteractionTrigger is
 * hidden on the first Update and shown again on death.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------
// Generic Rabbit AI implementation
//--------------------------------------------------
public class RabbitAI : PreyAI
{
	/// <summary>
	/// Each base time is varied by its paired variance through MathUtils.RandomAdjustByPercentage
	/// each time its timer starts.
	/// </summary>
	public float m_scanForDangerTime = 8.0f;
	public float m_scanTimeVariance = 0.25f;	
	public float m_scanForDangerDuration = 4.0f;
	public float m_scanDurationVariance = 0.25f;
	public float m_panicTime = 4.0f;
	public float m_panicTimeVariance = 0.25f;
	
	public float m_exploreRangeMin = 1.0f;
	public float m_exploreRangeMax = 4.0f;
	public float m_exploreTurnChance = 0.8f;
	/// <summary>
	/// Chance of EXPLORING after a safe scan: 0.7 gives EXPLORING 70% of the time, IDLE otherwise.
	/// </summary>
	public float m_exploreChance = 0.7f;
	public float m_exploreAdjacentChance = 0.8f;
	
	/// <summary>
	/// Scales detection and peril distances for targets in front; detection 3 becomes 6 when
	/// facing.
	/// </summary>
	public float m_facingThreatModifier = 2.0f;
		
	protected InteractionTrigger m_consumable;
	
	protected Timer m_scanTimer;
	protected float m_actualTimeToScan;
	
	protected Timer m_scanDurationTimer;
	protected float m_actualScanDuration;
	
	protected Timer m_panicTimer;
	protected float m_actualPanicDuration;
	
	private RabbitAnimController m_rabbitAnimCtrl;

	//--------------------------------------------------
	public RabbitAI() : base() {}
	
	//--------------------------------------------------
	public override List<string> GetAIStateNames()
	{
		List<string> names = new List<string>();
		// Adds a name for every integer value from IDLE through DEAD inclusive.
		for(PreyAIStateID i = PreyAIStateID.IDLE; i <= PreyAIStateID.DEAD; ++i)
		{
			names.Add(i.ToString());
		}
		return names;
	}
	
	//--------------------------------------------------
	protected override void Start()
	{
		base.Start();
		
		// Set here, after base.Start and before the states are added.
		m_aiEnabled = true;
		
		m_scanTimer = new Timer();
		m_scanDurationTimer = new Timer();
		m_panicTimer = new Timer();
		
		// cache anim ctrl as RabbitAnimController
		m_rabbitAnimCtrl = m_animCtrl as RabbitAnimController;

		// add AI states
		AddState((int)PreyAIStateID.IDLE, new RabbitAIIdleState((int)PreyAIStateID.IDLE, gameObject));
		AddState((int)PreyAIStateID.SCANNING, new RabbitAIScanForDangerState((int)PreyAIStateID.SCANNING, gameObject));
		AddState((int)PreyAIStateID.PANICKING, new RabbitAIPanicState((int)PreyAIStateID.PANICKING, gameObject));
		AddState((int)PreyAIStateID.EXPLORING, new RabbitAIExploreState((int)PreyAIStateID.EXPLORING, gameObject));
		AddState((int)PreyAIStateID.FLEEING, new RabbitAIFleeState((int)PreyAIStateID.FLEEING, gameObject));
		AddState((int)PreyAIStateID.DEAD, new RabbitAIDeathState((int)PreyAIStateID.DEAD, gameObject));
	
		// Must follow AddState and timer creation, since IDLE's OnEnter calls StartScanTimer.
		GotoState((int)PreyAIStateID.IDLE);
	}

	//--------------------------------------------------
	protected override void Update()
	{
		if(!m_consumable)
		{
			// Runs only until found; GetComponentInChildren skips inactive objects by default, and
			// the deactivated trigger stays cached afterward.
			m_consumable = gameObject.transform.GetComponentInChildren<InteractionTrigger>();
			
			m_consumable.gameObject.SetActive(false);
		}
		
		base.Update();
	}
	
	//--------------------------------------------------
	public override GameObject GetCurrentTarget()
	{
		// The rabbit never reports a current target.
		return null;
	}
	
	//--------------------------------------------------	
	public override void OnDeath()
	{
		base.OnDeath();
		
		if(m_consumable)
		{
			m_consumable.gameObject.SetActive(true);
		}
		
		// m_deathWasPredator is set by PreyAI before OnDeath is called, so it selects the matching
		// death animation.
		m_animCtrl.SetAnimFlag(m_deathWasPredator ? "PredatorDeath" : "Death", true);
		
		GotoState((int)PreyAIStateID.DEAD);
	}
	
	//--------------------------------------------------
	public void StartScanTimer()
	{
		m_actualTimeToScan = MathUtils.RandomAdjustByPercentage(m_scanForDangerTime, m_scanTimeVariance);
		
		m_scanTimer.StartTiming();
	}
	
	//--------------------------------------------------
	public bool IsScanForDangerTime
	{
		get { return m_scanTimer.IsRunElapsed(m_actualTimeToScan); }
	}
	
	//--------------------------------------------------
	public void StopScanTimer()
	{
		m_scanTimer.StopTiming();
	}
	
	//--------------------------------------------------
	public void StartScanDurationTimer()
	{
		m_actualScanDuration = MathUtils.RandomAdjustByPercentage(m_scanForDangerDuration, m_scanDurationVariance);
		m_scanDurationTimer.StartTiming();
	}
	
	//--------------------------------------------------
	public bool IsScanForDangerFinished
	{
		get { return m_scanDurationTimer.IsRunElapsed(m_actualScanDuration); }
	}
	
	//--------------------------------------------------
	public void StopScanDurationTimer()
	{
		m_scanDurationTimer.StopTiming();
	}

	//--------------------------------------------------
	public void StartPanicTimer()
	{
		m_actualPanicDuration = MathUtils.RandomAdjustByPercentage(m_panicTime, m_panicTimeVariance);
		m_panicTimer.StartTiming();
	}
	
	//--------------------------------------------------
	public bool IsPanicFinished
	{
		get { return m_panicTimer.IsRunElapsed(m_actualPanicDuration); }
	}
	
	//--------------------------------------------------
	public void StopPanicTimer()
	{
		m_panicTimer.StopTiming();
	}

	//--------------------------------------------------
	public void PlayScanForDangerAnimation(bool scan)
	{
		m_animCtrl.SetAnimFlag("Scan", scan);
	}
	
	//--------------------------------------------------
	public void PlayPanicAnimation(bool panic)
	{
		m_animCtrl.SetAnimFlag("Panic", panic);
    }
    
    //--------------------------------------------------
    public void PlayEscapeAnimation()
    {        
        m_animCtrl.SetAnimFlag("Escape", true);
    }
    
	//--------------------------------------------------
	public void OnSafeScan()
	{
		GotoState(UnityEngine.Random.value >= m_exploreChance ? (int)PreyAIStateID.IDLE : (int)PreyAIStateID.EXPLORING);
	}
	
	//--------------------------------------------------
	public void ScanForDanger(bool canPanic)
	{
		if(m_targetList == null)
		{
			return;
		}
		
		foreach(GameObject target in m_targetList)
		{
			if(target == null || !target.activeSelf)
			{
				continue;
			}
			
			Vector3 offset = target.transform.position - transform.position;
			// Squared distance is compared with squared radii, avoiding a square root.
			float dist = offset.sqrMagnitude;
			
			offset.Normalize();
			bool facing = Vector3.Dot(transform.forward, offset) > 0.0f;
			
			float threat = facing ? m_detectionDistance * m_facingThreatModifier : m_detectionDistance;
			// Panic is checked before peril for each target, and panic only applies when canPanic
			// is true. With detection 3 and modifier 2, a facing target at distance 4 (16 < 36)
			// triggers it.
			if(canPanic && dist < (threat * threat))
			{
				m_currentThreat = target;
				GotoState((int)PreyAIStateID.PANICKING);
				return;
			}
	
			float peril = facing ? m_perilDistance * m_facingThreatModifier : m_perilDistance;
			if(dist < (peril * peril))
			{
				CharacterAnimBase animCtrl = target.GetComponent<CharacterAnimBase>();
				// Inside peril range, a target without a CharacterAnimBase, or one not in
				// StealthMode, triggers fleeing.
				if(animCtrl == null || !animCtrl.StealthMode)
				{
					m_currentThreat = target;
					GotoState((int)PreyAIStateID.FLEEING);
					return;
				}
			}
		}
	}
	
	//--------------------------------------------------
	public void Panic()
	{
		// Reads the anim controller's IsPanicked, not this class's IsPanicked property.
		if(!m_rabbitAnimCtrl.IsPanicked || m_targetList == null)
		{
			return;
		}
		
		foreach(GameObject target in m_targetList)
		{
			if(!target.activeSelf)
			{
				continue;
			}
			
			CharacterAnimBase animCtrl = target.GetComponent<CharacterAnimBase>();
			bool noticed = !animCtrl.IsStealthy();
				
			BolaAttack bola = target.GetComponent<BolaAttack>();
			bool spinning = bola != null && bola.IsSpinning;
			
			// The loop continues after GotoState, so the last matching target ends up as
			// m_currentThreat.
			if(noticed || spinning)
			{
				m_currentThreat = target;
				GotoState((int)PreyAIStateID.FLEEING);
			}
		}
	}

	//--------------------------------------------------
	public bool IsPanicked { get; set; }

	//--------------------------------------------------
	public void SetExploreDestination()
	{
		ShouldUpdatePath = true;
		
		// manual pathing
		if(m_waypoints == null)
		{
			Vector3 dest = transform.position;
			// With exploreTurnChance 0.8 and IsForwardDirection true, the move is +x only 20% of
			// the time; otherwise it is +x 80% of the time. Distance is 1 to 4 units.
			float turnChance = m_animCtrl.IsForwardDirection ? 1.0f - m_exploreTurnChance : m_exploreTurnChance;
			float range = UnityEngine.Random.Range(m_exploreRangeMin, m_exploreRangeMax) * (UnityEngine.Random.value < turnChance ? 1.0f : -1.0f);
			dest.x += range;
			
			MoveToPoint(dest, force: false);
		}
		else
		{
			// assisted pathfinding
			Waypoint wp = m_waypoints.SelectRandomWaypoint(transform, UnityEngine.Random.value < m_exploreAdjacentChance, true, true);
			// The adjacent flag is true with probability m_exploreAdjacentChance; if no waypoint
			// is returned, nothing moves.
			if(wp)
			{
				MoveToPoint(wp.transform.position, force: false);
			}
		}
	}
}
