/*
 * Defines the behaviour states that LittlePeopleAI registers: a shared base that caches the AI and
 * animation controller, plus one class per state. Pursue and flee start the chatter timer on
 * entry, restart it after each chatter and stop it on exit. Flee steps away from the companion
 * threat along x and returns to pursue once CheckForCompanionThreat fails. Taunt and ranged attack
 * stop the actor and emote first, then position or face the enemy once WaitingForEmotion is false.
 * Tossed only fires the fling event on entry.
 */
using UnityEngine;

/*
 * =========================================================================
 *	PARENT LITTLE PEOPLE AI STATE =======================================
 * =========================================================================
*/
public class LittlePeopleAIState : AIState
{
	protected LittlePeopleAI m_littlePeopleAI;
	protected LittlePeopleAnimController m_littlePeopleAnimCtrl;

	public LittlePeopleAIState(int stateId, GameObject obj)
		: base(stateId, obj)
	{
		// Looked up once at construction, so both components must already be on the actor when
		// Start creates the states.
		m_littlePeopleAI = m_actor.GetComponent<LittlePeopleAI>();
		m_littlePeopleAnimCtrl = m_actor.GetComponent<LittlePeopleAnimController>();
	}
}

/*
 * =========================================================================
 *	LITTLE PEOPLE AI PURSUE STATE ========================================
 * =========================================================================
*/
public class LittlePeopleAIPursueState : NonPlayerAIPursueState
{
	protected LittlePeopleAI m_littlePeopleAI;
	protected LittlePeopleAnimController m_littlePeopleAnimCtrl;

	public LittlePeopleAIPursueState(int stateId, GameObject obj)
		: base(stateId, obj)
	{
		// Derives from the generic pursue state, so it reaches the same objects by casting the
		// base's fields.
		m_littlePeopleAI = m_nonPlayerAI as LittlePeopleAI;
		m_littlePeopleAnimCtrl = m_animCtrl as LittlePeopleAnimController;
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		m_littlePeopleAI.StartChatterTimer();
	}

	public override void OnUpdate()
	{
		// With m_pursueTarget false the generic pursue logic is skipped, but chatter still runs.
		if (m_littlePeopleAI.m_pursueTarget)
		{
			base.OnUpdate();
		}

		if (m_littlePeopleAI.CheckTimeToChatter())
		{
			m_littlePeopleAI.StartChatterTimer();
		}
	}

	public override void OnExit()
	{
		base.OnExit();
		m_littlePeopleAI.StopChatterTimer();
	}
}

/*
 * =========================================================================
 *	LITTLE PEOPLE AI FLEE STATE ========================================
 * =========================================================================
*/
public class LittlePeopleAIFleeState : LittlePeopleAIState
{
	public LittlePeopleAIFleeState(int stateId, GameObject obj)
		: base(stateId, obj)
	{
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		m_littlePeopleAI.StartChatterTimer();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (m_littlePeopleAI.CheckTimeToChatter())
		{
			m_littlePeopleAI.StartChatterTimer();
		}

		if (!m_littlePeopleAI.CheckForCompanionThreat())
		{
			// Without an active, nearby threat the actor goes back to pursuit, and this state's
			// OnExit stops the chatter timer.
			m_littlePeopleAI.GotoState((int)LittlePeopleAIStateID.PURSUE);
		}
		else
		{
			Vector3 moveToPoint = m_littlePeopleAI.transform.position;

			// The target is recomputed each update from the current position. At x 5, with the
			// threat at x 2 and the default 10, it is x 15, so it keeps moving ahead while the
			// threat persists.
			if (m_littlePeopleAI.CurrentThreat.transform.position.x < m_littlePeopleAI.transform.position.x)
			{
				moveToPoint.x += m_littlePeopleAI.m_fleeToDistance;
			}
			else
			{
				moveToPoint.x -= m_littlePeopleAI.m_fleeToDistance;
			}

			m_littlePeopleAI.MoveToPoint(moveToPoint);
			m_littlePeopleAI.UpdateDestination();
		}
	}

	public override void OnExit()
	{
		base.OnExit();
		m_littlePeopleAI.StopChatterTimer();
	}
}

/*
 * =========================================================================
 *	LITTLE PEOPLE AI TAUNT STATE =======================================
 * =========================================================================
*/
public class LittlePeopleAITauntState : LittlePeopleAIState
{
	public LittlePeopleAITauntState(int stateId, GameObject obj)
		: base(stateId, obj)
	{
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);

		m_littlePeopleAI.StopMoving();
		// A happy emotion always starts and fires the taunt event; movement below waits until its
		// delay has passed.
		m_littlePeopleAI.StartEmoting(true);
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		// After happy, move left/right of the target

		if (!m_littlePeopleAI.WaitingForEmotion)
		{
			Vector3 tauntPointLeft = m_littlePeopleAI.CurrentEnemy.transform.position;
			tauntPointLeft.x += m_littlePeopleAI.m_tauntDistance;

			Vector3 tauntPointRight = m_littlePeopleAI.CurrentEnemy.transform.position;
			tauntPointRight.x -= m_littlePeopleAI.m_tauntDistance;

			float distToTauntPointLeft = Vector3.Distance(m_littlePeopleAI.transform.position, tauntPointLeft);
			float distToTauntPointRight = Vector3.Distance(m_littlePeopleAI.transform.position, tauntPointRight);

			// The two spots sit m_tauntDistance either side of the enemy in x, and the actor moves
			// only if either spot is more than twice that away. With 3, the enemy at x 0 and equal
			// y and z: at x 3 the distances are 0 and 6, so it faces the target; at x 4 they are 1
			// and 7, so it walks to x 3.
			if (distToTauntPointLeft > m_littlePeopleAI.m_tauntDistance * 2.0f || distToTauntPointRight > m_littlePeopleAI.m_tauntDistance * 2.0f)
			{
				// Go towards the closest one
				if (distToTauntPointLeft < distToTauntPointRight)
				{
					m_littlePeopleAI.MoveToPoint(tauntPointLeft);
				}
				else
				{
					m_littlePeopleAI.MoveToPoint(tauntPointRight);
				}

				m_littlePeopleAI.UpdateDestination();
			}
			else
			{
				m_littlePeopleAI.StationaryFaceCurrentTarget();
			}
		}
	}

	public override void OnReachedDestination(bool arriving)
	{
		// Sets the Taunt flag on arrival without calling the base handler.
		m_littlePeopleAnimCtrl.SetAnimFlag("Taunt", true);
	}
}

/*
 * =========================================================================
 *	LITTLE PEOPLE AI RANGE ATTACK STATE =================================
 * =========================================================================
*/
public class LittlePeopleAIRangeAttackState : LittlePeopleAIState
{
	public LittlePeopleAIRangeAttackState(int stateId, GameObject obj)
		: base(stateId, obj)
	{
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);

		m_littlePeopleAI.StopMoving();
		// This emotion may not start. In that case the actor can face the target at once.
		m_littlePeopleAI.StartEmoting(false);
		// Attacking is on only while in this state; the shots themselves come from WeaponFire
		// animation events.
		m_littlePeopleAI.RangeAttacking = true;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (!m_littlePeopleAI.WaitingForEmotion)
		{
			m_littlePeopleAI.StationaryFaceCurrentTarget();
		}
	}

	public override void OnExit()
	{
		base.OnExit();
		m_littlePeopleAI.RangeAttacking = false;
	}
}

/*
 * =========================================================================
 *	LITTLE PEOPLE AI TOSSED STATE =========================================
 * =========================================================================
*/
public class LittlePeopleAITossedState : LittlePeopleAIState
{
	public LittlePeopleAITossedState(int stateId, GameObject obj)
		: base(stateId, obj)
	{
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);

		// Unlike the talk and taunt events, this one is sent with a null source object.
		GameEventManager.Instance.FireEvent(GameEvent.LittlePeopleFling, null, GameEventManager.DefaultGameEventArgs);
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
	}
}
