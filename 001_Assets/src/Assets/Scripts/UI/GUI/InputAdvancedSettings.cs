/*
 * Keeps each player's stick and mouse invert flags and mouse sensitivity in static fields. These
 * are shared by every instance and by the static Load and GetSettings. Load fills them from the
 * SaveLoadManager serializer. MenuReady copies one player's values into the panel's lists and
 * slider, and Update enables or disables options to suit the current device type. A list change is
 * stored and saved at once by OnListSelected. ConfirmAnyChanges compares the whole panel with the
 * stored values, and ApplySettings copies it into them. Every path that changes the values raises
 * INPUT_DEVICES_SETTINGS_LOADED, and GetSettings is the read path that turns the slider value into
 * a sensitivity.
 */
using UnityEngine;

public class InputAdvancedSettings : MonoBehaviour
{
    /// <summary>
    /// Serializer keys, one per stored value and per player. Renaming one makes its old saved value
    /// unreachable, so Load falls back for that setting.
    /// </summary>
    public static string INPUT_P1_LEFT_HORZ_INVERT = "INPUT_P1_LEFT_HORZ_INVERT";
    public static string INPUT_P1_LEFT_VERT_INVERT = "INPUT_P1_LEFT_VERT_INVERT";
    public static string INPUT_P1_RIGHT_HORZ_INVERT = "INPUT_P1_RIGHT_HORZ_INVERT";
    public static string INPUT_P1_RIGHT_VERT_INVERT = "INPUT_P1_RIGHT_VERT_INVERT";
    public static string INPUT_P1_MOUSE_INVERT = "INPUT_P1_MOUSE_INVERT";
    public static string INPUT_P1_MOUSE_SENSITIVITY = "INPUT_P1_MOUSE_SENSITIVITY";

    public static string INPUT_P2_LEFT_HORZ_INVERT = "INPUT_P2_LEFT_HORZ_INVERT";
    public static string INPUT_P2_LEFT_VERT_INVERT = "INPUT_P2_LEFT_VERT_INVERT";
    public static string INPUT_P2_RIGHT_HORZ_INVERT = "INPUT_P2_RIGHT_HORZ_INVERT";
    public static string INPUT_P2_RIGHT_VERT_INVERT = "INPUT_P2_RIGHT_VERT_INVERT";
    public static string INPUT_P2_MOUSE_INVERT = "INPUT_P2_MOUSE_INVERT";
    public static string INPUT_P2_MOUSE_SENSITIVITY = "INPUT_P2_MOUSE_SENSITIVITY";

    public MenuPanel m_inputSettingsMenu;
    /// <summary>
    /// Option positions within the panel. They are used both to fetch each widget and, in
    /// OnListSelected, to tell which list changed.
    /// </summary>
    public int m_leftHorzInvertIndex;
    public int m_leftVertInvertIndex;
    public int m_rightHorzInvertIndex;
    public int m_rightVertInvertIndex;
    public int m_mouseInvertIndex;
    public int m_mouseSensitivityIndex;

    /// <summary>
    /// These statics start false until Load finds a saved key.
    /// </summary>
    public static bool m_leftHorzInvertP1;
    public static bool m_leftVertInvertP1;
    public static bool m_rightHorzInvertP1;
    public static bool m_rightVertInvertP1;
    public static bool m_mouseInvertP1;
    /// <summary>
    /// This is the raw slider position, not the final sensitivity; GetSettings maps it through
    /// UIManager's curve.
    /// </summary>
    public static float m_mouseSensitivityP1;

    public static bool m_leftHorzInvertP2;
    public static bool m_leftVertInvertP2;
    public static bool m_rightHorzInvertP2;
    public static bool m_rightVertInvertP2;
    public static bool m_mouseInvertP2;
    public static float m_mouseSensitivityP2;

    /// <summary>
    /// Set by MenuReady. It selects which player's statics this instance reads and writes.
    /// </summary>
    bool m_isPlayer2;
    /// <summary>
    /// The device seen on the last pass. The enable/disable pass below runs only when the current
    /// device differs from it.
    /// </summary>
    InputDevice m_device;

    public AnimationCurve m_sliderToSensitivity;

    void Awake()
    {
        m_inputSettingsMenu.MenuReady += MenuReady;
    }

    void OnDestroy()
    {
        m_inputSettingsMenu.MenuReady -= MenuReady;
    }

    void Update()
    {
        // Polled every frame, so switching between mouse and pad while the menu is open re-applies
        // the option states.
        InputDevice device = m_isPlayer2 ? InputSystem.SecondaryInputDevice : InputSystem.MasterInputDevice;
        if (m_device != device) {
            // For mouse and keyboard, the four stick-invert lists are disabled and mouse invert
            // and sensitivity are enabled. The else branch does the reverse.
            if (device is MouseAndKeyboardInputDevice) {
                MenuList item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_leftHorzInvertIndex);
                if (item != null) {
                    item.Disable(true);
                }

                item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_leftVertInvertIndex);
                if (item != null) {
                    item.Disable(true);
                }

                item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_rightHorzInvertIndex);
                if (item != null) {
                    item.Disable(true);
                }

                item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_rightVertInvertIndex);
                if (item != null) {
                    item.Disable(true);
                }

                item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_mouseInvertIndex);
                if (item != null) {
                    item.Disable(false);
                }

                MenuSlider slider = m_inputSettingsMenu.GetMenuOption<MenuSlider>(m_mouseSensitivityIndex);
                if (slider != null) {
                    slider.Disable(false);
                }
            } else {
                MenuList item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_leftHorzInvertIndex);
                if (item != null) {
                    item.Disable(false);
                }

                item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_leftVertInvertIndex);
                if (item != null) {
                    item.Disable(false);
                }

                item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_rightHorzInvertIndex);
                if (item != null) {
                    item.Disable(false);
                }

                item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_rightVertInvertIndex);
                if (item != null) {
                    item.Disable(false);
                }

                item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_mouseInvertIndex);
                if (item != null) {
                    item.Disable(true);
                }

                MenuSlider slider = m_inputSettingsMenu.GetMenuOption<MenuSlider>(m_mouseSensitivityIndex);
                if (slider != null) {
                    slider.Disable(true);
                }
            }

            // Sends OnHover(false) to each active child widget. MenuSlider, for example, then
            // re-tweens its colours using its new active flag.
            MenuWidget[] widgets = GetComponentsInChildren<MenuWidget>();
            foreach (MenuWidget widget in widgets) {
                widget.SendMessage("OnHover", false);
            }

            // Stored last so the pass runs once per device change.
            m_device = device;
        }
    }

    void MenuReady(MenuPanel p)
    {
        m_isPlayer2 = p.m_isMenuPlayer2;
        bool leftHorzInvert = m_isPlayer2 ? m_leftHorzInvertP2 : m_leftHorzInvertP1;
        bool leftVertInvert = m_isPlayer2 ? m_leftVertInvertP2 : m_leftVertInvertP1;
        bool rightHorzInvert = m_isPlayer2 ? m_rightHorzInvertP2 : m_rightHorzInvertP1;
        bool rightVertInvert = m_isPlayer2 ? m_rightVertInvertP2 : m_rightVertInvertP1;
        bool mouseInvert = m_isPlayer2 ? m_mouseInvertP2 : m_mouseInvertP1;
        float sensitivity = m_isPlayer2 ? m_mouseSensitivityP2 : m_mouseSensitivityP1;

        MenuList item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_leftHorzInvertIndex);
        if (item != null) {
            // Index 1 means invert on and 0 means off, so each list must have its options in that
            // order.
            item.SetSelectedIndex(leftHorzInvert ? 1 : 0);
        }

        item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_leftVertInvertIndex);
        if (item != null) {
            item.SetSelectedIndex(leftVertInvert ? 1 : 0);
        }

        item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_rightHorzInvertIndex);
        if (item != null) {
            item.SetSelectedIndex(rightHorzInvert ? 1 : 0);
        }

        item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_rightVertInvertIndex);
        if (item != null) {
            item.SetSelectedIndex(rightVertInvert ? 1 : 0);
        }

        item = m_inputSettingsMenu.GetMenuOption<MenuList>(m_mouseInvertIndex);
        if (item != null) {
            item.SetSelectedIndex(mouseInvert ? 1 : 0);
        }

        MenuSlider slider = m_inputSettingsMenu.GetMenuOption<MenuSlider>(m_mouseSensitivityIndex);
        if (slider != null) {
            // Here the UISlider is found among the MenuSlider's children. ConfirmAnyChanges and
            // ApplySettings look it up on the MenuSlider's own object.
            slider.GetComponentInChildren<UISlider>().value = sensitivity;
        }
    }

    /// <summary>
    /// The panel's selected index tells which setting changed. If it matches none of the list
    /// indices, nothing is stored, but Save and the notification still run. Each list change is
    /// written out immediately, while the slider is stored only through ApplySettings.
    /// </summary>
    public void OnListSelected(MenuList list)
    {
        MenuPanel panel = GetComponent<MenuPanel>();

        int index = panel.GetSelectedButtonIndex();
        if (index == m_leftHorzInvertIndex) {
            if (m_isPlayer2)
                m_leftHorzInvertP2 = list.Selected.m_yes;
            else
                m_leftHorzInvertP1 = list.Selected.m_yes;
        } else if (index == m_leftVertInvertIndex) {
            if (m_isPlayer2)
                m_leftVertInvertP2 = list.Selected.m_yes;
            else
                m_leftVertInvertP1 = list.Selected.m_yes;
        } else if (index == m_rightHorzInvertIndex) {
            if (m_isPlayer2)
                m_rightHorzInvertP2 = list.Selected.m_yes;
            else
                m_rightHorzInvertP1 = list.Selected.m_yes;
        } else if (index == m_rightVertInvertIndex) {
            if (m_isPlayer2)
                m_rightVertInvertP2 = list.Selected.m_yes;
            else
                m_rightVertInvertP1 = list.Selected.m_yes;
        } else if (index == m_mouseInvertIndex) {
            if (m_isPlayer2)
                m_mouseInvertP2 = list.Selected.m_yes;
            else
                m_mouseInvertP1 = list.Selected.m_yes;
        }

        Save();

        SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
        Game.OnSaveSetttings(slm.GetSerializer());

        UpdateInputDevices();
    }

    /// <summary>
    /// Only keys present in the save overwrite a flag, so a missing invert key keeps the current
    /// value. A missing sensitivity key resets to 0.5, the middle of the slider. If the manager or
    /// serializer is missing, the method logs and returns without notifying devices.
    /// </summary>
    public static void Load()
    {
        SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
        if (slm == null) {
            Logging.LogError("SaveLoadManager was null when loading video settings");
            return;
        }

        GamestateSerializer serializer = slm.GetSerializer();
        if (serializer == null) {
            Logging.LogError("GameSerializer was null when loading video settings");
            return;
        }

        if (serializer.HasKey(INPUT_P1_LEFT_HORZ_INVERT)) {
            m_leftHorzInvertP1 = serializer.LoadBool(INPUT_P1_LEFT_HORZ_INVERT);
        }

        if (serializer.HasKey(INPUT_P1_LEFT_VERT_INVERT)) {
            m_leftVertInvertP1 = serializer.LoadBool(INPUT_P1_LEFT_VERT_INVERT);
        }

        if (serializer.HasKey(INPUT_P1_RIGHT_HORZ_INVERT)) {
            m_rightHorzInvertP1 = serializer.LoadBool(INPUT_P1_RIGHT_HORZ_INVERT);
        }

        if (serializer.HasKey(INPUT_P1_RIGHT_VERT_INVERT)) {
            m_rightVertInvertP1 = serializer.LoadBool(INPUT_P1_RIGHT_VERT_INVERT);
        }

        if (serializer.HasKey(INPUT_P1_MOUSE_INVERT)) {
            m_mouseInvertP1 = serializer.LoadBool(INPUT_P1_MOUSE_INVERT);
        }

        if (serializer.HasKey(INPUT_P2_LEFT_HORZ_INVERT)) {
            m_leftHorzInvertP2 = serializer.LoadBool(INPUT_P2_LEFT_HORZ_INVERT);
        }

        if (serializer.HasKey(INPUT_P2_LEFT_VERT_INVERT)) {
            m_leftVertInvertP2 = serializer.LoadBool(INPUT_P2_LEFT_VERT_INVERT);
        }

        if (serializer.HasKey(INPUT_P2_RIGHT_HORZ_INVERT)) {
            m_rightHorzInvertP2 = serializer.LoadBool(INPUT_P2_RIGHT_HORZ_INVERT);
        }

        if (serializer.HasKey(INPUT_P2_RIGHT_VERT_INVERT)) {
            m_rightVertInvertP2 = serializer.LoadBool(INPUT_P2_RIGHT_VERT_INVERT);
        }

        if (serializer.HasKey(INPUT_P2_MOUSE_INVERT)) {
            m_mouseInvertP2 = serializer.LoadBool(INPUT_P2_MOUSE_INVERT);
        }

        if (serializer.HasKey(INPUT_P1_MOUSE_SENSITIVITY)) {
            m_mouseSensitivityP1 = serializer.LoadFloat(INPUT_P1_MOUSE_SENSITIVITY);
        } else {
            m_mouseSensitivityP1 = 0.5f;
        }

        if (serializer.HasKey(INPUT_P2_MOUSE_SENSITIVITY)) {
            m_mouseSensitivityP2 = serializer.LoadFloat(INPUT_P2_MOUSE_SENSITIVITY);
        } else {
            m_mouseSensitivityP2 = 0.5f;
        }

        // Lets input devices pick up the values just loaded.
        UpdateInputDevices();
    }

    /// <summary>
    /// Writes all twelve values for both players on every call, not just the current player's, and
    /// then commits.
    /// </summary>
    void Save()
    {
        SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
        if (slm == null) {
            Logging.LogError("SaveLoadManager was null when loading video settings");
            return;
        }

        GamestateSerializer serializer = slm.GetSerializer();
        if (serializer == null) {
            Logging.LogError("GameSerializer was null when loading video settings");
            return;
        }

        serializer.Save(INPUT_P1_LEFT_HORZ_INVERT, m_leftHorzInvertP1);
        serializer.Save(INPUT_P1_LEFT_VERT_INVERT, m_leftVertInvertP1);
        serializer.Save(INPUT_P1_RIGHT_HORZ_INVERT, m_rightHorzInvertP1);
        serializer.Save(INPUT_P1_RIGHT_VERT_INVERT, m_rightVertInvertP1);
        serializer.Save(INPUT_P1_MOUSE_INVERT, m_mouseInvertP1);
        serializer.Save(INPUT_P2_LEFT_HORZ_INVERT, m_leftHorzInvertP2);
        serializer.Save(INPUT_P2_LEFT_VERT_INVERT, m_leftVertInvertP2);
        serializer.Save(INPUT_P2_RIGHT_HORZ_INVERT, m_rightHorzInvertP2);
        serializer.Save(INPUT_P2_RIGHT_VERT_INVERT, m_rightVertInvertP2);
        serializer.Save(INPUT_P2_MOUSE_INVERT, m_mouseInvertP2);
        serializer.Save(INPUT_P1_MOUSE_SENSITIVITY, m_mouseSensitivityP1);
        serializer.Save(INPUT_P2_MOUSE_SENSITIVITY, m_mouseSensitivityP2);

        serializer.Commit();
    }

    /// <summary>
    /// Returns true at the first option whose panel value differs from the current player's stored
    /// value; the slider uses an exact float comparison. No option is null-checked, so every index
    /// must resolve to a widget in p.
    /// </summary>
    public bool ConfirmAnyChanges(MenuPanel p)
    {
        bool leftHorzInvert = m_isPlayer2 ? m_leftHorzInvertP2 : m_leftHorzInvertP1;
        bool leftVertInvert = m_isPlayer2 ? m_leftVertInvertP2 : m_leftVertInvertP1;
        bool rightHorzInvert = m_isPlayer2 ? m_rightHorzInvertP2 : m_rightHorzInvertP1;
        bool rightVertInvert = m_isPlayer2 ? m_rightVertInvertP2 : m_rightVertInvertP1;
        bool mouseInvert = m_isPlayer2 ? m_mouseInvertP2 : m_mouseInvertP1;
        float sensitivity = m_isPlayer2 ? m_mouseSensitivityP2 : m_mouseSensitivityP1;

        MenuList list = p.GetMenuOption<MenuList>(m_leftHorzInvertIndex);
        bool on = list.Selected.m_yes;
        if (on != leftHorzInvert) {
            return true;
        }

        list = p.GetMenuOption<MenuList>(m_leftVertInvertIndex);
        on = list.Selected.m_yes;
        if (on != leftVertInvert) {
            return true;
        }

        list = p.GetMenuOption<MenuList>(m_rightHorzInvertIndex);
        on = list.Selected.m_yes;
        if (on != rightHorzInvert) {
            return true;
        }

        list = p.GetMenuOption<MenuList>(m_rightVertInvertIndex);
        on = list.Selected.m_yes;
        if (on != rightVertInvert) {
            return true;
        }

        list = p.GetMenuOption<MenuList>(m_mouseInvertIndex);
        on = list.Selected.m_yes;
        if (on != mouseInvert) {
            return true;
        }

        MenuSlider slider = p.GetMenuOption<MenuSlider>(m_mouseSensitivityIndex);
        float s = slider.GetComponent<UISlider>().value;
        if (s != sensitivity) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Copies every panel value into the current player's statics. It notifies the devices before
    /// saving, so devices are updated even if Save returns early.
    /// </summary>
    public void ApplySettings(MenuPanel p)
    {
        MenuList list = p.GetMenuOption<MenuList>(m_leftHorzInvertIndex);
        if (m_isPlayer2) {
            m_leftHorzInvertP2 = list.Selected.m_yes;
        } else {
            m_leftHorzInvertP1 = list.Selected.m_yes;
        }

        list = p.GetMenuOption<MenuList>(m_leftVertInvertIndex);
        if (m_isPlayer2) {
            m_leftVertInvertP2 = list.Selected.m_yes;
        } else {
            m_leftVertInvertP1 = list.Selected.m_yes;
        }

        list = p.GetMenuOption<MenuList>(m_rightHorzInvertIndex);
        if (m_isPlayer2) {
            m_rightHorzInvertP2 = list.Selected.m_yes;
        } else {
            m_rightHorzInvertP1 = list.Selected.m_yes;
        }

        list = p.GetMenuOption<MenuList>(m_rightVertInvertIndex);
        if (m_isPlayer2) {
            m_rightVertInvertP2 = list.Selected.m_yes;
        } else {
            m_rightVertInvertP1 = list.Selected.m_yes;
        }

        list = p.GetMenuOption<MenuList>(m_mouseInvertIndex);
        if (m_isPlayer2) {
            m_mouseInvertP2 = list.Selected.m_yes;
        } else {
            m_mouseInvertP1 = list.Selected.m_yes;
        }

        MenuSlider slider = p.GetMenuOption<MenuSlider>(m_mouseSensitivityIndex);
        if (m_isPlayer2) {
            m_mouseSensitivityP2 = slider.GetComponent<UISlider>().value;
        } else {
            m_mouseSensitivityP1 = slider.GetComponent<UISlider>().value;
        }

        UpdateInputDevices();

        Save();
    }

    /// <summary>
    /// Input devices learn of changed values through this event; the payload is 0 and null.
    /// </summary>
    static void UpdateInputDevices()
    {
        // need to update input devices
        SystemNotifier.Instance.Notify(SystemNotifier.EventType.INPUT_DEVICES_SETTINGS_LOADED, 0U, null);
    }

    /// <summary>
    /// Index 0 reads player 1 and 1 reads player 2; any other index gives no inversion and
    /// sensitivity 1 and returns false. The returned sensitivity is the curve value at the slider
    /// position times 2, so a curve giving 0.5 at a slider of 0.5 yields 1.0. UIManager must be
    /// available for indices 0 and 1.
    /// </summary>
    public static bool GetSettings(int index, out bool leftHorzInvert, out bool leftVertInvert, out bool rightHorzInvert, out bool rightVertInvert, out bool mouseInvert, out float mouseSensitivity)
    {
        UIManager uiManager = Game.AcquireComponent<UIManager>();

        // A value of 0 or less, such as the static default before any load, is raised to 0.05 and
        // written back to the shared field.
        if (m_mouseSensitivityP1 <= 0.0f) {
            m_mouseSensitivityP1 = 0.05f;
        }

        if (m_mouseSensitivityP2 <= 0.0f) {
            m_mouseSensitivityP2 = 0.05f;
        }

        if (index < 0) {
            leftHorzInvert = false;
            leftVertInvert = false;
            rightHorzInvert = false;
            rightVertInvert = false;
            mouseInvert = false;
            mouseSensitivity = 1.0f;
            return false;
        }

        if (index == 0) {
            leftHorzInvert = m_leftHorzInvertP1;
            leftVertInvert = m_leftVertInvertP1;
            rightHorzInvert = m_rightHorzInvertP1;
            rightVertInvert = m_rightVertInvertP1;
            mouseInvert = m_mouseInvertP1;
            mouseSensitivity = uiManager.m_sliderToMouseSensitivity.Evaluate(m_mouseSensitivityP1) * 2.0f;
            return true;
        }

        if (index == 1) {
            leftHorzInvert = m_leftHorzInvertP2;
            leftVertInvert = m_leftVertInvertP2;
            rightHorzInvert = m_rightHorzInvertP2;
            rightVertInvert = m_rightVertInvertP2;
            mouseInvert = m_mouseInvertP2;
            mouseSensitivity = uiManager.m_sliderToMouseSensitivity.Evaluate(m_mouseSensitivityP2) * 2.0f;
            return true;
        }

        leftHorzInvert = false;
        leftVertInvert = false;
        rightHorzInvert = false;
        rightVertInvert = false;
        mouseInvert = false;
        mouseSensitivity = 1.0f;
        return false;
    }
}
