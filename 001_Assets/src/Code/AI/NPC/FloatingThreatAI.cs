/*
 * Drives a floating enemy through a state machine of idle, patterned, patrol, pursue and retreat
 * states, each a small class below that caches this component and calls back into it. Start picks
 * the first state from m_behaviorType. Every Update scans for targets touching the attack or
 * capture points and hands any hit to the subclass's DoAttack. Aggressive threats patrol a spline
 * and switch to pursuit when a target comes within detection distance. They retreat once they
 * stray beyond m_retreatRange from the point where pursuit began, and entering retreat starts a
 * cooldown during which both target scans do nothing before the threat flies back and resumes
 * patrol.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class FloatingThreatAI : NonPlayerAI
{
	public FloatingThreatBehaviorType	m_behaviorType;
	public List<Transform>				m_attackPoints				= new List<Transform>();
	public List<Transform>				m_capturePoints				= new List<Transform>();
	/// <summary>
	/// Radius around each attack and capture point within which a target is attacked; the gizmo
	/// circles use the same value.
	/// </summary>
	public float						m_attackRange				= 0.5f;
	/// <summary>
	/// Seconds the threat holds extended before IsPatternChangeTime asks for a retract;
	/// m_patternRetractTime is the matching hold after retracting.
	/// </summary>
	public float						m_patternExtendTime			= 5.0f;
	public float						m_patternRetractTime		= 5.0f;
	public float						m_patrolSpeed				= 0.25f;
	public float						m_pursuitSpeed				= 2.0f;
	public float						m_angularTurnSpeed			= 3.0f;
	public float						m_maxRotationTwist			= 15.0f;
	/// <summary>
	/// Leash length measured from m_retreatPoint: pursuit beyond it triggers Retreat, and while
	/// retreating only targets within it can restart pursuit.
	/// </summary>
	public float						m_retreatRange				= 8.0f;
	public float						m_retreatDestThresh			= 0.5f;
	/// <summary>
	/// Seconds after entering retreat during which ScanForAttackTargets and ScanForPersuitTargets
	/// return early.
	/// </summary>
	public float						m_pursuitCooldownTime		= 3.0f;

	protected FloatingThreatAnimController	m_threatAnimCtrl;
	protected Timer							m_patternTimer;
	protected Timer							m_cooldownTimer;
	protected Vector3						m_previousPos;
	/// <summary>
	/// Origin of the current pursuit, set at Start and by SetAttackOrigin; ReturnToPath treats
	/// Vector3.zero as no point and does nothing.
	/// </summary>
	protected Vector3						m_retreatPoint				= Vector3.zero;
	/// <summary>
	/// Targetable component of m_currentTarget, cached when pursuit starts and cleared by Retreat.
	/// </summary>
	protected Targetable					m_currentTgt;

	protected abstract void DoAttack(Targetable target, bool capture = false);

	protected override void Start()
	{
		base.Start();

		m_threatAnimCtrl	= GetComponent<FloatingThreatAnimController>();
		IsExtended			= false;

		m_patternTimer		= new Timer();
		m_cooldownTimer		= new Timer();

		m_retreatPoint		= this.transform.position;

		AddState(Behavior.AI.FLTH_IDLE, new FloatingThreatIdleAIState(Behavior.AI.FLTH_IDLE, this.gameObject));
		AddState(Behavior.AI.FLTH_PATTERNED, new FloatingThreatPatternedAIState(Behavior.AI.FLTH_PATTERNED, this.gameObject));
		AddState(Behavior.AI.FLTH_PATROL, new FloatingThreatPatrolAIState(Behavior.AI.FLTH_PATROL, this.gameObject));
		AddState(Behavior.AI.FLTH_PURSUE, new FloatingThreatPursueAIState(Behavior.AI.FLTH_PURSUE, this.gameObject));
		AddState(Behavior.AI.FLTH_RETREAT, new FloatingThreatRetreatAIState(Behavior.AI.FLTH_RETREAT, this.gameObject));

		// Idle and Patterned both begin in the idle state; Passive and Aggressive begin
		// patrolling.
		if(m_behaviorType == FloatingThreatBehaviorType.Idle || m_behaviorType == FloatingThreatBehaviorType.Patterned)
		{
			GotoState(Behavior.AI.FLTH_IDLE);
		}
		else
		{
			GotoState(Behavior.AI.FLTH_PATROL);
		}
	}

	protected override void Update()
	{
		base.Update();
		
		ScanForAttackTargets();

		// Ends the cooldown started on retreat once it has run m_pursuitCooldownTime seconds,
		// which re-enables both target scans.
		if(m_cooldownTimer.IsRunElapsed(m_pursuitCooldownTime))
		{
			m_cooldownTimer.StopTiming();
		}
	}

	public override void ReportDebugInfo(DebugInfo dbg)
	{
		base.ReportDebugInfo(dbg);

		if(m_behaviorType == FloatingThreatBehaviorType.Aggressive)
		{
			dbg.AddField("Retreat Point", m_retreatPoint, DebugInfo.Verbosity.NORMAL);
		}
	}

	public void ScanForAttackTargets()
	{
		if(!HasValidTargets)
		{
			return;
		}

		if(m_cooldownTimer.IsTiming())
		{
			return;
		}

		// An override target is the only one inspected; otherwise the list is walked and scanning
		// stops at the first target attacked, so at most one DoAttack happens per frame.
		if(m_overrideTarget != null)
		{
			InspectTarget(m_overrideTarget);
		}
		else
		{
			foreach(GameObject target in m_targetList)
			{
				if(InspectTarget(target))
				{
					break;
				}
			}
		}
	}

	protected bool InspectTarget(GameObject targetObj)
	{
		if(targetObj != null)
		{
			Targetable target	= targetObj.GetComponent<Targetable>();
			if(target == null)
			{
				return false;
			}
			
			// Capture points are checked before attack points, so a target in range of both gets
			// DoAttack with capture set to true.
			foreach(Transform capture in m_capturePoints)
			{
				if(capture != null)
				{
					if(target.IsInRangeOfObject(capture, m_attackRange, true))
					{
						DoAttack(target, true);
						return true;
					}
				}
			}

			foreach(Transform attack in m_attackPoints)
			{
				if(attack != null)
				{
					if(target.IsInRangeOfObject(attack, m_attackRange, true))
					{
						DoAttack(target);
						return true;
					}
				}
			}
		}

		return false;
	}

	protected virtual bool IsValidTarget(Targetable target)
	{
		return true;
	}

	public void ScanForPersuitTargets()
	{
		if(!HasValidTargets)
		{
			return;
		}

		if(m_cooldownTimer.IsTiming())
		{
			return;
		}

		foreach(GameObject targetObj in m_targetList)
		{
			Targetable target	= targetObj.GetComponent<Targetable>();
			if(target == null)
				continue;

			if(!IsValidTarget(target))
				continue;

			// While retreating, targets farther than m_retreatRange from the retreat point are
			// skipped, so pursuit can only restart inside the leash.
			if(IsInState(Behavior.AI.FLTH_RETREAT))
			{
				if((target.TargetPosition - m_retreatPoint).sqrMagnitude > MathUtils.Square(m_retreatRange))
				{
					continue;
				}
			}

			// Squared distances avoid a square root: with m_detectionDistance 4, a target 3 units
			// away passes because 9 < 16.
			if((target.TargetPosition - this.transform.position).sqrMagnitude < MathUtils.Square(m_detectionDistance))
			{
				m_currentTarget = targetObj;
				m_currentTgt	= target;
				// When pursuit restarts from retreat the retreat point is kept, so the leash stays
				// anchored where the first pursuit began.
				if(!IsInState(Behavior.AI.FLTH_RETREAT))
				{
					SetAttackOrigin();
				}
				GotoState(Behavior.AI.FLTH_PURSUE);
			}
		}
	}

	public void PlayPatternedAnimation()
	{
		// Toggles the pose: starting unextended it sets the Extend flag and marks extended, and
		// the restarted pattern timer then measures the hold that IsPatternChangeTime checks.
		m_threatAnimCtrl.SetAnimFlag(IsExtended ? "Retract" : "Extend", true);
		IsExtended = !IsExtended;
		m_patternTimer.StartTiming();
	}

	public virtual void BecomeAggressive(bool agro)
	{
	}

	public bool IsExtended			{ get; set; }
	public bool IsPatternChangeTime
	{
		get
		{
			// The hold follows the current pose: extended uses m_patternExtendTime, retracted uses
			// m_patternRetractTime.
			return m_patternTimer.IsRunElapsed(IsExtended ? m_patternExtendTime : m_patternRetractTime);
		}
	}

	protected virtual float PatrolSpeed
	{
		get
		{
			return m_patrolSpeed;
		}
	}

	public void UpdatePath()
	{
		if(m_pathCtrl == null)
		{
			return;
		}

		m_pathCtrl.MoveOnSpline(PatrolSpeed * Time.deltaTime);

		// dir points from the new position back to the previous one, and adding 180 turns the
		// angle around: moving right gives dir (-1,0,0), angle 180 and z 360, while moving left
		// gives z 180.
		Vector3 dir		= m_previousPos - this.transform.position;
		dir.Normalize();
		float atanNew	= Vector3.Angle(dir, Vector3.right) + 180.0f;
		// Vector3.Angle only returns 0 to 180, so downward motion is mirrored to cover the full
		// circle: moving straight down gives 270, then 90.
		if(this.transform.position.y < m_previousPos.y)
		{
			atanNew		= 360.0f - atanNew;
		}

		Vector3 euler	= this.transform.localEulerAngles;
		euler.z			= atanNew;
		euler.z			= FixupAngleRotation(euler.z);
		// Lerping by deltaTime times m_angularTurnSpeed eases the body toward the target angle
		// over several frames instead of snapping.
		Vector3 newEuler= Vector3.Lerp(this.transform.localEulerAngles, euler, Time.deltaTime * m_angularTurnSpeed);
		newEuler.y		= 180.0f; // mirror the "head" (determined by MonsterScaleByZ script) so that it doesn't look wrong because of the the whole body rotation.

		SetRotationDirection(this.transform.localEulerAngles.z, euler.z);
		this.transform.localEulerAngles	= newEuler;
		m_previousPos					= this.transform.position;
		m_finalDestination				= Vector3.zero;
	}

	public bool FollowPath
	{
		get
		{
			return m_pathCtrl.Following;
		}
		set
		{
			m_pathCtrl.Following = value;
		}
	}

	public void PursueTarget()
	{
		if(m_currentTgt == null)
			return;
		
		MoveToDestination(m_currentTgt.transform.position);

		// Going beyond the m_retreatRange circle around the pursuit origin abandons the target;
		// with the default 8 this fires past 64 squared units.
		if((this.transform.position - m_retreatPoint).sqrMagnitude > MathUtils.Square(m_retreatRange))
		{
			Retreat();
		}
	}

	public void SetAttackOrigin()
	{
		m_retreatPoint = this.transform.position;
	}

	protected void MoveToDestination(Vector3 destination)
	{
		m_finalDestination		= destination;
		
		// The body advances along -transform.right, so the angle is taken from the direction
		// pointing away from the destination: a destination straight to the right gives dir
		// (-1,0,0) and angle 0, and one straight above gives 90, flipped to 270.
		Vector3 dir				= this.transform.position - m_finalDestination;
		dir.Normalize();
		float atan				= Vector3.Angle(dir, -Vector3.right);
		if(this.transform.position.y < m_finalDestination.y)
		{
			atan				= 360.0f - atan;
		}
		
		Vector3 euler			= this.transform.localEulerAngles;
		euler.z					= atan;
		euler.z					= FixupAngleRotation(euler.z);
		Vector3 newEuler		= Vector3.Lerp(this.transform.localEulerAngles, euler, Time.deltaTime * m_angularTurnSpeed);
		newEuler.y				= 180.0f; // mirror the "head" (determined by MonsterScaleByZ script) so that it doesn't look wrong because of the the whole body rotation.

		SetRotationDirection(this.transform.localEulerAngles.z, euler.z);

		this.transform.localEulerAngles		= newEuler;
		// Movement follows the facing after this frame's partial turn, at m_pursuitSpeed units per
		// second, so the path curves toward the destination.
		this.transform.position				+= -this.transform.right * m_pursuitSpeed * Time.deltaTime;
	}

	protected float FixupAngleRotation(float newZ)
	{
		// Keeps the lerp from turning the long way: from 10 toward 350 the difference is 340, so
		// 350 becomes -10 and the body turns 20 degrees; from 350 toward 10, the 10 becomes 370.
		if(Mathf.Abs(this.transform.localEulerAngles.z - newZ) > 180.0f)
		{
			if(newZ > 180.0f)
			{
				return newZ - 360.0f;
			}
			else
			{
				return newZ + 360.0f;
			}
		}
		return newZ;
	}

	protected virtual void SetRotationDirection(float currentEuler, float desiredEuler)
	{
	}

	protected void Retreat()
	{
		m_currentTarget		= null;
		m_currentTgt		= null;
		GotoState(Behavior.AI.FLTH_RETREAT);
	}

	public void ReturnToPath()
	{
		if(m_retreatPoint == Vector3.zero)
		{
			return;
		}

		// Scanning first lets a target near the retreat point restart pursuit before this frame's
		// move home.
		ScanForPersuitTargets();
		MoveToDestination(m_retreatPoint);

		// Arriving within m_retreatDestThresh of the retreat point resumes patrol.
		if((m_retreatPoint - this.transform.position).sqrMagnitude < MathUtils.Square(m_retreatDestThresh))
		{
			GotoState(Behavior.AI.FLTH_PATROL);
		}
	}

	public void StartCooldown()
	{
		m_cooldownTimer.StartTiming();
	}

	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		foreach(Transform attack in m_attackPoints)
		{
			if(attack != null)
			{
				DebugTools.DrawCircleOnZ(attack.position, m_attackRange, 24, Color.red);
			}
		}

		foreach(Transform capture in m_capturePoints)
		{
			if(capture != null)
			{
				DebugTools.DrawCircleOnZ(capture.position, m_attackRange, 24, Color.magenta);
			}
		}

		// Only aggressive threats show the detection circle, and they show the leash around the
		// retreat point only while pursuing or retreating.
		if(m_behaviorType == FloatingThreatBehaviorType.Aggressive)
		{
			DebugTools.DrawCircleOnZ(this.transform.position, m_detectionDistance, 24, Color.blue);

			if(IsInState(Behavior.AI.FLTH_PURSUE) || IsInState(Behavior.AI.FLTH_RETREAT))
			{
				DebugTools.DrawWireSphere(m_retreatPoint, 0.1f, 24, Color.yellow);
				DebugTools.DrawCircleOnZ(m_retreatPoint, m_retreatRange, 24, Color.green);
			}
		}
	}
}

/// <summary>
/// Base for the threat's states; it caches the FloatingThreatAI on the actor so each state can call
/// back into it.
/// </summary>
public class FloatingThreatAIState : AIState
{
	protected FloatingThreatAI	m_threatAI;

	public FloatingThreatAIState(int stateId, GameObject obj) : base(stateId, obj)
	{
		m_threatAI = m_actor.GetComponent<FloatingThreatAI>();
	}
}

public class FloatingThreatIdleAIState : FloatingThreatAIState
{
	public FloatingThreatIdleAIState(int stateId, GameObject obj) : base(stateId, obj) 
	{
	}
}

public class FloatingThreatPatternedAIState : FloatingThreatAIState
{
	public FloatingThreatPatternedAIState(int stateId, GameObject obj) : base(stateId, obj) 
	{
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);

		// Entering plays the first toggle at once, which also starts the pattern timer.
		m_threatAI.PlayPatternedAnimation();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		// Only Patterned threats keep toggling; other types stay in the pose they entered with.
		if(m_threatAI.m_behaviorType != FloatingThreatBehaviorType.Patterned)
			return;

		if(m_threatAI.IsPatternChangeTime)
		{
			m_threatAI.PlayPatternedAnimation();
		}
	}
}

public class FloatingThreatPatrolAIState : FloatingThreatAIState
{
	public FloatingThreatPatrolAIState(int stateId, GameObject obj) : base(stateId, obj) 
	{
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		// Spline following is switched on for the state's lifetime and off again in OnExit.
		m_threatAI.FollowPath = true;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		// Only Passive and Aggressive threats move along the path, and only Aggressive ones look
		// for pursuit targets.
		if(m_threatAI.m_behaviorType != FloatingThreatBehaviorType.Passive && m_threatAI.m_behaviorType != FloatingThreatBehaviorType.Aggressive)
			return;

		m_threatAI.UpdatePath();

		if(m_threatAI.m_behaviorType == FloatingThreatBehaviorType.Aggressive)
		{
			m_threatAI.ScanForPersuitTargets();
		}
	}

	public override void OnExit()
	{
		base.OnExit();
		m_threatAI.FollowPath = false;
	}
}

public class FloatingThreatPursueAIState : FloatingThreatAIState
{
	public FloatingThreatPursueAIState(int stateId, GameObject obj) : base(stateId, obj) 
	{
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		m_threatAI.BecomeAggressive(true);
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if(m_threatAI.m_behaviorType != FloatingThreatBehaviorType.Aggressive)
			return;

		m_threatAI.PursueTarget();
	}
}

public class FloatingThreatRetreatAIState : FloatingThreatAIState
{
	public FloatingThreatRetreatAIState(int stateId, GameObject obj) : base(stateId, obj) 
	{
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		// Calming the threat and starting the cooldown together keeps attack and pursuit scans off
		// for m_pursuitCooldownTime after each retreat begins.
		m_threatAI.BecomeAggressive(false);
		m_threatAI.StartCooldown();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if(m_threatAI.m_behaviorType != FloatingThreatBehaviorType.Aggressive)
			return;

		m_threatAI.ReturnToPath();
	}
}
