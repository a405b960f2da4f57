using UnityEngine;

[RequireComponent(typeof(PlayerHealth))]
public class Player : MonoBehaviour
{
    // Animation Event Constants
    private const string s_onAnimationEvent = "OnAnimationEvent";
    private const string s_animationEventDeath = "Death";
    private const string s_animationEventDeathPlummet = "DeathPlummet";

    // Character animation
    private CharacterAnimBase m_charAnim = null;

    // Health and damage
    private PlayerHealth m_health = null;
	
	// Additional getters for the animation base
	public CharacterAnimBase CharacterAnimBase { get { return m_charAnim; } }

    // Use this for initialization
    private void Start()
    {
        // Double check that we've got our anim component
        m_charAnim = gameObject.GetComponent<CharacterAnimBase>();
        // Cached in Start. Until then, the state queries below return false and Ragdoll does
        // nothing.
        m_health = gameObject.GetComponent<PlayerHealth>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Do this here since we need to have updated the
        // active state already
        if (m_charAnim != null && m_charAnim.CanToggle())
        {
            GameObjectSingleton<GamestateManager>.Instance.ToggleActivePlayer(false);
        }
    }
	
    // Killed by the source
    public void Killed(GameObject attacker, DamageDef def)
    {
        m_health.Killed(attacker, def);
		GameEventManager.Instance.FireEvent(GameEvent.Death, gameObject, new DeathArgs(def));
		
        PublishDeathAnimationEvent(gameObject, def);
        // Ragdoll needs both the damage flag and CanRagdoll, which refuses while swimming.
        if (def.Ragdoll && CanRagdoll())
        {
			GameEventManager.Instance.FireEvent(GameEvent.Ragdoll, null, GameEventManager.DefaultGameEventArgs);
			
            switch (def.RagdollForceRef)
            {
                case DamageDef.RagdollForceReference.Position:
                    {
                        // Pushes away from the attacker. If both share a position, the normalized
                        // direction is zero.
                        Vector3 dir = transform.position - attacker.transform.position;
                        Ragdoll(def.RagdollForce, dir.normalized);
                        break;
                    }

                case DamageDef.RagdollForceReference.Velocity:
                    {
                        // Falls back to a forceless ragdoll when the attacker has no
                        // VelocityAggregate.
                        VelocityAggregate velocityAggregate = attacker.GetComponent<VelocityAggregate>();
                        if (velocityAggregate)
                        {
                            Vector3 dir = velocityAggregate.GetSmoothedVelocity();
                            Ragdoll(def.RagdollForce, dir.normalized);
                        }
                        else
                        {
                            Ragdoll();
                        }

                        break;
                    }

                // Any other force reference ragdolls without force.
                default:
                    {
                        Ragdoll();
                        break;
                    }
            }
        }
    }

    // Friend killed by the source
    public void FriendKilled(GameObject attacker, GameObject friend, DamageDef def)
    {
        if (friend == null)
        {
            return;
        }

        // Set the death cam to follow the friend's body
        CameraManager camMgr = Game.Acquire<CameraManager>();
        if (camMgr != null)
        {
            DeathCamera deathCam = camMgr.ActiveCameraObject.GetComponent<DeathCamera>();
            if (deathCam != null)
            {
                deathCam.OnDeath(friend, gameObject, def, false);
            }
            else
            {
                Logging.LogError("DeathCamera component not found");
            }
        }

        // Play the reaction to the death
        if (def.ReactionType != DeathReactionType.NONE)
        {
            m_charAnim.ReactToPartnerDeath(def.ReactionType);
        }
    }

    // We both die at the same time, so end the game immediately
    public void BothKilled(GameObject attacker, GameObject friend, DamageDef def)
    {
        m_health.Killed(attacker, def);

        PublishDeathAnimationEvent(gameObject, def);
        if (def.Ragdoll && CanRagdoll())
        {
			GameEventManager.Instance.FireEvent(GameEvent.Ragdoll, null, GameEventManager.DefaultGameEventArgs);
            Ragdoll();
        }

        CameraManager camMgr = Game.Acquire<CameraManager>();
        if (camMgr != null)
        {
            DeathCamera deathCam = camMgr.ActiveCameraObject.GetComponent<DeathCamera>();
            if (deathCam != null)
            {
                deathCam.OnDeath(friend, gameObject, def, true);
            }
            else
            {
                Logging.LogError("DeathCamera component not found");
            }
        }

        if (friend == null)
        {
            Logging.LogInEditor("We both died but my friend object is null");
            return;
        }
    }

    // Inputs from proxy
    public void EnableAI()
    {
        // Double check that we've got our anim component
        if (m_charAnim == null)
        {
            return;
        }

        m_charAnim.SetPlayerInputProxy((int)CharacterAnimBase.InputProxyType.AI);
        m_charAnim.EnableAIInputProxy(true);
        m_charAnim.OnSwitchToAI();
    }

    public void EnableHumanControl()
    {
        // Double check that we've got our anim component
        if (m_charAnim == null)
        {
            return;
        }

        m_charAnim.SetPlayerInputProxy((int)CharacterAnimBase.InputProxyType.Player);
        m_charAnim.OnSwitchFromAI();
    }

    /// <summary>
    /// These state queries return false without a CharacterAnimBase, so damage exemptions that
    /// depend on them never apply then.
    /// </summary>
    public bool IsDangling
    {
        get
        {
            if (m_charAnim == null)
            {
                return false;
            }

            return m_charAnim.IsDangling;
        }
    }

    public bool IsInLedgePullup
    {
        get
        {
            if (m_charAnim == null)
            {
                return false;
            }

            return m_charAnim.DoingLedgePullUp;
        }
    }

    public bool IsSwimming
    {
        get
        {
            if (m_charAnim == null)
            {
                return false;
            }

            return m_charAnim.IsSwimming;
        }
    }

    public bool IsSubmerged
    {
        get
        {
            if (m_charAnim == null)
            {
                return false;
            }

            return m_charAnim.IsSubmerged;
        }
    }

    public bool IsTreading
    {
        get
        {
            // Treading means swimming at the surface, not submerged.
            return IsSwimming && !IsSubmerged;
        }
    }

    public bool IsInWindCover
    {
        get
        {
            if (m_charAnim == null)
            {
                return false;
            }

            return m_charAnim.InWindCoverTrigger;
        }
    }

    // Ragdoll this guy
    public void Ragdoll()
    {
        // Zero force and zero direction.
        Ragdoll(0f, Vector3.zero);
    }

    // Ragdoll this guy with a force
    public void Ragdoll(float forceAmt, Vector3 forceDir)
    {
        if (m_charAnim == null)
        {
            return;
        }

        // Tell the animation we're switch over to ragdoll mode
        m_charAnim.Ragdoll(forceAmt, forceDir);
    }

    // Checks various statuses to see if we should be allowed to ragdoll
    public bool CanRagdoll()
    {
        // Can't ragdoll when swimming
        if (IsSwimming)
        {
            return false;
        }

        return true;
    }

    // Checks if a damage type will ragdoll a player
    public static bool ShouldRagdoll(DamageType type)
    {
        switch (type)
        {
            case DamageType.Fall: return true;
            case DamageType.Crush: return true;
            case DamageType.Creature: return true;
            case DamageType.Spirit: return false;
            case DamageType.Water: return false;
            case DamageType.Underwater: return false;
            default: return true;
        }
    }

    public void OnSpawn()
    {
    }

    // Private funcs

    // Publish the animation event for playing death animations
    private static void PublishDeathAnimationEvent(GameObject targetGo, DamageDef def)
    {
        AnimationEvent animEvent = new AnimationEvent();

        // BottomlessPit gets the plummet animation; every other damage type gets the normal death.
        if (def.Damagetype == DamageType.BottomlessPit)
        {
            animEvent.stringParameter = s_animationEventDeathPlummet;
        }
        else
        {
            animEvent.stringParameter = s_animationEventDeath;
        }

        // DontRequireReceiver: no error if nothing on the object handles OnAnimationEvent.
        targetGo.SendMessage(s_onAnimationEvent, animEvent, SendMessageOptions.DontRequireReceiver);
    }
}
