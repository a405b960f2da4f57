/*
 * Base for predator states that caches the actor's PredatorAI component at construction.
 */
using UnityEngine;

public class PredatorAIState : AIState
{
    protected PredatorAI m_predatorAI;

    public PredatorAIState(int stateId, GameObject obj) : base(stateId, obj)
	{
		m_predatorAI = m_actor.GetComponent<PredatorAI>();
	}
}
