/*
 * Common base for partner states that caches the actor's PartnerAI and CharacterAnimBase
 * components once at construction.
 */
using UnityEngine;

public class PartnerAIState : AIState
{
    protected PartnerAI m_partnerAI;
    protected CharacterAnimBase m_animCtrl;

    public PartnerAIState(int stateId, GameObject obj)
        : base(stateId, obj)
    {
        m_partnerAI = m_actor.GetComponent<PartnerAI>();
        m_animCtrl = m_actor.GetComponent<CharacterAnimBase>();
    }
}
