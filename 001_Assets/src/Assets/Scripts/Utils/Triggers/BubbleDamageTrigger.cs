/*
 * Damages actors inside a trigger, choosing between two damage definitions by how many actors are
 * in bubbles in total. A static counter shared by every instance goes up on each non-skipped entry
 * and down on each non-skipped exit. Below two occupants the primary definition applies; at two or
 * more, the second definition loaded in Start applies.
 */
using UnityEngine;


public class BubbleDamageTrigger : DamageTrigger 
{
    protected override void Start()
    {
        base.Start();
        // Stays null when the id is the default or no database is found, and then a crowded bubble
        // deals no damage.
        m_damageDef2 = AcquireDefinition(m_damageDefId2);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (m_skippedActor)
        {
            return;
        }

        s_bubbleOccupantCount ++;
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (m_skippedActor)
        {
            return;
        }

        s_bubbleOccupantCount--;
    }

    protected override void DamageOnEnter(Collider other)
    {
        DamageDef damageDef = SelectDefinition(m_damageDef, m_damageDef2);
        if (damageDef != null)
        {
            Health health = other.gameObject.GetComponent<Health>();
            if (health != null)
            {
                health.GiveDamage(gameObject, damageDef, damageDef.InitialDamage);
            }
        }
    }

    protected override void DamageOnStay(Collider other)
    {
        DamageDef damageDef = SelectDefinition(m_damageDef, m_damageDef2);
        if (damageDef != null)
        {
            Health health = other.gameObject.GetComponent<Health>();
            if (health != null)
            {
                // Per-second damage is scaled by the fixed step, so 10 per second at 0.02 gives
                // 0.2 per call.
                health.GiveDamage(gameObject, damageDef, damageDef.DamagePerSecond * Time.fixedDeltaTime);
            }
        }
    }

    private static DamageDef AcquireDefinition(int damageDefId)
    {
        DamageDef defObj = null;
        if (damageDefId != Def.DefaultValue)
        {
            DamageDefDB db = Game.AcquireDatabase<DamageDefDB>();
            defObj = (db != null) ? (DamageDef)(db.Defs.FindByID(damageDefId)) : null;
        }

        return defObj;
    }

    private static DamageDef SelectDefinition(DamageDef def01, DamageDef def02)
    {
        return (s_bubbleOccupantCount < 2) ? def01 : def02;
    }

    static int s_bubbleOccupantCount = 0;
    DamageDef m_damageDef2;

    [SerializeField][HideInInspector] private int m_damageDefId2 = Def.DefaultValue;
}
