/*
 * Sets ProhibitAttack on a non-player AI on every physics frame it stays inside, and clears it on
 * exit, so the flag follows presence in the box.
 */
using UnityEngine;

public class ProhibitAttackTrigger : TriggerBase
{
    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.9f, 0.5f, 0.1f, 0.6f);
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);

        if (m_skippedActor)
        {
            return;
        }

        // The component is looked up on the triggering object each frame; objects without a
        // NonPlayerAI are ignored.
        NonPlayerAI ai = m_currentTriggeringObj.GetComponent<NonPlayerAI>();

        if (ai != null)
        {
            ai.ProhibitAttack = true;
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (m_skippedActor)
        {
            return;
        }

        NonPlayerAI ai = m_currentTriggeringObj.GetComponent<NonPlayerAI>();

        if (ai != null)
        {
            ai.ProhibitAttack = false;
        }
    }
}
