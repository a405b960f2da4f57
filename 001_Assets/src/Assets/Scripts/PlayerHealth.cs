/*
 * Player health that leaves the health amount to a shared PlayerHealthManager and keeps only its
 * own alive or dead state. CanTakeDamageFrom filters damage through exemptions tied to the
 * Player's traversal state. ApplyDamage forwards damage to the manager and notifies
 * HealthChangeOccurred, or, once the manager is dead but this player is not, kills the player on
 * ragdoll damage. Killed then marks the state dead.
 */
using System;
using UnityEngine;

public class HealthArgs : System.EventArgs
{
    /// <summary>
    /// Damage divided by 100, e.g. 25 becomes 0.25.
    /// </summary>
    public float m_damage;
    public DamageType m_type;
    /// <summary>
    /// The manager's health percentage after the damage was applied.
    /// </summary>
    public float m_health;

    public HealthArgs(float d, DamageType t, float h)
    {
        m_damage = d;
        m_type = t;
        m_health = h;
    }
}

public class PlayerHealth : Health, IDebugInfoPublisher
{
    private PlayerHealthManager m_playerHealthManager = null;

    private PlayerHealthState m_playerHealthState = PlayerHealthState.Alive;

    public delegate void HealthChangeHandler(PlayerHealth playerHealth, HealthArgs args);
    /// <summary>
    /// Invoked only after the manager has applied the damage.
    /// </summary>
    public HealthChangeHandler HealthChangeOccurred = null;

    public void ReportDebugInfo(DebugInfo dbg)
    {
        dbg.AddField("Health Level", CurrentPct);
    }

    public override float CurrentPct
    {
        get 
        {
            // The manager is acquired in Start, so this needs Start to have run.
            return m_playerHealthManager.CurrentHealthPct;
        }
    }

    public override bool IsDead
    {
        // Set only through Killed; independent of the manager's own IsDead.
        get { return m_playerHealthState != PlayerHealthState.Alive; }
    }

    protected override void Start()
    {
        base.Start();

        m_playerHealthManager = Game.AcquireComponent <PlayerHealthManager>();
    }

    public override void ResetHealth()
    {
        base.ResetHealth();
    }

    public override bool CanTakeDamageFrom(DamageDef dmgDef)
    {
        if (base.CanTakeDamageFrom(dmgDef))
        {
            Player player = GetComponent<Player>();
            if (player == null)
            {
                // A missing Player is logged and the damage allowed, since no state can be
                // checked.
                Logging.LogError("[ERROR] " + gameObject.name + " has a PlayerHealth component without a Player component.");
                return true;
            }

            // Each exemption flag blocks damage only while the player is in the matching state.
            if (dmgDef.ExemptionDangling)
            {
                if (player.IsDangling)
                {
                    return false;
                }
            }

            if (dmgDef.ExemptionLedgePullup)
            {
                if (player.IsInLedgePullup)
                {
                    return false;
                }
            }

            if (dmgDef.ExemptionWindCover)
            {
                if (player.IsInWindCover)
                {
                    return false;
                }
            }

            if (dmgDef.ExemptionTreading)
            {
                if (player.IsTreading)
                {
                    return false;
                }
            }

            if (dmgDef.ExemptionSwimming)
            {
                if (player.IsSwimming)
                {
                    return false;
                }
            }

            if (dmgDef.ExemptionSubmerged)
            {
                if (player.IsSubmerged)
                {
                    return false;
                }
            }

            // Beyond the flags, Water is blocked while submerged, Underwater while treading at the
            // surface, Wind while in cover; other types pass.
            switch (dmgDef.Damagetype)
            {
                case DamageType.Water:
                {
                    if (player.IsSubmerged)
                    {
                        return false;
                    }
                    break;
                }

                case DamageType.Underwater:
                {
                    if (player.IsTreading)
                    {
                        return false;
                    }
                    break;
                }

                case DamageType.Wind:
                {
                    if (player.IsInWindCover)
                    {
                        return false;
                    }
                    break;
                }

                default:
                {
                    return true;
                }
            }

            return true;
        }

        return false;
    }

    protected override void ApplyDamage(DamageDef def, float dmg)
    {
        if (m_playerHealthManager != null)
        {
            // With shared health gone, the damage amount is ignored; only ragdoll damage kills,
            // and only when the other player is not alive.
            if (m_playerHealthManager.IsDead && !IsDead)
            {
                if (def.Ragdoll)
                {
                    Player player = gameObject.GetComponent<Player>();

                    if (PlayerManager.IsOtherPlayerAlive(gameObject))
                    {
                        Logging.LogError("Both players are alive, but the player health manager is dead.");
                        return;
                    }
                    else
                    {
                        if (player)
                        {
                            player.Killed(m_lastAttacker, def);
                        }
                    }
                }
            }
            else
            {
                if (m_debugHealth.Integer > 0)
                {
                    Logging.LogInEditor("Damage: " + gameObject.name + " took " + dmg + " damage from " + def.Damagetype.ToString() + " by " + m_lastAttacker.name);
                }

                m_playerHealthManager.ApplyDamage(def, dmg);
                if (HealthChangeOccurred != null)
                {
                    // Example: 25 damage is reported as 0.25.
                    HealthChangeOccurred(this, new HealthArgs(dmg / 100f, def.Damagetype, m_playerHealthManager.CurrentHealthPct));
                }
            }
        }
    }

    public override void Killed(GameObject attacker, DamageDef def)
    {
        base.Killed(attacker, def);
        
        // Set after the base kill so IsDead turns true from here on.
        m_playerHealthState = PlayerHealthState.Dead;
    }
}
