/*
 * Base behavior for predators. A predator patrols between a home waypoint and one waypoint on each
 * side, randomly rests or sleeps at pauses, picks the nearest active target, and attacks within
 * boxes around m_attackBone. It also gores the ragdolls of downed targets. State classes drive it
 * through public timers and queries, and transitions use numeric state ids passed to GotoState.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class PredatorAI : NonPlayerAI
{
	/// <summary>
	/// Index 0 is the home waypoint nearest the spawn; 1 and 2 lie on the +x and -x sides.
	/// </summary>
	protected const int NUM_PATROL_POINTS = 3;

	public bool m_attackAutoKills;
	public Transform m_attackBone;

	public float m_patrolRadius = 5.0f;
	public float m_patrolRadiusVariance = 0.4f;	
	public float m_patrolSpeed = 0.2f;
	public float m_patrolSpeedVariance = 0.5f;
	public float m_patrolPauseTime = 5.0f;
	public float m_patrolPauseTimeVariance = 0.5f;
	/// <summary>
	/// Both chances are compared against Random.value. A value of 0.5 rests at about half the
	/// patrol pauses, and 0.3 sleeps during about a third of rests.
	/// </summary>
	public float m_restChance = 0.5f;
	public float m_sleepChance = 0.3f;	
	public float m_restTime = 4.0f;
	public float m_restTimeVariance = 0.5f;		
	/// <summary>
	/// Distance from m_attackBone that every active target must reach before TargetsHaveEscaped
	/// reports true.
	/// </summary>
	public float m_targetEscapeRange = 14.0f;
	
	/// <summary>
	/// Half-widths of the box around m_attackBone in which an attack may start. The larger damage
	/// box is tested when the attack lands.
	/// </summary>
	public float m_attackRangeX = 0.25f;
	public float m_attackRangeY = 0.5f;
	public float m_damageRangeX = 0.5f;
	public float m_damageRangeY = 0.75f;
	
	/// <summary>
	/// Gore ranges bound the ragdoll-to-mouth distances needed to gore. The overshoot is how far
	/// past the ragdoll the approach point is pushed along the facing.
	/// </summary>
	public float m_goreRangeX = 1.0f;
	public float m_goreRangeY = 1.5f;	
	public float m_goreOvershoot = 1.0f;
	
	public float m_vulnerableTime = 2.0f;
	public float m_intimidateTime = 2.0f;
	public float m_defendRagdollSpeed = 0.4f;	

	protected Waypoint[] m_patrolPoints = new Waypoint[NUM_PATROL_POINTS];
	protected Waypoint m_curPatrolPoint;
	
	protected Timer m_patrolTimer;
	protected Timer m_restTimer;
	protected Timer m_vulnerableTimer;
	protected Timer m_intimidateTimer;
	protected float m_patrolActualTime;
	protected float m_restActualTime;
	protected QuadrupedAnimController m_quadrupedAnimCtrl;

	protected Hunting m_huntingAttack;
	
	/// <summary>
	/// Set when Alert has to turn toward the target first; OnTurnComplete raises the Alert flag and
	/// clears this.
	/// </summary>
	protected bool m_pendingAlertAnim;

    protected UnityEngine.GameObject m_ragdoll;
	
	protected PredatorAI()
		: base()
	{
	}

	protected override void Start()
	{
		base.Start();
		
		m_patrolTimer = new Timer();
		m_restTimer = new Timer();
		m_vulnerableTimer = new Timer();
		m_intimidateTimer = new Timer();
		m_quadrupedAnimCtrl = m_animCtrl as QuadrupedAnimController;

		IsSleeping = false;

        GameEventManager.Instance.Subscribe( OnHuntingGameEvent, GameEvent.HuntingAttack );
				
        if ( m_waypoints )
		{
			// With a radius of 5, the side points are looked up near home x+5 and x-5, each
			// shifted by the random variance, then snapped to the closest waypoint.
			m_patrolPoints[0] = m_waypoints.FindClosestWaypoint( this.transform );

			Vector3 patrolPosA = m_patrolPoints[0].transform.position;
			patrolPosA.x += MathUtils.RandomAdjustByPercentage( m_patrolRadius, m_patrolRadiusVariance );
			m_patrolPoints[1] = m_waypoints.FindClosestWaypoint ( patrolPosA );

			Vector3 patrolPosB = m_patrolPoints[0].transform.position;
			patrolPosB.x -= MathUtils.RandomAdjustByPercentage( m_patrolRadius, m_patrolRadiusVariance );
			m_patrolPoints[2] = m_waypoints.FindClosestWaypoint( patrolPosB );

			// Starting at point 1 means the first SelectRandomPatrolPoint call heads home to point
			// 0.
			m_curPatrolPoint = m_patrolPoints[1];
		}
	}

    protected override void CreateTargetList()
    {
        base.CreateTargetList();

        // OnDestroy removes these same handlers, skipping targets already destroyed.
        foreach (var target in m_targetList)
        {
            var character = target.GetComponent<CharacterAnimBase>();
            if (character)
            {
                character.RagdollOccurred += OnRagdoll;
            }
        }
    }

	protected override void OnDestroy()
    {
        GameEventManager.Instance.Unsubscribe( OnHuntingGameEvent, GameEvent.HuntingAttack);

        if ( m_targetList != null )
        {
        	foreach ( var target in m_targetList)
        	{
        		if (target != null)
        		{
                    var character = target.GetComponent<CharacterAnimBase>();
                    if (character)
                    {
                        character.RagdollOccurred -= OnRagdoll;
                    }
        		}
        	}
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Forwards a hunting event only when the instigator has a Hunting component and the args are
    /// HuntingArgs. A null instigator is logged and ignored.
    /// </summary>
    private void OnHuntingGameEvent(GameEvent evt, GameObject instigator, GameEventArgs args)
    {
        if (instigator == null)
        {
            Logging.LogError("PredatorAI: instigator is null. Bailing out.");
            return;
        }
        Hunting hunter = instigator.GetComponent<Hunting>();
        if (hunter != null && args is HuntingArgs)
        {
            OnHuntingAttack(hunter, args as HuntingArgs);
        }
    }
	
	protected virtual void OnHuntingAttack( Hunting hunter, HuntingArgs args )
	{
	}	
	
	/// <summary>
	/// Fires for any hooked target's ragdoll but acts only on the current target's. A companion
	/// leaves nothing in the mouth; any other target's ragdoll is stored and handed to the
	/// controller. Both cases go to state 7.
	/// </summary>
	protected virtual void OnRagdoll(CharacterAnimBase character, RagdollArgs args)
	{
		if ( m_currentTarget == null )
		{
			return;
		}
		
		CharacterAnimBase characterAnim = m_currentTarget.GetComponent<CharacterAnimBase>();
		if ( characterAnim != null && characterAnim == character )
		{
            if (PlayerManager.GetActorTypeFromPlayer(characterAnim.gameObject) == ActorType.Companion)
            {
                m_ragdoll = null;
                m_quadrupedAnimCtrl.MouthRagdollObject = null;
            }
            else
            {
                m_ragdoll = args.m_ragdollObject;
                m_quadrupedAnimCtrl.MouthRagdollObject = m_ragdoll;
		    }

			GotoState(7);
		}
	}
	
	/// <summary>
	/// Alternates between home and the side points. From point 0 it picks point 1 or 2, since
	/// Random.Range's int upper bound is exclusive. From any other point it returns to 0, each time
	/// with a fresh path and speed.
	/// </summary>
	public void SelectRandomPatrolPoint()
	{
        if (m_waypoints == null)
            return;

        if (m_curPatrolPoint == m_patrolPoints[0])
        {
            m_curPatrolPoint = m_patrolPoints[Random.Range(1, NUM_PATROL_POINTS)];
        }
        else
        {
            m_curPatrolPoint = m_patrolPoints[0];
        }

        ShouldUpdatePath = true;
		SetPatrolSpeed();
		MoveToPoint( m_curPatrolPoint.transform.position, false );
	}	

	protected void SetPatrolSpeed()
	{
		// The randomized speed is clamped to 0.11 through 1, so a roll of 0.05 becomes 0.11.
		ClampSpeed = Mathf.Clamp( MathUtils.RandomAdjustByPercentage( m_patrolSpeed, m_patrolSpeedVariance ), 0.11f, 1.0f );
	}
	
	public void StartPatrolTimer()
	{
		m_patrolActualTime = MathUtils.RandomAdjustByPercentage( m_patrolPauseTime, m_patrolPauseTimeVariance );
		m_patrolTimer.StartTiming();
	}
	
	public bool IsPatrolPauseTime
	{
		get { return m_patrolTimer.IsRunElapsed( m_patrolActualTime );} 
	}
	
	public void StopPatrolTimer()
	{
		m_patrolTimer.StopTiming();
	}
	
	public bool ShouldRest()
	{
		return Random.value < m_restChance;
	}
	
	public void Scan()
	{
		m_quadrupedAnimCtrl.SetAnimFlag( "Scan", true );
		StartPatrolTimer();
	}
	
	/// <summary>
	/// Lies down, and with probability m_sleepChance also sleeps; the patrol state skips target
	/// scanning while sleeping.
	/// </summary>
	public void BeginRest()
	{		
		StopPatrolTimer();
		m_quadrupedAnimCtrl.SetAnimFlag( "LieDown", true );
		
		if ( Random.value < m_sleepChance )
		{
			IsSleeping = true;
			m_quadrupedAnimCtrl.SetAnimFlag( "Sleep", true );
		}
		
		StartRestTimer();
	}
	
	public void EndRest()
	{
		IsSleeping = false;
		StopRestTimer();
		WakeUp();	
		StartPatrolTimer();
	}	
	
	public bool IsResting
	{
		get { return m_restTimer.IsTiming(); }
	}
	
	public bool IsSleeping { get; set; }
	
	public void StartRestTimer()
	{
		m_restActualTime = MathUtils.RandomAdjustByPercentage( m_restTime, m_restTimeVariance );
		m_restTimer.StartTiming();
	}
	
	public bool IsRestTimeFinished
	{
		get { return m_restTimer.IsRunElapsed( m_restActualTime ); }
	}
	
	public void StopRestTimer()
	{
		m_restTimer.StopTiming();
	}

    /// <summary>
    /// A blind detection drops intimidation, wakes the predator and goes straight to state 3.
    /// </summary>
    protected override void OnBlindDetectTarget()
    {
		StopIntimidateTimer();		
        // When the target is close, the main monster senses combat.
        WakeUp();
        GotoState(3);
    }

    /**
     * Searches instantly through all targets to find closest one.
     */
    public bool QuickScanForClosestTarget()
    {
		// Squared distances from m_attackBone keep the same ordering without a square root.
		// Inactive targets are skipped.
		if ( m_targetList == null )
		{
			return false;
		}
		
		float closestDist = float.MaxValue;
		GameObject closestTarget = null;
		
		foreach( GameObject targetObj in m_targetList )
		{
			if ( !targetObj.activeSelf )
			{
				continue;
			}
		
			Vector3 delta = targetObj.transform.position - m_attackBone.position;
			float distSq = delta.sqrMagnitude;
			
			if ( distSq < closestDist )
			{
				closestTarget = targetObj;
				closestDist = distSq;		
			}
		}
				
		// The current target is replaced even when nothing was found, leaving it null. The WakeUp
		// flag is set only on a hit.
		m_currentTarget = closestTarget;

		if ( m_currentTarget != null )
		{
			m_quadrupedAnimCtrl.SetAnimFlag( "WakeUp", true );
		}
		
		return m_currentTarget != null;
	}
	
	public bool TargetsHaveEscaped()
	{
		// Inactive targets do not count, so a list with none active also reports escape.
		foreach( GameObject targetObj in m_targetList )
		{
			if ( !targetObj.activeSelf )
			{
				continue;
			}
		
			float dist = Vector3.Distance( targetObj.transform.position, m_attackBone.position );
			
			if ( dist < m_targetEscapeRange )
			{
				return false;
			}
		}
		
		return true;
	}
	
	public void CacheRagdollMouthAttachment()
	{
		m_quadrupedAnimCtrl.GetRagdollMouthAttachment();
	}
	
	/// <summary>
	/// At the destination with the ragdoll inside both gore ranges, it stops and returns true. With
	/// the mouth facing the ragdoll (positive dot), it moves to a point m_goreOvershoot past it.
	/// Otherwise movement is left unchanged. The Gore flag follows the result on every call.
	/// </summary>
	public virtual bool SetGore()
	{
		bool inRange = false;
		
		// Stop and wait until we're in position to gore a ragdoll.
		if ( IsAtDestination() && m_quadrupedAnimCtrl.RagdollToMouthDistanceX < m_goreRangeX && m_quadrupedAnimCtrl.RagdollToMouthDistanceY < m_goreRangeY )
		{
			ResetDestinations();
			StopMoving();
			inRange = true;
		}
		else if ( Vector3.Dot( m_quadrupedAnimCtrl.RagdollToMouth.normalized, transform.forward ) > 0.0f )
		{
			// When moving with our mouth in the direction of the ragdoll, let's overshoot it.
			ShouldUpdatePath = true;
			MoveToPoint( 
                m_quadrupedAnimCtrl.BestRagdollPosition - m_quadrupedAnimCtrl.RagdollBoneOffset + (transform.forward * m_goreOvershoot),
				false );
		}
		
		m_quadrupedAnimCtrl.SetAnimFlag( "Gore", inRange );
		
		return inRange;
		
	}

	/// <summary>
	/// Alerting while not facing the target turns first and defers the Alert flag to
	/// OnTurnComplete, so a current target is required then. Passing false clears the flag at once.
	/// </summary>
	public void Alert( bool alerted )
	{
		if ( alerted )
		{
			WakeUp();
			
			if ( !IsFacingTarget( m_currentTarget.transform ) )
			{
				// When alerted, auto-turn AI to the target.
				m_pendingAlertAnim = true;
				StationaryFaceCurrentTarget();
				return;
			}
		}
		
		m_quadrupedAnimCtrl.SetAnimFlag( "Alert", alerted );
	}
	
	public void WakeUp()
	{
		m_quadrupedAnimCtrl.SetAnimFlag( "WakeUp", true );	
	}

	public override void OnTurnComplete()
	{
		base.OnTurnComplete();
		
		if ( m_pendingAlertAnim )
		{
			m_quadrupedAnimCtrl.SetAnimFlag( "Alert", true );
			m_pendingAlertAnim = false;
		}
	}

	public void StartVulnerableTimer()
	{
		m_vulnerableTimer.StartTiming();		
	}
		
	public bool IsVulnerable
	{
		get { return m_vulnerableTimer.IsTiming(); }
	}
	
	public bool IsVulnerableTimeComplete
	{
		get { return m_vulnerableTimer.IsRunElapsed( m_vulnerableTime ); }
	}
		
	public void StopVulnerableTimer()
	{
		m_vulnerableTimer.StopTiming();
	}

	public void StartIntimidateTimer()
	{
		m_intimidateTimer.StartTiming();		
	}
		
	public bool ShouldStartIntimidateTimer
	{
		get 
		{
			return m_quadrupedAnimCtrl.IsIntimidating && !m_intimidateTimer.IsTiming();
		}
	}
	
	public bool IsIntimidateTimeComplete
	{
		get { return m_intimidateTimer.IsRunElapsed( m_intimidateTime ); }
	}
		
	public void StopIntimidateTimer()
	{
		m_intimidateTimer.StopTiming();
	}
	
	public void UnStun()
	{
		IsStunned = false;
		m_quadrupedAnimCtrl.SetAnimFlag( "UnStun", true );
	}

    /// <summary>
    /// Each listed check refuses in order: prohibition, no target, no attack bone (logged), or an
    /// animation state other than idle, motion or swimming. Otherwise the Targetable position, or
    /// the transform position without one, is tested against the attack box.
    /// </summary>
    public bool CanAttack()
    {
        if (ProhibitAttack)
        {
            return false;
        }

        if (m_currentTarget == null)
        {
            return false;
        }
		
		if ( m_attackBone == null )
		{
			Logging.LogWarning( "Predator Attack Bone is not set!" );
			return false;
		}

		if (!m_quadrupedAnimCtrl.IsInIdleState() && !m_quadrupedAnimCtrl.IsInMotionState() && !m_quadrupedAnimCtrl.IsSwimming)
        {
            return false;
        }

		Vector3 targetPos = m_currentTarget.transform.position;
		
		Targetable targetable = m_currentTarget.GetComponent<Targetable>();
		if (targetable != null)
		{
			targetPos = targetable.TargetPosition;
		}

        return PositionIsAttackable( targetPos, m_attackRangeX, m_attackRangeY );
    }
    
    /// <summary>
    /// A position hits if VectorUtils.IsPointBetweenPoints places it between the bone and the body,
    /// or if it lies inside the box. With ranges 0.25 and 0.5, an offset of 0.2 by 0.4 from the
    /// bone is inside, while 0.3 by 0.4 is outside.
    /// </summary>
    protected bool PositionIsAttackable( Vector3 targetPos, float rangeX, float rangeY )
    {   
         return (MathUtils.VectorUtils.IsPointBetweenPoints( targetPos, m_attackBone.position, transform.position ) ||
 		        ( Mathf.Abs( targetPos.x - m_attackBone.position.x ) < rangeX && Mathf.Abs( targetPos.y - m_attackBone.position.y ) < rangeY ));
   }

    /// <summary>
    /// With m_attackAutoKills, damage is dealt at once; otherwise it waits for the AttackEvent
    /// animation event.
    /// </summary>
    public void DoAttack()
	{	
		Attack();
		
		if ( m_attackAutoKills )
		{
			Targetable m_targetable = m_currentTarget.GetComponent<Targetable>();
			DealDamage( m_targetable );
		}
	}
	
	protected void DealDamage( Targetable target )
	{
		if (target != null)
		{
			Health h = target.GetComponent<Health>();
			if ( h != null && m_damageDef != null)
			{
				h.GiveDamage( gameObject, m_damageDef, m_damageDef.InitialDamage );
			}
		}
	}
	
	public override void OnAnimationEventFired( BasicAnimation animationObj, AnimEventArgs args )
	{
		base.OnAnimationEventFired( animationObj, args );
		
		// On AttackEvent the larger damage box is used, and the target must also be in front. A
		// miss goes to state 3. A target without Targetable passes null to DealDamage and stays in
		// this state.
		if ( args.m_param == "AttackEvent" && !m_attackAutoKills && m_currentTarget != null )
		{
			Vector3 targetPos = m_currentTarget.transform.position;
		
			Targetable targetable = m_currentTarget.GetComponent<Targetable>();
			if (targetable != null)
			{
				targetPos = targetable.TargetPosition;
			}
	
	        if ( PositionIsAttackable( targetPos, m_damageRangeX, m_damageRangeY ) )
	        {
	        	Vector3 toTarget = targetPos - transform.position;
				if ( Vector3.Dot( transform.forward, toTarget.normalized ) > 0.0f )
				{
					DealDamage( targetable );
					return;
				}
			}
			
			GotoState( 3 );
		}
	}

    public void SetFleeDestination()
    {
        if (m_waypoints == null)
            return;
        
        List<Waypoint> taggedWaypoints = new List<Waypoint>();

        m_waypoints.FindTaggedWaypoints( "EscapePoint", ref taggedWaypoints );

        // Removes escape points ahead of the facing, keeping those behind or level. RemoveAt(i--)
        // keeps the loop on the element that shifted into the removed slot.
        for ( int i = 0; i < taggedWaypoints.Count; ++i )
        {
            Waypoint waypoint = taggedWaypoints[i];
            Vector3 direction = (waypoint.transform.position - transform.position);
            direction.Normalize();
            if (Vector3.Dot(direction, transform.forward) > 0.0f)
            {
                taggedWaypoints.RemoveAt(i--);
            }
        }

        if (taggedWaypoints.Count > 0)
        {
            // Picks the remaining point with the smallest horizontal squared distance; with none
            // left, no move is issued.
            float minDist = float.MaxValue;
            int target = -1;

            for (int i = 0; i < taggedWaypoints.Count; ++i )
            {
                float dist = MathUtils.VectorUtils.HorizontalDistanceSquared(this.transform.position, taggedWaypoints[i].transform.position);

                if (dist < minDist)
                {
                    minDist = dist;
                    target = i;
                }
            }

            if (target >= 0)
            {
                MoveToPoint( taggedWaypoints[target].transform.position, false );
            }
        }
    }
		
	protected virtual void OnDrawGizmosSelected()
	{		
		DebugTools.DrawBoxOnZ( m_attackBone.position, m_attackRangeX * 2, m_attackRangeY * 2, Color.red );
	}
}
