/*
 * Consumes an interactive object in a single step. Begin raises ObjectConsumed, then calls End and
 * ends the interaction at once. End heals this character through Health with Regen damage sized by
 * the trigger's endurance points. It then removes the object, through its AI's CleanUp when it has
 * a BaseAI and by destroying it otherwise.
 */
using UnityEngine;

public class ConsumableBehavior : PositionedInteractiveBehavior {
	public ConsumptionHandler ObjectConsumed;
	
	public override bool Begin (GameObject obj, InteractionTrigger trigger) {
		if(!base.Begin(obj,trigger))
			return false;
		
		if(ObjectConsumed != null) {
			ObjectConsumed(this,new InteractionArgs(m_interactiveObject,true));
		}
		
		Logging.Log("Begin Consume");
		End();
		EndInteraction();
		return true;
	}
	
	public override void End () {
		base.End ();
		Health health = GetComponent<Health>();
		if(health) {
			DamageDef dmgDef = new DamageDef("Death");
			// regen damage is like eating
			dmgDef.Damagetype = DamageType.Regen;
			dmgDef.InitialDamage = InteractiveTrigger.m_endurancePoints;
			health.GiveDamage(gameObject,dmgDef,InteractiveTrigger.m_endurancePoints);
		}
		
		BaseAI ai = InteractiveObject.GetComponent<BaseAI>();
		if(ai) {
			ai.CleanUp();
		}
		else {
			DestroyImmediate(InteractiveObject);
		}
		// Clears the reference so nothing later touches the removed object.
		InteractiveObject = null;
		Logging.Log("End Consume");
	}
	public delegate void ConsumptionHandler(ConsumableBehavior consumer, InteractionArgs args);
}
