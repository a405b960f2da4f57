/*
 * Passes damage to the receiver's Health component, and does nothing when the receiver is null or
 * has no Health.
 */
using UnityEngine;

public class DamageUtils
{
    public static float MaxDamage
    {
        get { return 100f; }
    }

    public static void GiveDamage(GameObject attacker, GameObject receiver, DamageDef dmgDef, float dmg)
    {
        if (receiver == null)
            return;

        Health receiverHealth = receiver.GetComponent<Health>();
        if (receiverHealth == null)
            return;

        receiverHealth.GiveDamage(attacker, dmgDef, dmg);
    }
}
