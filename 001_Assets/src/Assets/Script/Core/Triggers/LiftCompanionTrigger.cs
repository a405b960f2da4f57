/*
 * Moves the companion in and out of a carried state around a box. On entry it sends the companion
 * to the girl's position if it is not carrying. On exit it makes it jump down if it is carrying.
 * Both handlers look up the companion through PlayerManager, whichever collider fired, once the
 * base skip check passes.
 */
using UnityEngine;

public class LiftCompanionTrigger : TriggerBase
{
    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.5f, 0.2f, 0.24f, 0.4f);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (m_skippedActor)
        {
            return;
        }
        CompanionAI compAI = PlayerManager.GetComponent<CompanionAI>(ActorType.Companion);

        if (!compAI.Carry)
        {
            // The girl's position is sampled once at entry; if she moves later, this trigger does
            // not update the target.
            compAI.MoveToPoint(PlayerManager.GetPlayer(ActorType.Girl).transform.position, false);
            Logging.Log("Wolf is coming...", false);
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (m_skippedActor)
        {
            return;
        }
        CompanionAI compAI = PlayerManager.GetComponent<CompanionAI>(ActorType.Companion);

        if (compAI.Carry)
        {
            Logging.Log("Jump out of arms!", false);
            compAI.JumpDown();
        }
    }
}
