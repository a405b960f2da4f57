/*
 * Fills the controls panel when its MenuPanel raises MenuReady, choosing a layout image by
 * language and by the player's current device. With a mouse and keyboard, or with no device, the
 * labels are shown over the keyboard image, and each label gets the friendly name of the key bound
 * to one action. With any other device the labels are hidden and a pad image is used, either the
 * alt-mapping version or the standard one. Awake subscribes to MenuReady and OnDestroy
 * unsubscribes.
 */
using UnityEngine;

public class ControlsMenu : MonoBehaviour
{
	/// <summary>
	/// One set of control images for a language, matched against the current language's long code
	/// in MenuReady.
	/// </summary>
	[System.Serializable]
	public class LocalizedControl
	{
		public Texture m_ps4;
		public Texture m_xboxone;
		public Texture m_xbox360;
		public Texture m_keyboardMouse;
		public Texture m_ps4AltControls;
		public Texture m_xboxoneAltControls;
		public string m_longCode = "default";
	}

	public MenuPanel m_controlsMenu;
	public UITexture m_controlTexture;
	public LocalizedControl[] m_localizedControls;
	public UILabel m_up;
	public UILabel m_down;
	public UILabel m_left;
	public UILabel m_right;
	public UILabel m_jump;
    public UILabel m_brace;
	public UILabel m_interact;
	public UILabel m_switch;
    public UILabel m_insight;
	public UILabel m_pause;

	InputDevice m_device;

	void Awake()
	{
		m_controlsMenu.MenuReady += MenuReady;
	}

	void OnDestroy()
	{
		m_controlsMenu.MenuReady -= MenuReady;
	}

	void MenuReady(MenuPanel p)
	{
		MIVIRO.Language language = LanguageSettings.GetLanguage();
		// The first entry is the fallback when no long code matches, so the array needs at least
		// one entry.
		LocalizedControl loc = m_localizedControls[0];
		foreach (LocalizedControl l in m_localizedControls) {
			if (l.m_longCode == language.m_longcode) {
				loc = l;
				break;
			}
		}

		if (m_controlTexture != null)
		{
			// A panel opened for player 2 reads the secondary device; otherwise the master device
			// is used.
			InputDevice device = p.m_isMenuPlayer2 ? InputSystem.SecondaryInputDevice : InputSystem.MasterInputDevice;
            if (device == null || device is MouseAndKeyboardInputDevice) {
                ToggleLabels(true);
                m_controlTexture.mainTexture = loc.m_keyboardMouse;
                // With no device the keyboard image and labels are still shown, but the labels
                // keep whatever text they already had.
                if (device == null) {
                    return;
                }

                // The axis sign picks the key for each direction: Vertical +1 is up and -1 is
                // down, Horizontal -1 is left and +1 is right.
                KeyCode keyCode = device.FindPrimaryKeyCode(InputAction.Action.Vertical, 1.0f);
                m_up.text = KeyCodeUtils.GetKeyFriendlyName(keyCode);

                keyCode = device.FindPrimaryKeyCode(InputAction.Action.Vertical, -1.0f);
                m_down.text = KeyCodeUtils.GetKeyFriendlyName(keyCode);

                keyCode = device.FindPrimaryKeyCode(InputAction.Action.Horizontal, -1.0f);
                m_left.text = KeyCodeUtils.GetKeyFriendlyName(keyCode);

                keyCode = device.FindPrimaryKeyCode(InputAction.Action.Horizontal, 1.0f);
                m_right.text = KeyCodeUtils.GetKeyFriendlyName(keyCode);

                keyCode = device.FindPrimaryKeyCode(InputAction.Action.Jump);
                m_jump.text = KeyCodeUtils.GetKeyFriendlyName(keyCode);

                keyCode = device.FindPrimaryKeyCode(InputAction.Action.Special);
                m_brace.text = KeyCodeUtils.GetKeyFriendlyName(keyCode);

                keyCode = device.FindPrimaryKeyCode(InputAction.Action.Interact);
                m_interact.text = KeyCodeUtils.GetKeyFriendlyName(keyCode);

                keyCode = device.FindPrimaryKeyCode(InputAction.Action.Toggle);
                m_switch.text = KeyCodeUtils.GetKeyFriendlyName(keyCode);

                keyCode = device.FindPrimaryKeyCode(InputAction.Action.Insight);
                m_insight.text = KeyCodeUtils.GetKeyFriendlyName(keyCode);

                keyCode = device.FindPrimaryKeyCode(InputAction.Action.Pause);
                m_pause.text = KeyCodeUtils.GetKeyFriendlyName(keyCode);
            } else {
                // Pads use the image alone, with all the label objects switched off.
                ToggleLabels(false);
                UIManager uiManager = Game.AcquireComponent<UIManager>();
                // UIManager decides whether the alternate mapping is in effect, which switches
                // between the alt-controls image and the standard pad image.
                bool useAlt = uiManager.UseAltControlMapping();
                if (useAlt) {
                    m_controlTexture.mainTexture = loc.m_xboxoneAltControls;
                } else {
                    m_controlTexture.mainTexture = loc.m_xbox360;
                }
                
            }
		}
	}

	void ToggleLabels(bool on)
	{
		// Passing true includes inactive children, so labels hidden for a pad can be turned back
		// on later.
		UILabel[] labels = GetComponentsInChildren<UILabel>(true);
		for (int i = 0; i < labels.Length; ++i) {
			labels[i].gameObject.SetActive(on);
		}
	}
}
