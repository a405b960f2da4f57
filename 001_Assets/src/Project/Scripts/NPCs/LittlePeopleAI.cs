/*
 * Drives a small hostile NPC on top of the shared NonPlayerAI machinery. Start registers six
 * states and parks the actor in the automaton state. Each Update picks an enemy and a secondary
 * threat from the inherited target list, fires a delayed taunt or tantrum, then hands off to the
 * base update for movement. The state classes call back into the public helpers here for sight,
 * threat and flight checks, emotion and chatter timers, and ranged attacks, so those timers live
 * on this component and persist across state changes. The ladder, rope, rope-jump and stance
 * overrides steer climbing toward the current destination or target, and OnDeath turns the actor
 * into a tossed physics body.
 */
using UnityEngine;
using System.Collections.Generic;

public class LittlePeopleAI : NonPlayerAI
{
	public float m_tauntDistance = 3.0f;
	public float m_emotionChance = 0.7f;
	public float m_emotionMaxDelay = 0.75f;
	public float m_fleeToDistance = 10.0f;
	public bool m_pursueTarget = true;
	public float m_pursuitTargetSpread = 1.0f;
	public float m_pathingRopeIgnoreDist = 0.5f;
	public float m_prohibitLadderDuration = 1.0f;
	public float m_defaultChatterInterval = 5.0f;
	public float m_chatterVariance = 0.5f;
	private LittlePeopleAnimController m_littlePeopleAnimCtrl;
	private GameObject m_currentEnemy;
	private RangedAttack m_rangedAttack;
	private Timer m_emotionTimer;
	private float m_emotionDelay;
	private bool m_isHappy;
	private float m_randomPursuitOffset;
	private Timer m_chatterTimer;
	private float m_chatterInterval;

	public override List<string> GetAIStateNames()
	{
		List<string> retVal = new List<string>();

		// Walks the enum by value from PURSUE to AUTOMATON, so every state is listed only while
		// those values are contiguous and in that order; a value outside the range is skipped.
		for (LittlePeopleAIStateID state = LittlePeopleAIStateID.PURSUE;
		     state <= LittlePeopleAIStateID.AUTOMATON;
		     state++)
		{
			retVal.Add(state.ToString());
		}

		return retVal;
	}

	protected override void Start()
	{
		base.Start();

		m_aiEnabled = true;

		m_littlePeopleAnimCtrl = m_animCtrl as LittlePeopleAnimController;
		m_rangedAttack = GetComponent<RangedAttack>();
		m_emotionTimer = new Timer();
		m_chatterTimer = new Timer();

		AddState((int)LittlePeopleAIStateID.PURSUE, new LittlePeopleAIPursueState((int)LittlePeopleAIStateID.PURSUE, this.gameObject));
		AddState((int)LittlePeopleAIStateID.RANGED_ATTACK, new LittlePeopleAIRangeAttackState((int)LittlePeopleAIStateID.RANGED_ATTACK, this.gameObject));
		AddState((int)LittlePeopleAIStateID.TAUNT, new LittlePeopleAITauntState((int)LittlePeopleAIStateID.TAUNT, this.gameObject));
		AddState((int)LittlePeopleAIStateID.FLEE, new LittlePeopleAIFleeState((int)LittlePeopleAIStateID.FLEE, this.gameObject));
		AddState((int)LittlePeopleAIStateID.TOSSED, new LittlePeopleAITossedState((int)LittlePeopleAIStateID.TOSSED, this.gameObject));
		AddState((int)LittlePeopleAIStateID.AUTOMATON, new BaseAIAutomatonState((int)LittlePeopleAIStateID.AUTOMATON, this.gameObject));
		// States must be added before GotoState can look them up by id; the actor starts in the
		// automaton state rather than pursuing.
		GotoState((int)LittlePeopleAIStateID.AUTOMATON);

		// Fixed per-actor offset in [-spread/2, spread/2), returned by both pursuit-offset
		// properties; with the default spread of 1.0 it lies in [-0.5, 0.5).
		m_randomPursuitOffset = -m_pursuitTargetSpread / 2 + Random.value * m_pursuitTargetSpread;

		if (m_littlePeopleAnimCtrl)
		{
			m_littlePeopleAnimCtrl.ProhibitedLadderDuration = m_prohibitLadderDuration;
		}
	}

	public override bool IsInAutomatonState()
	{
		return IsInState((int)LittlePeopleAIStateID.AUTOMATON);
	}

	protected override void Update()
	{
		if (!m_aiEnabled)
		{
			return;
		}

		SearchForEnemy();

		if (m_currentEnemy != null)
		{
			// Compares squared distances to avoid a square root. Beyond m_maxDistanceFromTarget
			// the actor is removed outright through the base OnDeath, not this class's override,
			// so there is no tossed state or ragdoll, and it returns before base.Update runs.
			if ((m_currentEnemy.transform.position - transform.position).sqrMagnitude > m_maxDistanceFromTarget * m_maxDistanceFromTarget)
			{
				base.OnDeath();
				GameObject.Destroy(gameObject);
				return;
			}

			// Fires once per StartEmoting: after the random delay the flag is set and the timer is
			// stopped, which ends WaitingForEmotion. This only happens while an enemy is set.
			if (m_emotionTimer.IsRunElapsed(m_emotionDelay))
			{
				m_littlePeopleAnimCtrl.SetAnimFlag((m_isHappy ? "Taunt" : "Tantrum"), true);
				m_emotionTimer.StopTiming();
			}
		}

		// control animation params and handle movement
		base.Update();
	}

	private void SearchForEnemy()
	{
		// Rescans only until both slots are filled; with a single target, m_currentThreat stays
		// null, so the first entry is re-read as the enemy on every frame.
		if (m_currentEnemy != null && m_currentThreat != null)
		{
			return;
		}

		if (!HasValidTargets)
		{
			return;
		}

		m_currentEnemy = m_targetList[0];

		if (m_targetList.Count > 1)
		{
			m_currentThreat = m_targetList[1];
		}
	}

	public override GameObject GetCurrentTarget()
	{
		return m_currentEnemy;
	}

	public GameObject CurrentEnemy
	{
		get { return m_currentEnemy; }
	}

	public GameObject CurrentThreat
	{
		get { return m_currentThreat; }
	}

	public bool IsEnemyFacingForward()
	{
		if (m_currentEnemy == null)
		{
			return false;
		}

		BasicAnimation animController = m_currentEnemy.GetComponent<BasicAnimation>();

		return animController ? animController.IsForwardDirection : false;
	}

	public bool HasLineOfSightToEnemy()
	{
		// Unlike the neighbouring checks, this one has no null guard on m_currentEnemy; it returns
		// false if the enemy has no ActorController.
		ActorController actor = m_currentEnemy.GetComponent<ActorController>();

		if (actor)
		{
			// construct ray towards the top and bottom of the target actor
			Vector3 feetPoint = m_currentEnemy.transform.position;
			Vector3 gazeDir = feetPoint - m_littlePeopleAnimCtrl.GazeUponPoint;

			Vector3 headPoint = m_currentEnemy.transform.position + (actor.height * Vector3.up);
			Vector3 gazeDir2 = headPoint - m_littlePeopleAnimCtrl.GazeUponPoint;

			float distance = gazeDir.magnitude;
			float distance2 = gazeDir2.magnitude;
			gazeDir.Normalize();
			gazeDir2.Normalize();

			Ray ray = new Ray(m_littlePeopleAnimCtrl.GazeUponPoint, gazeDir);
			Ray ray2 = new Ray(m_littlePeopleAnimCtrl.GazeUponPoint, gazeDir2);

			RaycastHit hit;
			RaycastHit hit2;

			int mask = PhysicsUtils.IgnoreEnemiesMask;

			// Both rays, one to the feet and one to the head at actor.height above them, must hit
			// within their lengths, and both hits must resolve to the enemy; a blocked or empty
			// ray denies sight.
			if (Physics.Raycast(ray, out hit, distance, mask) && Physics.Raycast(ray2, out hit2, distance2, mask))
			{
				GameObject hitObj = GetRealHitObject(hit.collider.gameObject);
				GameObject hitObj2 = GetRealHitObject(hit2.collider.gameObject);

				return hitObj == m_currentEnemy && hitObj2 == m_currentEnemy;
			}
		}

		return false;
	}

	private GameObject GetRealHitObject(GameObject objHit)
	{
		// Maps a hit object to itself only when it carries a GirlAnimController, and to null
		// otherwise, so a hit on any other object never matches the enemy.
		GirlAnimController girlAnimController = objHit.GetComponent<GirlAnimController>();

		if (girlAnimController)
		{
			return objHit;
		}

		return null;
	}

	public float RandomPursuitOffset
	{
		get { return m_randomPursuitOffset; }
	}

	public override float PursuitOffset
	{
		get { return m_randomPursuitOffset; }
	}

	public bool CheckForCompanionThreat()
	{
		if (m_currentEnemy == null || m_currentThreat == null || !m_currentThreat.activeSelf)
		{
			return false;
		}

		// Only the x separation counts for detection; the height check below uses the enemy, not
		// the threat.
		float distance = Mathf.Abs(transform.position.x - m_currentThreat.transform.position.x);

		if (distance > m_detectionDistance)
		{
			return false;
		}

		if (Mathf.Abs(transform.position.y - m_currentEnemy.transform.position.y) > 1.0f)
		{
			return false;
		}

		// This vector points from the threat to this actor, so a non-negative dot means the threat
		// faces toward it and counts at any range up to m_detectionDistance; a threat facing away
		// counts only inside m_perilDistance.
		Vector3 directionToThreat = transform.position - m_currentThreat.transform.position;
		directionToThreat.Normalize();

		float alignment = Vector3.Dot(m_currentThreat.transform.forward, directionToThreat);

		if (alignment < 0.0f)
		{
			return (distance < m_perilDistance);
		}

		return true;
	}

	public bool IsEnemyInFlight()
	{
		if (m_currentEnemy == null)
		{
			return false;
		}

		GirlAnimController animCtrl = m_currentEnemy.GetComponent<GirlAnimController>();

		if (animCtrl)
		{
			return animCtrl.IsFlying;
		}

		return false;
	}

	public void StartEmoting(bool happy)
	{
		// Happy emotions always start. Unhappy ones start with probability m_emotionChance, so
		// with the default 0.7 about three in ten calls start no tantrum.
		if (happy || Random.value < m_emotionChance)
		{
			// The delay is uniform in [0, m_emotionMaxDelay), which is 0 to 0.75 s by default.
			m_emotionDelay = Random.value * m_emotionMaxDelay;
			m_emotionTimer.StartTiming();
			m_isHappy = happy;

			if (m_isHappy)
			{
				GameEventManager.Instance.FireEvent(GameEvent.LittlePeopleTaunt, gameObject, GameEventManager.DefaultGameEventArgs);
			}
		}
	}

	public bool WaitingForEmotion
	{
		get { return m_emotionTimer.IsTiming(); }
	}

	public bool RangeAttacking
	{
		get { return m_rangedAttack.Attacking; }
		set { m_rangedAttack.Attacking = value; }
	}

	public void StartChatterTimer()
	{
		// Spreads the interval evenly around the default: base*(1-variance) plus up to
		// 2*base*variance. With 5.0 and 0.5 the interval lands in [2.5, 7.5).
		float offset = Random.value * m_defaultChatterInterval * m_chatterVariance * 2.0f;
		m_chatterInterval = (m_defaultChatterInterval * (1.0f - m_chatterVariance)) + offset;
		m_chatterTimer.StartTiming();
	}

	public bool CheckTimeToChatter()
	{
		// The timer is stopped after the talk event fires, so this returns true once; callers
		// restart it for a fresh random interval.
		if (m_chatterTimer.IsRunElapsed(m_chatterInterval))
		{
			GameEventManager.Instance.FireEvent(GameEvent.LittlePeopleTalk, gameObject, GameEventManager.DefaultGameEventArgs);
			StopChatterTimer();
			return true;
		}

		return false;
	}

	public void StopChatterTimer()
	{
		m_chatterTimer.StopTiming();
	}

	public override void OnDeath()
	{
		base.OnDeath();

		GotoState((int)LittlePeopleAIStateID.TOSSED);

		Rigidbody ragdoll = gameObject.AddComponent<Rigidbody>();
		ragdoll.mass = 1.0f;
		ragdoll.useGravity = true;

		System.Random random = new System.Random();

		var backwards = transform.TransformDirection(Vector3.back);
		// NextDouble is in [0, 1), so the upward impulse lies in [6, 7) and the torque components
		// in [4, 5), [4, 5) and [0, 1); only the x of the local back direction is used, keeping
		// the push in the x-y plane.
		ragdoll.AddForce(new Vector3(backwards.x, (float)((random.NextDouble() % 5.0) + 6.0), 0.0f), ForceMode.Impulse);
		ragdoll.AddTorque(new Vector3((float)((random.NextDouble() % 5.0) + 4.0), (float)((random.NextDouble() % 5.0) + 4.0), (float)((random.NextDouble() % 5.0))), ForceMode.Impulse);

		gameObject.AddComponent<CapsuleCollider>();
	}

	// Callbacks from anim events
	public override void OnAnimationEventFired(BasicAnimation animationObj, AnimEventArgs args)
	{
		base.OnAnimationEventFired(animationObj, args);

		// Only WeaponFire is handled here, firing the ranged attack in step with the animation;
		// other parameters are left to the base handler.
		switch (args.m_param)
		{
			case "WeaponFire":
				m_rangedAttack.Fire();
				break;
		}
	}

	public override void MoveToPointCES(CauseAndEffectSystem system, Vector3 destination)
	{
		// Cause-and-effect move requests are dropped, not deferred, while on a rope or ladder.
		if (!m_littlePeopleAnimCtrl.IsOnRope && !m_littlePeopleAnimCtrl.IsOnLadder)
		{
			base.MoveToPointCES(system, destination);
		}
	}

	protected override bool UpdateCheckForLadder()
	{
		base.UpdateCheckForLadder();

		bool startedFromFront = false;

		if (m_littlePeopleAnimCtrl.LadderMountObject != null)
		{
			Vector3 deltaVec = m_littlePeopleAnimCtrl.LadderMountObject.position - transform.position;
			// A positive dot means the mount lies ahead. With no mount object, or a mount behind,
			// the method returns false without setting DesiredVertical, even while on a ladder.
			startedFromFront = Vector3.Dot(transform.forward, deltaVec.normalized) > 0.0f;
		}

		if (!startedFromFront)
		{
			return false;
		}

		// Mounting needs the mount ahead and the actor facing its target; true reports that the
		// interaction was forced this frame.
		if (m_littlePeopleAnimCtrl.LadderMountObject != null && !m_littlePeopleAnimCtrl.IsOnLadder && IsFacingCurrentTarget())
		{
			// Start climbing on a ladder
			m_littlePeopleAnimCtrl.ForceInteractionStart = true;
			return true;
		}
		else if (m_littlePeopleAnimCtrl.IsOnLadder)
		{
			// Climb up/down
			m_littlePeopleAnimCtrl.DesiredVertical = IsTargetAbove() ? 1.0f : -1.0f;
		}

		return false;
	}

	protected override bool UpdateCheckForRope()
	{
		base.UpdateCheckForRope();

		if (m_littlePeopleAnimCtrl.ActiveRopeTrigger == null)
		{
			return false;
		}

		// This is the next waypoint, or the final destination if the path is empty. It is compared
		// below with m_destination.
		Vector3 destination = m_wptPath.Count > 0 ? m_wptPath.Peek() : m_finalDestination;

		bool startedFromFront = false;

		if (m_littlePeopleAnimCtrl.RopeMountObject != null)
		{
			Vector3 deltaVec = m_littlePeopleAnimCtrl.RopeMountObject.position - transform.position;
			startedFromFront = Vector3.Dot(transform.forward, deltaVec.normalized) > 0.0f;
		}
		else if (!m_littlePeopleAnimCtrl.IsOnRope)
		{
			// Without a mount object the actor can only go on if it is already on the rope.
			return false;
		}

		bool ignoreRopePath = false;


		if (m_littlePeopleAnimCtrl.RopeTriggerOrientation == RopeDirection.Vertical)
		{
			// On a vertical rope, ignoreRopePath is the flag that permits mounting; it is set when
			// the next point is within m_pathingRopeIgnoreDist (0.5 by default) of this actor's
			// height.
			if (Mathf.Abs(destination.y - transform.position.y) < m_pathingRopeIgnoreDist)
			{
				ignoreRopePath = true;
			}
		}
		else
		{
			// On other ropes the flag needs the next point within the distance of m_destination in
			// x. It also needs the point more than that distance above m_destination at a Base
			// mount, or below it at a Top mount. Example: a Base mount, equal x, destination.y 3
			// and m_destination.y 2 gives 1 > 0.5, so the flag is set.
			bool belowRope = m_littlePeopleAnimCtrl.RopeTriggerType == RopeMountType.Base && (destination.y - m_destination.y) > m_pathingRopeIgnoreDist;
			bool aboveRope = m_littlePeopleAnimCtrl.RopeTriggerType == RopeMountType.Top && (m_destination.y - destination.y) > m_pathingRopeIgnoreDist;

			if (Mathf.Abs(destination.x - m_destination.x) < m_pathingRopeIgnoreDist)
			{
				if (belowRope || aboveRope)
				{
					ignoreRopePath = true;
				}
			}
		}

		if (m_littlePeopleAnimCtrl.RopeMountObject != null && !m_littlePeopleAnimCtrl.IsOnRope && IsFacingCurrentTarget() && startedFromFront)
		{
			if (ignoreRopePath)
			{
				// Start climbing the rope
				m_littlePeopleAnimCtrl.ForceInteractionStart = true;
				return true;
			}
		}
		else if (m_littlePeopleAnimCtrl.IsOnRope)
		{
			// Climb up/down
			m_littlePeopleAnimCtrl.DesiredVertical = destination.y > transform.position.y ? 1.0f : -1.0f;

			// At a Top mount, and only while not spinning, an interaction is forced when facing
			// forward with RightToLeft or backward with LeftToRight.
			if (!m_littlePeopleAnimCtrl.IsRopeSpinning)
			{
				if (m_littlePeopleAnimCtrl.ActiveRopeTrigger.m_mountType == RopeMountType.Top)
				{
					if (m_littlePeopleAnimCtrl.IsForwardDirection && m_littlePeopleAnimCtrl.RopeTriggerDirection == GameDirection.RightToLeft ||
						!m_littlePeopleAnimCtrl.IsForwardDirection && m_littlePeopleAnimCtrl.RopeTriggerDirection == GameDirection.LeftToRight)
					{
						m_littlePeopleAnimCtrl.ForceInteractionStart = true;
					}
				}
			}
		}

		// This is true while on the rope, or when a forward mount is flagged, even if mounting was
		// skipped because the actor was not facing its target.
		return (startedFromFront && ignoreRopePath) || m_littlePeopleAnimCtrl.IsOnRope;
	}

	protected bool RopeJumpPending { get; set; }

	public override void ProcessRopeJump(RopeJumpTrigger trigger)
	{
		// The pending jump is cancelled if the actor is off the rope, if the climbing state
		// disagrees with the trigger's direction, or if m_destination is the zero vector.
		if (!m_littlePeopleAnimCtrl.IsOnRope ||
				(m_littlePeopleAnimCtrl.IsRopeClimbing && trigger.m_jumpTraversalDirection == RopeJumpTraversalDirection.Down) ||
				(!m_littlePeopleAnimCtrl.IsRopeClimbing && trigger.m_jumpTraversalDirection == RopeJumpTraversalDirection.Up) ||
				m_destination == Vector3.zero)
		{
			RopeJumpPending = false;
			return;
		}

		// While spinning, the call returns without jumping and leaves RopeJumpPending as it is; a
		// later call that finds the actor facing the destination jumps.
		if (m_littlePeopleAnimCtrl.IsRopeSpinning)
		{
			return;
		}

		Vector3 destDir = m_destination - transform.position;
		bool facingForward = (Vector3.Dot(transform.forward, destDir.normalized) > 0.0f);

		if (facingForward)
		{
			// jump now
			Jump();
		}
		else
		{
			// The flag lets repeated triggers start only one spin. It is cleared only by the
			// cancel branch above.
			if (!RopeJumpPending)
			{
				RopeJumpPending = true;
				// Spin
				m_littlePeopleAnimCtrl.StartRopeSpin();							
			}
		}
	}

	public override float GetDesiredStance()
	{
		// The next destination we'd move to.
		Vector3 destination = m_wptPath.Count > 0 ? m_wptPath.Peek() : m_finalDestination;

		if (m_littlePeopleAnimCtrl.IsOnLadder || (m_littlePeopleAnimCtrl.IsOnRope && m_littlePeopleAnimCtrl.RopeTriggerOrientation == RopeDirection.Vertical))
		{
			return m_littlePeopleAnimCtrl.DesiredVertical;
		}

		if (m_littlePeopleAnimCtrl.ActiveLedgeTrigger != null && !m_littlePeopleAnimCtrl.ActiveLedgeTrigger.m_allowDrop)
		{
			return 1.0f;
		}

		// Mathf.Sign returns 1 for zero, so a destination at the same height counts as up.
		return Mathf.Sign(destination.y - transform.position.y);
	}
}
