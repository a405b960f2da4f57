/*
 * Keeps one health value for the players, regenerates it over time and runs an Alive, Dying, Dead
 * state machine that turns zero health into a death sequence. Update drives the machine each
 * frame. The Alive state first checks for death and otherwise calls UpdateHealthRecovery and
 * UpdateTimers. ApplyDamage is the only place health changes apart from Reset, and it records the
 * frame of the last real hit. The death check matches that frame against each player's own Health
 * component to decide who died. Start must run before Update or ApplyDamage, since it creates the
 * machine, the console variables and the regen damage definition.
 */
using UnityEngine;

public class PlayerHealthManager : MonoBehaviour
{
    /// <summary>
    /// Shared base for the three health states; a state that does not override OnUpdate sends the
    /// machine back to Alive on its next update.
    /// </summary>
    public class PlayerHealthStateBase : StateBase
    {
        public virtual PlayerHealthState OnUpdate(PlayerHealthManager healthManager)
        {
            return PlayerHealthState.Alive;
        }
    }

    public class PlayerHealthStateAlive : PlayerHealthStateBase
    {
        public override PlayerHealthState OnUpdate(PlayerHealthManager healthManager)
        {
            // Death is checked before recovery, so a frame that ends in death does not also
            // regenerate; if health is zero but no player matches the damage frame, the state
            // stays Alive and regeneration runs.
            if (CheckForDeathState(healthManager))
            {
                return PlayerHealthState.Dying;
            }

            healthManager.UpdateHealthRecovery();
            healthManager.UpdateTimers();

            return PlayerHealthState.Alive;
        }

        /// <summary>
        /// Returns true only when health is at or below zero and at least one player's last
        /// recorded damage frame is nonzero, has a damage definition, and equals this manager's
        /// LastDamageFrame. It also disables player input and tells the Player components who was
        /// killed.
        /// </summary>
        private bool CheckForDeathState(PlayerHealthManager healthManager)
        {
            int numDeaths = 0;
            bool isFoxDead = false;
            bool isGirlDead = false;

            if (healthManager.CurrentHealth <= 0f)
            {
                // Get the last damage data; If the frame is the frame the girl died on, she is the dead player
                GameObject foxLastDamageGO = null;
                DamageDef foxLastDamageDef = null;
                float foxLastDamageAmount = 0f;
                int foxLastDamageFrame = 0;
                GameObject foxPlayerGO = PlayerManager.GetPlayer(ActorType.Girl);
                if (foxPlayerGO != null)
                {
                    Health foxHealth = foxPlayerGO.GetComponent<Health>();
                    if (foxHealth != null)
                    {
                        foxHealth.GetLastDamageData(out foxLastDamageGO, out foxLastDamageDef, out foxLastDamageAmount, out foxLastDamageFrame);
                    }

                    // The frame of the last damage the girl took should match the frame of the last damage for the player
                    if (foxLastDamageFrame != 0 && foxLastDamageDef != null && foxLastDamageFrame == healthManager.LastDamageFrame)
                    {
                        numDeaths++;
                        isFoxDead = true;
                    }
                }

                // Get the last damage data; If the frame is the frame the fox died on, he is the dead player
                GameObject girlLastDamageGO = null;
                DamageDef girlLastDamageDef = null;
                float girlLastDamageAmount = 0f;
                int girlLastDamageFrame = 0;
                GameObject girlPlayerGO = PlayerManager.GetPlayer(ActorType.Companion);
                if (girlPlayerGO != null)
                {
                    Health girlHealth = girlPlayerGO.GetComponent<Health>();
                    if (girlHealth != null)
                    {
                        girlHealth.GetLastDamageData(out girlLastDamageGO, out girlLastDamageDef, out girlLastDamageAmount, out girlLastDamageFrame);
                    }

                    // The frame of the last damage the fox took should match the frame of the last damage for the player
                    if (girlLastDamageFrame != 0 && girlLastDamageDef != null && girlLastDamageFrame == healthManager.LastDamageFrame)
                    {
                        numDeaths++;
                        isGirlDead = true;
                    }
                }

                if (isFoxDead || isGirlDead)
                {
                    // Input is switched off before any Killed callbacks run, and nothing here
                    // switches it back on.
                    InputSystem.SetPlayerInputIgnored(true);
                    Player foxPlayer = PlayerManager.GetComponent<Player>(ActorType.Girl);
                    Player girlPlayer = PlayerManager.GetComponent<Player>(ActorType.Companion);

                    // Case 1: Both players are dead, so we use the death damage of a ragdolling player for the whole thing
                    if (isFoxDead && isGirlDead)
                    {
                        bool foxRagdoll = foxLastDamageDef.Ragdoll && foxPlayer != null && foxPlayer.CanRagdoll();
                        bool girlRagdoll = girlLastDamageDef.Ragdoll && girlPlayer != null && girlPlayer.CanRagdoll();

                        if (foxRagdoll && girlRagdoll)
                        {
                            // At this point, either could work to ragdoll both, and it is arbitrarily the first
                        }
                        else if (foxRagdoll)
                        {
                            isGirlDead = false;
                        }
                        else if (girlRagdoll)
                        {
                            isFoxDead = false;
                        }
                    }

                    // Otherwise, if both our dead, run both features
                    if (isFoxDead && isGirlDead)
                    {
                        // Both Player components are required; if either is missing no one is
                        // notified, yet the method still returns true and the state moves to
                        // Dying.
                        if (foxPlayer != null && girlPlayer != null)
                        {
                            foxPlayer.BothKilled(foxLastDamageGO, girlPlayer.gameObject, foxLastDamageDef);
                            girlPlayer.BothKilled(girlLastDamageGO, foxPlayer.gameObject, girlLastDamageDef);

                            GameEventManager.Instance.FireEvent(GameEvent.EnduranceStateStrained, null, GameEventManager.DefaultGameEventArgs);
                        }
                    }
                    // Otherwise, run dialog for only the dead player
                    else if (isFoxDead)
                    {
                        if (foxPlayer != null)
                        {
                            foxPlayer.Killed(foxLastDamageGO, foxLastDamageDef);

                            if (girlPlayer != null)
                            {
                                girlPlayer.FriendKilled(foxLastDamageGO, foxPlayer.gameObject, foxLastDamageDef);
                            }
                        }
                    }
                    else if (isGirlDead)
                    {
                        if (girlPlayer != null)
                        {
                            girlPlayer.Killed(girlLastDamageGO, girlLastDamageDef);

                            if (foxPlayer != null)
                            {
                                foxPlayer.FriendKilled(girlLastDamageGO, girlPlayer.gameObject, girlLastDamageDef);
                            }
                        }
                    }
                }
            }

            return numDeaths > 0;
        }

    }

    public class PlayerHealthStateDying : PlayerHealthStateBase
    {
        public override void OnEnter()
        {
        }

        /// <summary>
        /// Dying lasts exactly one update before moving to Dead.
        /// </summary>
        public override PlayerHealthState OnUpdate(PlayerHealthManager healthManager)
        {
            return PlayerHealthState.Dead;
        }
    }

    public class PlayerHealthStateDead : PlayerHealthStateBase
    {
        /// <summary>
        /// The soft reset runs before the Death event is fired, and it is skipped when no
        /// SaveLoadManager is found.
        /// </summary>
        public override void OnEnter()
        {
            // Do a soft-reset.
            SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
            if (saveLoadManager != null)
            {
                saveLoadManager.SoftResetEx();
            }

            // fire off events
            GameEventManager.Instance.FireEvent(GameEvent.Death, null, GameEventManager.DefaultGameEventArgs);
        }

        public override PlayerHealthState OnUpdate(PlayerHealthManager healthManager)
        { 
            // Dead is terminal; only Reset on the manager puts the machine back into Alive.
            return PlayerHealthState.Dead; 
        }

    }

    /// <summary>
    /// State machine that hands the owning manager to each state's OnUpdate and applies the state
    /// it returns.
    /// </summary>
    public class PlayerHealthStateMachine : StatemachineBase<PlayerHealthState>
    {
        private PlayerHealthManager m_healthManager;

        public PlayerHealthStateMachine(PlayerHealthManager healthManager)
        {
            m_healthManager = healthManager;
        }

        public override void Update()
        {
            // Base updates the state
            base.Update();

            StateBase state;
            if (m_states.TryGetValue(m_currentState, out state))
            {
                PlayerHealthStateBase playerHealthState = state as PlayerHealthStateBase;
                if (playerHealthState != null)
                {
                    PlayerHealthState resultingState = playerHealthState.OnUpdate(m_healthManager);
                    if ((int)resultingState != m_currentState)
                    {
                        ActiveState = resultingState;
                    }
                }
            }
        }
    }

    private const float MaxHealth = 100f;

    /// <summary>
    /// For example, 50 health gives 50 / 100 = 0.5.
    /// </summary>
    public float CurrentHealthPct { get { return m_currentHealth / MaxHealth; } }
    public float CurrentHealth { get { return m_currentHealth; } }
    public int LastDamageFrame { get { return m_lastDamageFrame; } }

    /// <summary>
    /// True in both Dying and Dead, not only Dead.
    /// </summary>
    public bool IsDead { get { return m_fsm.ActiveState != PlayerHealthState.Alive; } }

    /// <summary>
    /// Time.frameCount of the last non-regen damage; it stays 0 until the first hit, which the
    /// death check treats as no hit.
    /// </summary>
    private int m_lastDamageFrame;

    public float m_currentHealth = MaxHealth;
    public float m_recoveryPerSecond = 2f;
    /// <summary>
    /// Restarted by every accepted ApplyDamage call, including regen, and stopped by UpdateTimers
    /// after m_hideAfterSeconds.
    /// </summary>
    private Timer m_screenTimer = new Timer();
    public float m_hideAfterSeconds = 3f;

    public Texture m_healthMeterBackground;
    public Texture m_healthMeterForeground;
    
    /// <summary>
    /// While running it blocks regeneration. It is started by non-regen damage and stopped by
    /// UpdateTimers after m_recoveryDelay.
    /// </summary>
    private Timer m_recoveryTimer = new Timer();
    public float m_recoveryDelay = 1f;

    private ConsoleVariable m_godMode;
    private ConsoleVariable m_drawHealthMeter;
    private PlayerHealthStateMachine m_fsm;
    private DamageDef m_regenDamage;

    private bool m_enableDamage = true;

    public bool EnableDamage
    {
        get { return m_enableDamage; }
        set { m_enableDamage = value; }
    }

    void Start()
    {
        m_godMode = new ConsoleVariable("god");
        m_drawHealthMeter = new ConsoleVariable("drawhealthmeter");
        m_fsm = new PlayerHealthStateMachine(this);
        m_fsm.AddState(PlayerHealthState.Alive, new PlayerHealthStateAlive());
        m_fsm.AddState(PlayerHealthState.Dying, new PlayerHealthStateDying());
        m_fsm.AddState(PlayerHealthState.Dead, new PlayerHealthStateDead());
        m_fsm.ActiveState = PlayerHealthState.Alive;
        m_regenDamage = new DamageDef("Regen");
        m_regenDamage.Damagetype = DamageType.Regen;
        // The regen definition copies m_recoveryPerSecond once here; the amount actually healed
        // each frame is computed from the live field in UpdateHealthRecovery.
        m_regenDamage.DamagePerSecond = m_recoveryPerSecond;
    }

    /// <summary>
    /// Refills health. It switches the machine to Alive only when states are registered, so calling
    /// it before Start changes health alone.
    /// </summary>
    public void Reset()
    {
        m_currentHealth = MaxHealth;
        if (m_fsm != null && m_fsm.Count > 0)
        {
            m_fsm.ActiveState = PlayerHealthState.Alive;
        }
    }

    public void Update()
    {
        m_fsm.Update();
    }

    public void UpdateTimers()
    {
        if (m_screenTimer.IsTiming() && m_screenTimer.HasElapsed(m_hideAfterSeconds))
        {
            m_screenTimer.StopTiming();
        }

        if (m_recoveryTimer.IsTiming() && m_recoveryTimer.HasElapsed(m_recoveryDelay))
        {
            m_recoveryTimer.StopTiming();
        }
    }

    /// <summary>
    /// Heals Time.deltaTime × m_recoveryPerSecond once the recovery delay has passed, for example
    /// 0.02 s × 2 = 0.04 health per frame. At full health nothing is applied, so the screen timer
    /// is not restarted.
    /// </summary>
    public void UpdateHealthRecovery()
    {
        if (m_recoveryTimer.IsTiming())
        {
            return;
        }

        if ((MaxHealth - m_currentHealth) > float.Epsilon)
        {
            ApplyDamage(m_regenDamage, Time.deltaTime * m_recoveryPerSecond);
        }
    }

    /// <summary>
    /// The guards run in order: god mode, disabled damage, a near-zero amount, and a non-Alive
    /// state. Because regen also passes through here, god mode or EnableDamage = false stops
    /// healing too.
    /// </summary>
    public void ApplyDamage(DamageDef def, float dmg)
    {
        if (m_godMode.Integer > 0)
        {
            return;
        }

        if (!m_enableDamage)
        {
            return;
        }

        if (Mathf.Approximately(dmg, 0))
        {
            return;
        }

        if (m_fsm.ActiveState != PlayerHealthState.Alive)
        {
            return;
        }

        m_screenTimer.StartTiming();

        if (def.Damagetype == DamageType.Regen)
        {
            // Regen adds health instead of removing it and does not restart the recovery delay or
            // record a damage frame.
            m_currentHealth = Mathf.Clamp(m_currentHealth + dmg, 0, MaxHealth);
        }
        else
        {
            m_recoveryTimer.StartTiming();
            // Clamping keeps health within 0 to 100, for example a 30 hit at 20 health gives 0.
            m_currentHealth = Mathf.Clamp(m_currentHealth - dmg, 0, MaxHealth);
            // The frame is recorded so CheckForDeathState can match it against each player's
            // Health damage frame.
            m_lastDamageFrame = Time.frameCount;
        }
    }

    /// <summary>
    /// Draws nothing unless the drawhealthmeter console variable is at least 1 and both textures
    /// are assigned. The foreground is inset 2 pixels on each side and scaled by health, so a
    /// 104-wide rect at 50 health gets a 100 × 0.5 = 50 pixel bar.
    /// </summary>
    public void DrawHealthMeter(Rect rect)
    {
        if (m_drawHealthMeter.Integer < 1)
        {
            return;
        }

        if (m_healthMeterBackground == null) { return; }
        if (m_healthMeterForeground == null) { return; }

        GUI.DrawTexture(rect, m_healthMeterBackground);
        float clampedPct = Mathf.Clamp01(m_currentHealth / MaxHealth);
        GUI.DrawTexture(new Rect(rect.x + 2, rect.y + 2, ((rect.width - 4) * clampedPct), (rect.height - 4)), m_healthMeterForeground);
    }
}
