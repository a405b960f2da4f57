/*
 * Trigger that drains Health as Water damage: a fixed amount on entry, and a per-second drain for
 * each physics step an object stays inside.
 */
using UnityEngine;

public class EnduranceTrigger : TriggerBase
{
    public float m_drainPerSecond;
    public float m_damageOnEnter;

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        //allows DI to skip the player while flying
        if (m_skippedActor)
            return;

        Health health = m_currentTriggeringObj.GetComponent<Health>();
        if (health != null)
        {
            DamageDef def = new DamageDef("Water");
            def.Damagetype = DamageType.Water;
            def.InitialDamage = m_damageOnEnter;
            health.GiveDamage(gameObject, def, m_damageOnEnter);
        }
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);

        //allows DI to skip the player while flying
        if (m_skippedActor)
            return;

        // A fresh def is built each step. The amount dealt is m_drainPerSecond times
        // fixedDeltaTime, so a drain of 5 at a 0.02 step deals 0.1 per step and 5 per second.
        Health health = m_currentTriggeringObj.GetComponent<Health>();
        if (health != null)
        {
            DamageDef def = new DamageDef("Water");
            def.Damagetype = DamageType.Water;
            def.DamagePerSecond = m_drainPerSecond;
            health.GiveDamage(gameObject, def, m_drainPerSecond * Time.fixedDeltaTime);
        }
    }
}
