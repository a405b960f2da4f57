/*
 * While a character stays inside, it asks the character's CharacterAnimBase to magnetize toward
 * this trigger. m_magnet, m_strength and m_threshold are exposed for that call to use. On exit it
 * turns the character's slide and fall checks back on. SetupNewTrigger creates a child "Magnet"
 * transform at the trigger's origin.
 */
using UnityEngine;

public class PlayerPrecisionTrigger : TriggerBase
{
    public Transform m_magnet = null;
    public float m_strength = 5.0f;
    public float m_threshold = 0.25f;

    public override void SetupNewTrigger()
    {
        base.SetupNewTrigger();
        GameObject magnet = new GameObject("Magnet");
        magnet.transform.parent = transform;
        magnet.transform.localPosition = Vector3.zero;
        m_magnet = magnet.transform;
    }

    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.75f, 1.0f, 0.4f, 0.4f);
        // Actor tracking is on by default for this trigger.
        m_trackActors = true;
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
            animBase.PrecisionMagnetize(this);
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
            // Both flags are set back to true on exit. Nothing in this class sets them to false.
            animBase.CharController.CheckSliding = true;
            animBase.ShouldCheckFalling = true;
        }
    }
}
