/*
 * Runs a predator as a state machine. Start registers eight states under PredatorAIStateID keys
 * and enters PATROL. The two event overrides then switch states when a bola hits, or damage lands
 * on, this actor's own targetable. A hit from the front stuns the wolf and starts its vulnerable
 * timer, while one from behind only alerts it. When damaged, IsVulnerable decides between fleeing
 * and a counterattack that enters VICTORY and deals damage back to the attacker.
 */
using UnityEngine;
using System.Collections.Generic;

public class WolfAI : PredatorAI
{
    /// <summary>
    /// Get state names for the debug display
    /// </summary>
    /// <returns></returns>
    public override List<string> GetAIStateNames()
    {
        List<string> aiStateNames = new List<string>();

        PredatorAIStateID stateId;
        // Walks every enum value from PATROL through AUTOMATON inclusive, so the debug names
        // follow enum order and include anything declared between those two.
        for (stateId = PredatorAIStateID.PATROL; stateId <= PredatorAIStateID.AUTOMATON; ++stateId)
        {
            aiStateNames.Add(stateId.ToString());
        }

        return aiStateNames;
    }

    protected override void Start()
    {
        // Base setup runs before any state is registered, and PATROL is entered only after all
        // AddState calls, so GotoState targets a state that already exists.
        base.Start();

        m_aiEnabled = true;

        AddState((int)PredatorAIStateID.PATROL, new PredatorAIPatrolState((int)PredatorAIStateID.PATROL, gameObject));
		AddState((int)PredatorAIStateID.ALERTED_OBSERVE, new PredatorAIAlertedState((int)PredatorAIStateID.ALERTED_OBSERVE, gameObject));
		AddState((int)PredatorAIStateID.STUNNED_DAZED, new PredatorAIStunnedState((int)PredatorAIStateID.STUNNED_DAZED, gameObject));
		AddState((int)PredatorAIStateID.PURSUING_CHASE, new PredatorAIPursueState((int)PredatorAIStateID.PURSUING_CHASE, gameObject));
		AddState((int)PredatorAIStateID.ATTACK, new PredatorAIAttackState((int)PredatorAIStateID.ATTACK, gameObject));
		AddState((int)PredatorAIStateID.FLEEING, new PredatorAIFleeState((int)PredatorAIStateID.FLEEING, gameObject));
		AddState((int)PredatorAIStateID.VICTORY, new PredatorAIVictoryState((int)PredatorAIStateID.VICTORY, gameObject));
		AddState((int)PredatorAIStateID.AUTOMATON, new BaseAIAutomatonState((int)PredatorAIStateID.AUTOMATON, gameObject));

        GotoState((int)PredatorAIStateID.PATROL);
    }

    protected override void OnBolaEvent(BolaProjectile projectile, BolaEventArgs args)
    {
        base.OnBolaEvent(projectile, args);

        // Only hits on this wolf's own targetable are handled here; every other bola event goes
        // through the base handler alone.
        if (args.m_type == BolaEventType.Hit && args.m_hitObj == m_targetable.gameObject)
        {
            // dir points from the wolf to the thrower, so a positive dot with forward means the
            // thrower is less than 90 degrees off the wolf's facing. Straight ahead gives 1 and
            // straight behind gives -1, while exactly side-on (0) falls to the alert branch.
            Vector3 dir = args.m_hunter.transform.position - transform.position;
            dir.Normalize();

            if (Vector3.Dot(dir, transform.forward) > 0.0f)
            {
                m_quadrupedAnimCtrl.SetAnimFlag("RecoilLight", true);
                // A frontal hit plays the light recoil, moves to STUNNED_DAZED and starts the
                // vulnerable timer that OnHuntingAttack later stops.
                GotoState((int)PredatorAIStateID.STUNNED_DAZED);
                IsStunned = true;
				StartVulnerableTimer();

            }
            else if ( !IsInState( (int)PredatorAIStateID.ALERTED_OBSERVE ) )
            {
                // The state check keeps repeated rear hits from calling GotoState again while the
                // wolf is already in ALERTED_OBSERVE.
                GotoState( (int)PredatorAIStateID.ALERTED_OBSERVE );
            }
        }
    }

    protected override void OnHuntingAttack(Hunting hunter, HuntingArgs args)
    {
        base.OnHuntingAttack(hunter, args);

        // Only Damage events aimed at this wolf's targetable count, and a null m_targetable skips
        // the whole reaction.
        if (args.m_type == HuntingEventType.Damage && m_targetable != null && args.m_damagedObj == m_targetable)
        {            
            m_currentTarget = hunter.gameObject;	// Keep track of this damage source so we can return fire.

            // While vulnerable, a hit ends the timer early and the wolf flees. Otherwise it
            // blocks, enters VICTORY, sets the attacker's ragdoll velocity scale to
            // m_defendRagdollSpeed and damages the attacker stored just above.
            if (IsVulnerable)
            {
                m_quadrupedAnimCtrl.SetAnimFlag("RecoilHeavy", true);
				StopVulnerableTimer();
				GotoState((int)PredatorAIStateID.FLEEING);
            }
            else
            {
                m_quadrupedAnimCtrl.SetAnimFlag("Defend", true);

                GotoState((int)PredatorAIStateID.VICTORY);
                CharacterAnimBase hunterAnimBase = hunter.GetComponent<CharacterAnimBase>();
                if (hunterAnimBase)
                {
                    hunterAnimBase.RagdollVelocityScale = m_defendRagdollSpeed;                  
                }

                if (m_currentTarget != null)
                {
                    Health hp = m_currentTarget.GetComponent<Health>();
                    if (hp != null && m_damageDef != null)
                    {
                        hp.GiveDamage(gameObject, m_damageDef, m_damageDef.InitialDamage);
                    }
                }
            }
        }
    }
}
