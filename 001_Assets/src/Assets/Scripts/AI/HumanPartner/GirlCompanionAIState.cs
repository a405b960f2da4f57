/*
 * Base for the girl's AI states; the constructor caches the actor's GirlCompanionAI and
 * GirlAnimController components for subclasses to use.
 */
using UnityEngine;

public class GirlCompanionAIState : AIState
{
    protected GirlCompanionAI m_girlCompanionAI;
    protected GirlAnimController m_girlCompanionAnimCtrl;

    public GirlCompanionAIState(int stateId, GameObject obj) : 
        base(stateId, obj)
    {
        m_girlCompanionAI = m_actor.GetComponent<GirlCompanionAI>();
        m_girlCompanionAnimCtrl = m_actor.GetComponent<GirlAnimController>();
    }
}
