/*
 * While an object with a BaseAI stays inside, it passes this trigger, which carries
 * m_jumpTraversalDirection, to that AI's ProcessRopeJump every physics frame.
 */
using UnityEngine;

public class RopeJumpTrigger : TriggerBase
{
    public RopeJumpTraversalDirection m_jumpTraversalDirection = RopeJumpTraversalDirection.Down;

    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.45f, 0.3f, 0.15f, 0.4f);
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);

        if (m_skippedActor)
        {
            return;
        }

        // Objects without a BaseAI are ignored; the lookup repeats on every stay frame.
        BaseAI script = m_currentTriggeringObj.GetComponent<BaseAI>();

        if (script != null)
        {
            script.ProcessRopeJump(this);
        }
    }
}
