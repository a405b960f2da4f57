/*
 * Damage trigger that applies a second DamageDef alongside the inherited one. It loads that def by
 * its own ID in Start and deals it after the base damage, both on entry and on each stay step.
 */
using UnityEngine;

public class DualDamageTrigger : DamageTrigger
{
    [HideInInspector]
    [SerializeField]
    public int m_damageDefID2 = Def.DefaultValue;

    protected DamageDef m_damageDef2 = null;

    protected override void Start()
    {
        base.Start();

        // Either def may be missing on its own; each is applied only if it loaded, so one
        // unresolved ID leaves the other damage intact.
        if (m_damageDefID2 != Def.DefaultValue)
        {
            var db = Game.AcquireDatabase<DamageDefDB>();
            if (db != null)
            {
                m_damageDef2 = db.Defs.FindByID(m_damageDefID2) as DamageDef;
            }
        }
    }

    protected override void DamageOnEnter(Collider other)
    {
        base.DamageOnEnter(other);
        Health health = other.gameObject.GetComponent<Health>();
        if (health != null && m_damageDef2 != null)
        {
            health.GiveDamage(gameObject, m_damageDef2, m_damageDef2.InitialDamage);
        }
    }

    protected override void DamageOnStay(Collider other)
    {
        base.DamageOnStay(other);

        Health health = other.gameObject.GetComponent<Health>();
        if (health != null && m_damageDef2 != null)
        {
            health.GiveDamage(gameObject, m_damageDef2, m_damageDef2.DamagePerSecond * Time.fixedDeltaTime);
        }
    }
}
