/*
 * Runs a floating threat whose state names run from IDLE to RETREAT. An attack applies its damage
 * definition's initial damage to the target's Health, and an aggressive fireball then retreats.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireballAI : FloatingThreatAI
{
	public float m_stunDamage = 10f;
	
	public override List<string> GetAIStateNames()
	{
		List<string> names = new List<string>();
		for (FloatingThreatAIStateID state = FloatingThreatAIStateID.IDLE; state <= FloatingThreatAIStateID.RETREAT; state++)
		{
			names.Add(state.ToString());
		}
		return names;
	}
	
	protected override void DoAttack(Targetable target, bool capture = false)
	{
		if (target == null)
		{
			return;
		}
		
		// Apply Fireball DMG.
		Health targetHealth = target.GetComponent<Health>();
		if (m_damageDef != null && targetHealth != null)
		{
			targetHealth.GiveDamage(this.gameObject,m_damageDef,m_damageDef.InitialDamage);
		}
		
		// Retreat after an aggressive attack
		if (IsInState((int)FloatingThreatAIStateID.ATTACK))
		{
			if (m_behaviorType == FloatingThreatBehaviorType.Aggressive) {
				Retreat();
			}
		}
	}
}
