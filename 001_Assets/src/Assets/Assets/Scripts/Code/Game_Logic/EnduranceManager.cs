/*
 * Tracks a player endurance value that damage drains and that refills at a fixed rate after a
 * delay, and turns reaching zero into a death. ApplyDamage and Kill only set flags. Update acts on
 * them on its next run: a pending death performs a soft reset and fires the Death event, and the
 * refill is queued for the frame after. Update also drives the frost camera effect from the share
 * of endurance lost, and the "god" console variable holds endurance full. DrawEnduranceMeter draws
 * a bar from the same value.
 */
using UnityEngine;

public class EnduranceManager : GameObjectUniqueSingleton<EnduranceManager>
{
    public int m_enduranceMax = 100;

    public CameraDeathEffect m_deathEffect;
	public AnimationCurve m_frostCurve;

    public Texture m_enduranceMeterBackground;
    public Texture m_enduranceMeterForeground;
		
	public bool m_useEnduranceMeter = true;
    public float m_hideAfterSeconds = 3.0f;
	Timer m_screenTimer = new Timer();
    float m_enduranceCurrent = 0.0f;
    FrostEffect m_frostEffect = null;

	public float m_recoveryDelay = 2.0f;
    Timer m_recoveryWaitTimer = new Timer();
	public float m_recoveryPerSecond = 2.0f;

    public bool m_debugEndurance = false;

    bool m_recoveryMode = false;
    bool m_cancelDrainMode = false;
    bool m_enduranceDrainCanceled = false;

    /// <summary>
    /// Death and its refill are spread over two updates: death first, then the reset on the next
    /// frame.
    /// </summary>
    bool m_resetOnNextUpdate = false;
    bool m_dieOnNextUpdate = false;

    ConsoleVariable m_godMode;

    public bool CancelDrainMode { get { return m_cancelDrainMode; } set { m_cancelDrainMode = value; } }
    public bool RecoveryMode { get { return m_recoveryMode; } set { m_recoveryMode = value; } }

    void Awake() {
        // The console variable is created only for the instance that becomes the singleton.
        if (SetInstance(this)) {
            m_godMode = new ConsoleVariable("god");
        }
    }

    void Start()
    {
        ResetEndurance();

        GameObject mastercam = CameraManager.Instance.MasterCameraObject;
        if (mastercam != null) {
            m_frostEffect = mastercam.GetComponentInChildren<FrostEffect>();
        }
    }
    
    void Update()
    {
        // God mode runs before everything else. It keeps endurance full and skips death, recovery
        // and frost.
        if (m_godMode.Integer > 0) {
            ResetEndurance();
            return;
        }

        if (m_resetOnNextUpdate) {
            ResetEndurance();
            m_resetOnNextUpdate = false;
        }

        if (m_dieOnNextUpdate) {
            SaveLoadManager manager = Game.AcquireComponent<SaveLoadManager>();
            if (manager != null) {
                manager.SoftReset(PlayerResetType.DeathGirl, CameraDeathMode.Nothing, m_deathEffect, true, false);
            }
            GameEventManager.Instance.FireEvent(GameEvent.Death, gameObject, GameEventManager.DefaultGameEventArgs);
            m_resetOnNextUpdate = true;
            m_dieOnNextUpdate = false;
            return;
        }

        // Recovery waits until m_recoveryDelay seconds have passed on the wait timer. A positive
        // hit in ApplyDamage stops that timer, and this block starts it again. Example: with a
        // delay of 2 and a rate of 2 per second, going from 50 to 100 takes about 25 seconds once
        // the delay has passed.
        if (m_enduranceCurrent < m_enduranceMax && !m_enduranceDrainCanceled)
        {
            if (!m_recoveryWaitTimer.IsTiming())
            {
                m_recoveryWaitTimer.StartTiming();
            }
            if (!m_recoveryWaitTimer.IsTiming() || m_recoveryWaitTimer.GetElapsed() > m_recoveryDelay)
            {
                Recover(Time.deltaTime * m_recoveryPerSecond);
            }
        }

		// Frost strength comes from the share of endurance lost. At 25 of 100, the curve is read
		// at 0.75. It updates only while endurance is below its maximum.
		if(m_deathEffect == CameraDeathEffect.Frost && m_frostCurve != null && m_enduranceMax != m_enduranceCurrent) {

            GameObject mastercam = CameraManager.Instance.MasterCameraObject;
            FrostEffect frostEffect = null;
            if (mastercam != null) {
                frostEffect = mastercam.GetComponentInChildren<FrostEffect>();
            }
			if(frostEffect) {
				float fostValue = m_frostCurve.Evaluate(1.0f - m_enduranceCurrent / m_enduranceMax);
				frostEffect.FrostAmount = fostValue;
			}
		}

        // Cancelling the drain blocks recovery for one update only, so CancelDrainMode must
        // swallow damage again each frame to keep it blocked.
        m_enduranceDrainCanceled = false;
    }

    /// <summary>
    /// Death takes effect on the next Update, not at once.
    /// </summary>
    public void Kill() {
        m_dieOnNextUpdate = true;
    }

	/// <summary>
	/// The setter clamps to the range 0 to m_enduranceMax. The internal paths below write the field
	/// directly and skip this clamp.
	/// </summary>
	public float CurrentEndurance { get{ return m_enduranceCurrent; } set{  m_enduranceCurrent = Mathf.Clamp(value,0.0f, m_enduranceMax); } }

    public void ResetEndurance()
    {
        m_enduranceCurrent = m_enduranceMax;
    }

    public bool IsDead
    {
        get
        {
            return m_enduranceCurrent <= 0.0f;
        }
    }
    
    /// <summary>
    /// Apply damage and get an updated value for endurance.
    /// </summary>
    public float ApplyDamage(float dmg)
    {
        // The early returns come in priority order: recovery mode ignores all damage, zero damage
        // changes nothing, cancel mode swallows the hit, and a player already at zero stays at 0.
        if (RecoveryMode) return m_enduranceCurrent;
        if (dmg == 0.0f) return m_enduranceCurrent;

        if (CancelDrainMode)
        {
            // This is necessary for areas where something (um, a death or something?) would normally end the adventure, but you want it to stop at some point.
            m_enduranceDrainCanceled = true; // for the current frame update.
            return m_enduranceCurrent;
        }

        if (m_enduranceCurrent <= 0.0f) return 0.0f;

        // Endurance can drop below zero, for example 10 - 25 = -15. A negative dmg raises it here
        // without the upper clamp that Recover applies.
        m_enduranceCurrent -= dmg;
        if (dmg > 0.0f)
            m_recoveryWaitTimer.StopTiming();
        // Saves the frost offset at the moment endurance reaches zero.
        if (m_enduranceCurrent <= 0.0f) {
            FrostEffect frostEffect = (FrostEffect)FindObjectOfType(typeof(FrostEffect));
            if (frostEffect) {
                frostEffect.SaveOffset(false);
            }
        }
		m_screenTimer.StartTiming ();

        // Death is only flagged here. Update runs the reset and fires the event.
        if (m_enduranceCurrent <= 0.0f) {
            m_dieOnNextUpdate = true;
        }
        return m_enduranceCurrent;
    }

    /// <summary>
    /// Apply negative damage (recover).
    /// </summary>
    public void Recover(float dmg)
    {
        // Caps the result at m_enduranceMax. There is no lower bound, so a negative amount can
        // push endurance below zero.
        m_enduranceCurrent += dmg;
        if (m_enduranceCurrent > m_enduranceMax)
        {
            m_enduranceCurrent = m_enduranceMax;
        }
		m_screenTimer.StartTiming ();
    }

    /// <summary>
    /// Draws nothing unless both textures are set.
    /// </summary>
    public void DrawEnduranceMeter(Rect rect)
    {
        if (m_enduranceMeterBackground == null)
        {
            return;
        }

        if (m_enduranceMeterForeground == null)
        {
            return;
        }

        GUI.DrawTexture(rect, m_enduranceMeterBackground);
        // The foreground is inset 2 pixels on each side and scaled by the clamped fraction.
        // Example: a rect 104 wide at 50 of 100 gives a foreground 50 wide.
        float percent = Mathf.Clamp01(m_enduranceCurrent / m_enduranceMax);
        //foreground starts 2pixels from the left
        GUI.DrawTexture(
            new Rect(rect.x + 2,
                     rect.y + 2,
                    (rect.width - 4) * percent,
                     rect.height - 4),
            m_enduranceMeterForeground);
    }
}
