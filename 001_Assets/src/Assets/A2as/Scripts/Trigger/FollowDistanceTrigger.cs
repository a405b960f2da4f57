/*
 * Directional trigger that sets an AI-driven partner's trail distance and idle trail distance when
 * the partner enters facing the required direction.
 */
using UnityEngine;

public class FollowDistanceTrigger : DirectionalTrigger
{
    public float m_followDistance = 1.0f;
    public float m_followIdleDistance = 1.0f;

    void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.65f, 0.3f, 0.1f, 0.4f);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (m_skippedActor)
            return;

        // The change needs a PartnerAI, an anim controller, AI-driven input and a matching
        // direction, so player-controlled characters are left unchanged.
        PartnerAI pAI = m_currentTriggeringObj.GetComponent<PartnerAI>();
        CharacterAnimBase anim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
        //partnerAI only : only forward direction works
        if (pAI != null && anim != null && anim.InputProxy.IsAI() && CheckDirection())
        {
            pAI.SetTrailDistance(m_followDistance);
            pAI.SetTrailIdleDistance(m_followIdleDistance);
        }
    }
}
