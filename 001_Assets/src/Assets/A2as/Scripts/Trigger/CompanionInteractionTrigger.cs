/*
 * Trigger that can be attached to a companion. When an object enters, it can switch off the
 * companion's AI, and when the object leaves it switches that AI back on.
 */
using UnityEngine;

public class CompanionInteractionTrigger : InteractionTrigger
{
    public bool m_disableAI = false;


    /// <summary>
    /// Reparents this trigger to the given companion and zeroes its local position so it sits at
    /// the companion's origin.
    /// </summary>
    public void setNewCompanion(GameObject companion)
    {
        transform.parent = companion.transform;
        transform.localPosition = Vector3.zero;
    }


    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (m_skippedActor)
            return;

        if (!m_currentTriggeringObj)
            return;

        if (m_disableAI)
        {
            CompanionAI comCtrl = PlayerManager.GetComponent<CompanionAI>(ActorType.Companion);
            if (comCtrl != null)
            {
                comCtrl.AIEnabled = false;
            }
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        if (m_skippedActor)
            return;

        if (!m_currentTriggeringObj)
            return;

        // Re-enables the companion AI on every non-skipped exit, whether or not m_disableAI was
        // set.
        CompanionAI comCtrl = PlayerManager.GetComponent<CompanionAI>(ActorType.Companion);
        if (comCtrl != null)
        {
            comCtrl.AIEnabled = true;
        }
    }
}
