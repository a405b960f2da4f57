/*
 * Predator state base that looks up the actor's WolfAI once, at construction, so wolf states can
 * reach it.
 */
using UnityEngine;

public class WolfAIState : PredatorAIState
{
    public WolfAIState(int stateId, GameObject obj) : base(stateId, obj)
    {
        m_wolfAI = m_actor.GetComponent<WolfAI>();
    }

    protected WolfAI m_wolfAI;
}
