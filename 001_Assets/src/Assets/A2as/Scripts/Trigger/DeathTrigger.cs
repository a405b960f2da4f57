/*
 * Box trigger that kills any entering, non-skipped object that has a Health component, by dealing
 * it maximum damage through an instant-kill def.
 */
using UnityEngine;

public class DeathTrigger : TriggerBase
{
    public enum DeathType
    {
        /// <summary>
        /// Ragdoll is pinned to 0, and Drowned and Crushed take 1 and 2.
        /// </summary>
        Ragdoll = 0,
        Drowned,
        Crushed,
    }

    [HideInInspector]
    public DeathType m_deathType = DeathType.Ragdoll;

    [HideInInspector]
    public AudioClip m_soundEffectOnDeath = null;

    [HideInInspector]
    public bool m_cameraFollowOnDeath = false;

    [HideInInspector]
    public CameraDeathEffect m_deathEffect = CameraDeathEffect.None;

    [HideInInspector]
    public bool m_lock = false;
    [HideInInspector]
    public float m_lockValue = 0.0f;

    [HideInInspector]
    public bool m_waitForInputToRespawn = false;


    void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(1f, 0f, 0f, 0.9f);
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (m_skippedActor)
            return;

        if (m_currentTriggeringObj == null)
            return;

        // A new def named Death is built on each entry, with Spirit type and MAX_DAMAGE as both
        // its initial damage and the amount dealt, so the kill does not depend on any database
        // entry.
        Health oobHealth = m_currentTriggeringObj.gameObject.GetComponent<Health>();
        if (oobHealth != null)
        {
            // kill it
            DamageDef def = new DamageDef("Death");
            def.InstaKill = true;
            def.Damagetype = DamageType.Spirit;
            def.InitialDamage = DamageDef.MAX_DAMAGE;
            oobHealth.GiveDamage(gameObject, def, DamageDef.MAX_DAMAGE);
        }
    }
}
