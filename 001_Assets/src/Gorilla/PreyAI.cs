/*
 * Abstract base for prey that reacts to shared game events and chooses escape routes. Start caches
 * the Targetable, creates the flee timer, clears IsTrapped and subscribes OnGameEvent; CleanUp
 * unsubscribes it. A bola hit or hunting damage on the Targetable kills the prey, with
 * m_deathWasPredator set before OnDeath runs. A bola event close enough on x sends it to FLEEING
 * instead. SetFleeDestination heads for the reachable EscapePoint with the shortest path and no
 * threat in between, or marks the prey trapped; ShouldUpdateFleePath limits how often it reruns.
 */
using System.Collections.Generic;
using UnityEngine;
using VectorUtils = MathUtils.VectorUtils;


//--------------------------------------------------
// Core Prey AI class
//--------------------------------------------------
public abstract class PreyAI : NonPlayerAI
{
	/// <summary>
	/// The flee point is pulled back toward the prey on x by this much: prey at x=0 and an escape
	/// point at x=10 give x=9.5.
	/// </summary>
	public float m_escapeAnimDistance = 0.5f;
	/// <summary>
	/// Seconds between flee path replans.
	/// </summary>
	public float m_fleeUpdateTime = 1.0f;
	
	/// <summary>
	/// Local pose applied after a predator kill.
	/// </summary>
	public Vector3 m_predatorDeathPosition;
	public Vector3 m_predatorDeathRotation;
	
	protected Timer m_fleeUpdateTimer;
	
	protected bool m_deathWasPredator = false;
	
	//--------------------------------------------------
	protected PreyAI() : base() {}
	
	//--------------------------------------------------
	protected override void Start()
	{
		base.Start();
		
		m_targetable = GetComponent<Targetable>();
		
		m_fleeUpdateTimer = new Timer();

		IsTrapped = false;
		GameEventManager.Instance.Subscribe(OnGameEvent);
	}
	
	//--------------------------------------------------
	public override void CleanUp()
	{
		// Pairs with the subscription made in Start.
		GameEventManager.Instance.Unsubscribe(OnGameEvent);
		
		base.CleanUp();
	}
	
	//--------------------------------------------------
	private void OnGameEvent(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		switch(evt)
		{
			case GameEvent.BolaAttack:
				BolaEventArgs bolaArgs = args as BolaEventArgs;
				if(bolaArgs == null)
				{
					return;
				}
				// Bola events from the event manager carry no projectile, so null is passed.
				OnBolaEvent(null, bolaArgs);
				break;
			
			case GameEvent.HuntingAttack:
				if(instigator == null)
				{
					Logging.LogError("Hunting attack must stop... :(");
					break;
				}
				Hunting hunting = instigator.GetComponent<Hunting>();
				// Hunting attacks are handled only when the instigator has a Hunting component and
				// the args are HuntingArgs.
				if (hunting != null && args is HuntingArgs)
				{
					OnHuntingAttack(hunting, args as HuntingArgs);
				}
				break;
			
			default: break;
		}
	}
	
	//--------------------------------------------------
	protected override void OnBolaEvent(BolaProjectile projectile, BolaEventArgs args)
	{
		// A hit on this prey's own targetable object is fatal.
		if(args.m_type == BolaEventType.Hit &&
			m_targetable != null && args.m_hitObj == m_targetable.gameObject)
		{
			m_deathWasPredator = false;
			OnDeath();
		}
		else if(Mathf.Abs(args.m_point.x - this.transform.position.x) < m_detectionDistance && !IsInState((int)PreyAIStateID.FLEEING))
		{
			GotoState((int)PreyAIStateID.FLEEING); 
		}
	}
	
	protected void OnHuntingAttack(Hunting hunter, HuntingArgs args)
	{
		if(args.m_type == HuntingEventType.Damage &&
			m_targetable != null && args.m_damagedObj == m_targetable)
		{
			m_deathWasPredator = true;
			OnDeath();
			// Pose is set after OnDeath, so it is the last transform write of this handler.
			this.transform.localPosition = m_predatorDeathPosition;
			this.transform.localEulerAngles = m_predatorDeathRotation;
		}
	}
	
	//--------------------------------------------------	
	public void StartFleeUpdateTimer()
	{
		m_fleeUpdateTimer.StartTiming();
	}
	
	//--------------------------------------------------	
	public bool ShouldUpdateFleePath
	{
		get
		{
			// Reading has a side effect: a true result restarts the timer, so it is true about
			// once per m_fleeUpdateTime, and a second read in the same frame returns false.
			bool update = m_fleeUpdateTimer.IsRunElapsed(m_fleeUpdateTime);
			if(update)
			{
				m_fleeUpdateTimer.StartTiming();
			}
			return update;
		}
	}
	
	//--------------------------------------------------	
	public void SetFleeDestination()
	{
		if(m_waypoints == null)
		{
			// Without waypoints there is nowhere to flee.
			IsTrapped = true;
			return;
		}
		
		List<Waypoint> waypoints = new List<Waypoint>();
		m_waypoints.FindTaggedWaypoints("EscapePoint", ref waypoints);
		
		// refine
		for(int i = 0; i < waypoints.Count; ++i)
		{
			Waypoint w = waypoints[i];
			
			bool refine = false;
			
			// traveling towards threat?
			foreach(GameObject target in m_targetList)
			{
				// Any escape point whose route from here passes a target's position is dropped.
				if(VectorUtils.IsPointBetweenPoints(target.transform.position, this.transform.position, w.transform.position))
				{
					refine = true;
					break;
				}
			}
			
			if(refine)
			{
				// Decrementing i after removal keeps the next waypoint from being skipped.
				waypoints.RemoveAt(i--);
			}
		}
		
		if(waypoints.Count > 0)
		{
			// find which we can get to quickest
			float shortestPath = float.MaxValue;
			int shortestIndex = -1;
			
			for(int i = 0; i < waypoints.Count; ++i)
			{
				float distance = m_waypoints.GetPath(this, waypoints[i].transform.position, sweepCharCtrl: false);
				// Paths of zero or negative length are ignored; if every candidate is ignored,
				// nothing moves and IsTrapped stays unchanged.
				if(distance > 0.0f && distance < shortestPath)
				{
					shortestPath = distance;
					shortestIndex = i;
				}
			}
			
			if(shortestIndex >= 0)
			{
				Vector3 targetPos = waypoints[shortestIndex].transform.position;
				targetPos.x += m_escapeAnimDistance * (targetPos.x > this.transform.position.x ? -1.0f : 1.0f);
				MoveToPoint(targetPos, force: false);
			}
		}
		else
		{
			// This method only ever sets IsTrapped to true; it never clears it.
			IsTrapped = true;
		}
	}
	
	//--------------------------------------------------	
	public bool IsTrapped { get; set; }
}
