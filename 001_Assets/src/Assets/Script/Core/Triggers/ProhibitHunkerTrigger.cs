/*
 * Keeps a character's ProhibitHunkerDown flag set while it stays inside, and clears it when it
 * leaves. Objects without a CharacterAnimBase are ignored.
 */
using UnityEngine;

public class ProhibitHunkerTrigger : TriggerBase
{
    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.5f, 0.25f, 0.55f, 0.4f);
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);
        if (m_skippedActor)
        {
            return;
        }

        CharacterAnimBase animBase = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();

        if (animBase != null)
        {
            // Setting it on stay rather than on entry reasserts it every physics frame while the
            // character is inside.
            animBase.ProhibitHunkerDown = true;
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (m_skippedActor)
        {
            return;
        }
        CharacterAnimBase animBase = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();

        if (animBase != null)
        {
            // Exit writes false without looking at other triggers; any that still overlap set it
            // again on their next stay.
            animBase.ProhibitHunkerDown = false;
        }
    }
}
