/*
 * Drives a timed outline glow whenever the active player changes. Update first adopts the active
 * player with the glow off. On each later change it lights the new player's outline, starts
 * m_glowTimer and plays a swap sound; while the timer runs, the camera's outline strength follows
 * m_playerSwapGlow until the curve's last key, when both outlines go off. The zone-ready event
 * clears the stored player so Update re-initialises, and input notifications start the same glow.
 */
using UnityEngine;

public class PlayerSwap : MonoBehaviour, ISystemNotifyReceiver
{
	/// <summary>
	/// Sampled at the glow timer's elapsed seconds; its last key's time sets how long the glow
	/// lasts, e.g. a last key at 1.5 ends the glow on the first frame past 1.5 s.
	/// </summary>
	public AnimationCurve m_playerSwapGlow;

    private GameObject m_currPlayer = null;
    private Timer m_glowTimer = new Timer();
	/// <summary>
	/// Static, so ShowSwitch affects every instance; false makes the next detected swap adopt the
	/// new player with no glow or sound, after which Update sets it back to true.
	/// </summary>
	private static bool m_showSwitch = true;

    void OnEnable()
    {
        GameEventManager.Instance.Subscribe(OnZoneActivated, GameEvent.ZoneReady);
        SystemNotifier.Instance.Subscribe(this);
    }

    void OnDisable()
    {
        GameEventManager.Instance.Unsubscribe(OnZoneActivated, GameEvent.ZoneReady);
        SystemNotifier.Instance.Unsubscribe(this);
    }
	
    public void OnZoneActivated(GameEvent evt, GameObject instigator, GameEventArgs args)
    {
        PlayerSwap.m_showSwitch = true;
        // With no stored player, Update takes its init branch again and adopts the new zone's
        // active player without treating it as a swap.
        m_currPlayer = null;    // Out with the old
    }

	// Update is called once per frame
    void Update()
    {
		if (m_playerSwapGlow == null)
        {
            return;
		}

        // Init branch: the first player seen gets its outline disabled and the effect strength set
        // to zero, so it never glows on arrival.
        if (m_currPlayer == null && GameObjectSingleton<GamestateManager>.HasInstance())
        {
            GameObject camera = CameraManager.Instance.ActiveCameraObject;
            if (camera == null)
            {
                // m_currPlayer stays null here, so the next frame retries.
                return;
            }

            // init
            m_currPlayer = GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer();
            if (m_currPlayer)
            {
                OutlineGlowRenderer outline = m_currPlayer.GetComponentInChildren<OutlineGlowRenderer>();
                if (outline != null)
                {
                    outline.enabled = false;
                }

                OutlineGlowEffectScript outlineEffect = camera.GetComponentInChildren<OutlineGlowEffectScript>();
                if (outlineEffect != null)
                {
                    outlineEffect.OutlineStrength = 0;
                }
            }
        }
        else if (m_currPlayer != null)
        {
            GameObject newPlayer = GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer();
            if (newPlayer != m_currPlayer)
            {
                if (!m_showSwitch)
                {
                    m_currPlayer = newPlayer;
                    ShowSwitch = true;
                    return;
                }

                // A glow still running from an earlier swap is cut off on the old player so only
                // the new player glows.
                if (m_glowTimer.IsTiming())
                {
                    OutlineGlowRenderer outline = m_currPlayer.GetComponentInChildren<OutlineGlowRenderer>();
                    if (outline != null)
                    {
                        outline.enabled = false;
                    }
                }

                OutlineGlowRenderer newOutline = newPlayer.GetComponentInChildren<OutlineGlowRenderer>();
                if (newOutline != null)
                {
                    newOutline.enabled = true;
                }

                m_glowTimer.StartTiming();
                m_currPlayer = newPlayer;

                PlaySwitchAudio(m_currPlayer);
            }

            if (m_glowTimer.IsTiming())
            {
                OutlineGlowRenderer outline = m_currPlayer.GetComponentInChildren<OutlineGlowRenderer>();
                GameObject otherCompanion = PlayerManager.GetOtherPlayer(m_currPlayer);
                OutlineGlowRenderer otherOutline = otherCompanion == null ? null : otherCompanion.GetComponentInChildren<OutlineGlowRenderer>();

                // Past the curve's last key both outlines are disabled and the timer stops; the
                // camera effect strength is left at its last evaluated value.
                if ( outline != null &&
                     m_glowTimer.GetElapsed() > m_playerSwapGlow.keys[ m_playerSwapGlow.keys.Length - 1 ].time )
                {
                    outline.enabled = false;

                    if ( otherOutline != null )
                    {
                        otherOutline.enabled = false;
                    }

                    m_glowTimer.StopTiming();

                    return;
                }

                float progress = m_playerSwapGlow.Evaluate(m_glowTimer.GetElapsed());

                GameObject camera = CameraManager.Instance.ActiveCameraObject;
                if (camera != null)
                {
                    OutlineGlowEffectScript outlineEffect = camera.GetComponentInChildren<OutlineGlowEffectScript>();
                    if (outlineEffect != null)
                    {
                        outlineEffect.OutlineStrength = progress;
                    }
                }
            }
        }
    }

    public void PlayerJoined()
    {
        // Lights both players at once and plays the sound chosen for the other player rather than
        // the current one.
        OutlineGlowRenderer outline = m_currPlayer.GetComponentInChildren<OutlineGlowRenderer>();
        GameObject otherCompanion = PlayerManager.GetOtherPlayer(m_currPlayer);
        OutlineGlowRenderer otherOutline = otherCompanion.GetComponentInChildren<OutlineGlowRenderer>();

        outline.enabled = true;
        otherOutline.enabled = true;

        m_glowTimer.StartTiming();

        PlaySwitchAudio(otherCompanion);
    }
	
    public static bool ShowSwitch
    {
        set
        {
            PlayerSwap.m_showSwitch = value;
        }
    }

    private static void PlaySwitchAudio(GameObject currentAvatarGo)
    {
        if (PlayerSwap.m_showSwitch)
        {
            // The Girl player gets one swap event; any other object gets the second.
            string audioEvent = currentAvatarGo == PlayerManager.GetPlayer(ActorType.Girl) ? "SwapToNuna" : "SwapToFox";
            AudioController.Play(audioEvent, GamestateManager.Instance.DynamicObjectsContainer.transform);
        }
    }

    public void OnSystemNotification(uint notification, uint subnotification, System.EventArgs args)
    {
        if (m_currPlayer == null)
        {
            return;
        }

        if (notification == (uint)SystemNotifier.ESystemNotification.EInput)
        {
            if (subnotification == (uint)SystemNotifier.SystemNotificationInput.EStartMenu)
            {
                // turn on the glow
                OutlineGlowRenderer outline = m_currPlayer.GetComponentInChildren<OutlineGlowRenderer>();
                outline.enabled = true;

                m_glowTimer.StartTiming();

                PlaySwitchAudio(m_currPlayer);
            }
            else
            {
                // Every input subnotification other than the start menu is handled as a player
                // joining.
                PlayerJoined();
            }
        }
    }
}
