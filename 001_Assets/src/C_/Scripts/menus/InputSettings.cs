/*
 * Drives the input settings panel. When its MenuPanel reports ready, it records whether the menu
 * belongs to player 2, caches the player-2 and key-binding buttons by their configured indices,
 * and syncs the rumble list with the RumbleSystem. Each frame, Update re-enables or disables those
 * buttons as devices connect and disconnect, so MenuReady must run before Update touches the
 * cached buttons. The rumble state is mirrored in the static m_rumble, which the static Load and
 * Save move to and from the gamestate serializer under INPUT_RUMBLE. ConfirmAnyChanges and
 * ApplySettings compare the list selection against that static value and commit it.
 */
using UnityEngine;

// Menu for the base input settings panel
public class InputSettings : MonoBehaviour
{
    /// <summary>
    /// Panel whose MenuReady event triggers setup; its options are looked up by the index fields
    /// below.
    /// </summary>
    public MenuPanel m_inputSettingsMenu;
    /// <summary>
    /// Option indices into m_inputSettingsMenu. Each is passed to GetMenuOption, and the two
    /// controls indices are also compared with the selected button index in
    /// OnMenuItemSelectedButton.
    /// </summary>
    public int m_bindingsIndex;
    public int m_player1ControlsIndex;
    public int m_player2ControlsIndex;
    public int m_player2AdvancedIndex;
    public int m_rumbleIndex;

    /// <summary>
    /// Copied from the panel in MenuReady; it picks whether the secondary or the master device
    /// decides if the bindings button is enabled.
    /// </summary>
    private bool m_isPlayer2;
    private MenuButton m_p2AdvancedButton;
    private MenuButton m_p2InputInitButton;
    private MenuButton m_bindMenu;

    /// <summary>
    /// Last known rumble setting, shared by all instances and by the static Load and Save; true
    /// corresponds to list index 0.
    /// </summary>
    public static bool m_rumble;

    public static string INPUT_RUMBLE = "INPUT_RUMBLE";

    private void Awake()
    {
        // Subscribed here and removed in OnDestroy, so the panel stops calling back once this
        // component is gone.
        m_inputSettingsMenu.MenuReady += MenuReady;
    }

    private void OnDestroy()
    {
        m_inputSettingsMenu.MenuReady -= MenuReady;
    }

    private void MenuReady(MenuPanel p)
    {
        m_isPlayer2 = p.m_isMenuPlayer2;
        InputDevice device = InputSystem.SecondaryInputDevice;

        // The player-2 controls button is disabled at setup when no secondary device exists;
        // Update keeps re-evaluating it afterwards.
        MenuButton b = m_inputSettingsMenu.GetMenuOption<MenuButton>(m_player2ControlsIndex);
        if (b != null)
        {
            // if secondary input device is null, can't join player2, cannot use input init and advanced options
            if (device == null)
            {
                b.m_disabled = true;
            }
        }

        // Update writes to these two buttons without a null check, so both indices must resolve to
        // MenuButton options.
        m_p2InputInitButton = b;
        m_p2AdvancedButton = m_inputSettingsMenu.GetMenuOption<MenuButton>(m_player2AdvancedIndex);
        m_bindMenu = m_inputSettingsMenu.GetMenuOption<MenuButton>(m_bindingsIndex);

        if (m_bindMenu != null)
        {
            InputDevice inputDevice = m_isPlayer2 ? InputSystem.SecondaryInputDevice : InputSystem.MasterInputDevice;
            // Rebinding is offered only for keyboard and mouse; a gamepad or a missing device
            // (null fails the is test) disables the button.
            m_bindMenu.m_disabled = !(inputDevice is MouseAndKeyboardInputDevice);
        }

        // load from rumble system
        RumbleSystem rumbleSystem = Game.Acquire<RumbleSystem>();
        // Copies the live system value into m_rumble, so ConfirmAnyChanges compares against the
        // rumble state actually in effect.
        m_rumble = rumbleSystem.Enabled;

        MenuList list = m_inputSettingsMenu.GetMenuOption<MenuList>(m_rumbleIndex);
        if (list != null)
        {
            // Index 0 is on and index 1 is off; for example, Enabled false selects index 1.
            list.SetSelectedIndex(m_rumble ? 0 : 1);
        }
    }

    private void Update()
    {
        // Polled every frame, so the player-2 buttons follow a second device appearing or
        // disappearing while the panel is open.
        InputDevice device = InputSystem.SecondaryInputDevice;
        if (device == null)
        {
            m_p2AdvancedButton.m_disabled = true;
            m_p2InputInitButton.m_disabled = true;
        }
        else
        {
            m_p2AdvancedButton.m_disabled = false;
            m_p2InputInitButton.m_disabled = false;
        }

        if (m_bindMenu != null)
        {
            InputDevice inputDevice = m_isPlayer2 ? InputSystem.SecondaryInputDevice : InputSystem.MasterInputDevice;
            m_bindMenu.m_disabled = !(inputDevice is MouseAndKeyboardInputDevice);
        }
    }

    public void OnMenuItemSelectedButton()
    {
        MenuPanel menu = GetComponent<MenuPanel>();
        int index = menu.GetSelectedButtonIndex();
        MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();
        // The prompt text is the localized current-device label, a space, then the localized
        // device kind.
        string deviceType = localization.GetString("UI.PC.InputSettings.CurrentDevice");
        deviceType += " ";
        if (index == m_player1ControlsIndex) // player 1 controls
        {
            bool mouse = InputSystem.MasterInputDevice is MouseAndKeyboardInputDevice;
            deviceType += mouse ? localization.GetString("UI.PC.InputSettings.KeyboardMouse") : localization.GetString("UI.PC.InputSettings.Gamepad");
            // The dialog is pushed first; ShowExtras then fills it with an empty first string and
            // the device description as the second.
            ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.PromptForPlayer1Control);
            ErrorHandler.Instance.ShowExtras(string.Empty, deviceType);
        }
        else if (index == m_player2ControlsIndex) // player 2 controls
        {
            // A null secondary device is not a MouseAndKeyboardInputDevice, so it is reported as a
            // gamepad.
            bool mouse = InputSystem.SecondaryInputDevice is MouseAndKeyboardInputDevice;
            deviceType += mouse ? localization.GetString("UI.PC.InputSettings.KeyboardMouse") : localization.GetString("UI.PC.InputSettings.Gamepad");
            ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.PromptForPlayer2Control);
            ErrorHandler.Instance.ShowExtras(string.Empty, deviceType);
        }
    }

    public void OnListSelected(MenuList list)
    {
        RumbleSystem rumbleSystem = Game.Acquire<RumbleSystem>();
        // An m_yes selection turns rumble on and also plays one large, sharp, medium rumble; any
        // other option turns it off.
        if (list.Selected.m_yes)
        {
            rumbleSystem.Enabled = true;
            rumbleSystem.Rumble(RumbleConstants.RumbleSize.Large, RumbleConstants.RumbleAttack.Sharp, RumbleConstants.RumbleDuration.Medium);
        }
        else
        {
            rumbleSystem.Enabled = false;
        }
        // Read back from the system rather than the list, so m_rumble reflects the value the
        // system holds.
        m_rumble = rumbleSystem.Enabled;

        // save settings to gamestate
        SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
        // Settings are persisted through Game.OnSaveSetttings using the SaveLoadManager's
        // serializer.
        Game.OnSaveSetttings(saveLoadManager.GetSerializer());
    }

    // save/load is called from serialization code
    public static void Load()
    {
        // Returns with a logged error if the manager or serializer is missing, leaving m_rumble
        // and the RumbleSystem untouched.
        SaveLoadManager manager = Game.AcquireComponent<SaveLoadManager>();
        if (manager == null)
        {
            Logging.LogError("SaveLoadManager was null when loading input settings");
            return;
        }               

        GamestateSerializer serializer = manager.GetSerializer();
        if (serializer == null)
        {
            Logging.LogError("GameSerializer was null when loading input settings");
            return;
        }

        // Rumble defaults to on when no INPUT_RUMBLE key has been saved yet, and the result is
        // pushed into the RumbleSystem.
        m_rumble = true;
        if (serializer.HasKey(INPUT_RUMBLE))
        {
            m_rumble = serializer.LoadBool(INPUT_RUMBLE);
        }

        RumbleSystem rumbleSystem = Game.Acquire<RumbleSystem>();
        rumbleSystem.Enabled = m_rumble;
    }

    public static void Save()
    {
        SaveLoadManager manager = Game.AcquireComponent<SaveLoadManager>();
        if (manager == null)
        {
            Logging.LogError("SaveLoadManager was null when loading input settings");
            return;
        }

        GamestateSerializer serializer = manager.GetSerializer();
        if (serializer == null)
        {
            Logging.LogError("GameSerializer was null when loading input settings");
            return;
        }

        // Writes whatever m_rumble currently holds, then commits it.
        serializer.Save(INPUT_RUMBLE, m_rumble);
        serializer.Commit();
    }

    public bool ConfirmAnyChanges(MenuPanel p)
    {
        MenuList list = p.GetMenuOption<MenuList>(m_rumbleIndex);
        // The option at m_rumbleIndex must be a MenuList. Returns true only when its current
        // choice differs from the applied m_rumble.
        bool rumble = list.Selected.m_yes;
        if (rumble != m_rumble)
        {
            return true;
        }

        return false;
    }

    public void ApplySettings(MenuPanel p)
    {
        // Applying reuses OnListSelected, so it also switches the system, may play the test
        // rumble, and saves settings.
        MenuList list = p.GetMenuOption<MenuList>(m_rumbleIndex);
        OnListSelected(list);
    }
}
