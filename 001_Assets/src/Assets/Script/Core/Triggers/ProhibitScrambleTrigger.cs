/*
 * Keeps a FoxAnimController's ProhibitWallScramble flag set on every physics frame the object
 * stays inside, and clears it on exit. Objects without that controller are ignored.
 */
using UnityEngine;

public class ProhibitScrambleTrigger : TriggerBase
{
    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.8f, 0.4f, 0.0f, 0.4f);
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);
        if (m_skippedActor)
        {
            return;
        }
        FoxAnimController animController = m_currentTriggeringObj.GetComponent<FoxAnimController>();

        if (animController != null)
        {
            // Setting it on stay rather than on entry reasserts it every physics frame while the
            // object is inside.
            animController.ProhibitWallScramble = true;
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (m_skippedActor)
        {
            return;
        }
        FoxAnimController animController = m_currentTriggeringObj.GetComponent<FoxAnimController>();

        if (animController != null)
        {
            // Exit writes false without checking for other overlapping triggers of this kind.
            animController.ProhibitWallScramble = false;
        }
    }
}
