/*
 * Shows and edits the keyboard bindings of player 1's or player 2's input device. On MenuReady it
 * snapshots the device's bindings into three lists, which ConfirmAnyChanges compares against and
 * ResetToCurrent restores. Each frame, Update tracks the active device and, for keyboard and
 * mouse, writes the primary key's name into each of nine list options. Selecting an option opens a
 * key-binding prompt. The pressed key comes back through the system notifier as an InputRebind
 * carrying KeyRebindingArgs, and OnSystemNotification rewrites the bindings for that option's
 * action.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Notification payload carrying the key pressed for a rebind; OnSystemNotification reads m_code.
/// </summary>
public class KeyRebindingArgs : System.EventArgs
{
    public KeyCode m_code;

    public KeyRebindingArgs(KeyCode k)
    {
        m_code = k;
    }
}

public class KeyBindingsMenu : MonoBehaviour, ISystemNotifyReceiver
{
    public MenuPanel m_keyBindingsMenu;
    private bool m_isPlayer2; // if not player2 then is player1
    /// <summary>
    /// Device being edited. It is assigned only in Update, so the methods that use it depend on
    /// Update having run at least once.
    /// </summary>
    private InputDevice m_device;

    // Hack
    private InputAction.Action[] m_bindableActions = new InputAction.Action[] 
    {
        InputAction.Action.Vertical, InputAction.Action.Vertical, InputAction.Action.Horizontal, InputAction.Action.Horizontal, 
        InputAction.Action.Jump, InputAction.Action.Special, InputAction.Action.Interact, InputAction.Action.Toggle, InputAction.Action.Insight };
    /// <summary>
    /// Parallel to m_bindableActions: entry i is the direction for option i, so option 1 is
    /// Vertical with -1 and option 2 is Horizontal with -1. Both arrays are indexed by the selected
    /// option, so their order must match the panel's options and the calls in Update.
    /// </summary>
    private float[] m_bindableValues = new float[] 
    {
        1.0f, -1.0f, -1.0f, 1.0f,
        1.0f, 1.0f, 1.0f, 1.0f, 1.0f };

    /// <summary>
    /// Three lists filled by CopyBindings in MenuReady; they are later compared against or restored
    /// to the device.
    /// </summary>
    private List<InputBindings.InputBinding>[] m_arBindings;

    private void Awake()
    {
        m_keyBindingsMenu.MenuReady += MenuReady;
    }

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so rebind notifications reach this menu
        // only while it exists.
        SystemNotifier.Instance.Subscribe(this);
    }

    private void OnDestroy()
    {
        // Restores the standard dim when the menu goes away, undoing the extra dim applied in
        // MenuReady.
        DoExtraDimming(false);
        m_keyBindingsMenu.MenuReady -= MenuReady;
        SystemNotifier.Instance.Unsubscribe(this);
    }

    private void DoExtraDimming(bool on)
    {
        UIManager ui = Game.AcquireComponent<UIManager>();
        // The background is adjusted only when its value is already above 0.1; a lower value is
        // left as it is.
        if (ui != null && ui.m_background.value > 0.1f)
        {
            ui.m_background.value = on ?
                UIManager.ExtraDimValue :
                UIManager.StandardDimValue;
        }
    }

    private void MenuReady(MenuPanel p)
    {
        DoExtraDimming(true);

        m_isPlayer2 = p.m_isMenuPlayer2;
        InputDevice device = m_isPlayer2 ? InputSystem.SecondaryInputDevice : InputSystem.MasterInputDevice;

        // New lists are created each time the menu opens, so the snapshot holds the bindings as
        // they were at that moment.
        m_arBindings = new List<InputBindings.InputBinding>[3];
        for( int i = 0; i < 3; ++i )
        {
            m_arBindings[i] = new List<InputBindings.InputBinding>();
        }
        // The player's device is not null-checked here, so it must exist when the menu opens.
        device.CopyBindings( ref m_arBindings );
        Logging.Log("Bindings copied", false);
    }

    public bool ConfirmAnyChanges(MenuPanel p)
    {
        // Returns true when the live bindings no longer match the snapshot.
        return !m_device.CompareBindings( ref m_arBindings );
    }

    public void ApplySettings()
    {
        // Saving proceeds only when both SystemServices and its online service are available;
        // otherwise it returns without writing.
        SystemServices systemServices = Game.Acquire<SystemServices>();
        if (systemServices == null)
        {
            return;
        }

        MIVIRO.IOnlineService online = systemServices.OnlineService;
        if (online == null)
        {
            return;
        }

        // Writes the whole input config to the key-bindings file in the persistent data folder.
        string path = FilePaths.PersistentDataPath + "/" + FilePaths.KeyBindingsFileName;
        InputSystem.SaveInputConfig(path);
    }

    public void ResetToCurrent()
    {
        // Rolls the device back to the snapshot taken when the menu opened.
        m_device.RestoreBindings( ref m_arBindings );
    }

    public void ResetToDefault()
    {
        // Reloads from FilePaths.InputConfigFilename, not from the persistent key-bindings file
        // that ApplySettings writes.
        InputSystem.LoadInputConfig(FilePaths.InputConfigFilename);
    }

    private void Update()
    {
        InputDevice device = m_isPlayer2 ? InputSystem.SecondaryInputDevice : InputSystem.MasterInputDevice;
        if (m_device != device)
        {
            m_device = device;
        }
        if( device is MouseAndKeyboardInputDevice ) // do this in update in case we toggle input device or something
        {
            // Options 0 to 3 are the two directions of each axis, matching m_bindableValues;
            // options 4 to 8 use the overload without a direction.
            SetKeyBindingSelectionText( 0, InputAction.Action.Vertical, 1.0f );
            SetKeyBindingSelectionText( 1, InputAction.Action.Vertical, -1.0f );
            SetKeyBindingSelectionText( 2, InputAction.Action.Horizontal, -1.0f);
            SetKeyBindingSelectionText( 3, InputAction.Action.Horizontal, 1.0f);
            SetKeyBindingSelectionText(4, InputAction.Action.Jump);
            SetKeyBindingSelectionText(5, InputAction.Action.Special);
            SetKeyBindingSelectionText(6, InputAction.Action.Interact);
            SetKeyBindingSelectionText(7, InputAction.Action.Toggle);
            SetKeyBindingSelectionText(8, InputAction.Action.Insight);
        }
    }

    /// <summary>
    /// Replaces the first option's title, and its label text if present, with the friendly name of
    /// the action's primary key; a missing option is skipped.
    /// </summary>
    private void SetKeyBindingSelectionText( int idx, InputAction.Action action )
    {
        MenuList menu = m_keyBindingsMenu.GetMenuOption<MenuList>( idx );
        if( menu != null )
        {
            KeyCode code = m_device.FindPrimaryKeyCode(action);
            string str = KeyCodeUtils.GetKeyFriendlyName(code, true);
            menu.m_selectionOptions[0].m_title = str;
            if (menu.m_selectionOptions[0].m_label != null)
            {
                menu.m_selectionOptions[0].m_label.text = str;
            }
        }
    }

    /// <summary>
    /// Same as above, but it looks up the key bound to one direction of an axis action.
    /// </summary>
    private void SetKeyBindingSelectionText(int idx, InputAction.Action action, float val)
    {
        MenuList menu = m_keyBindingsMenu.GetMenuOption<MenuList>(idx);
        if (menu != null)
        {
            KeyCode code = m_device.FindPrimaryKeyCode(action, val);
            string str = KeyCodeUtils.GetKeyFriendlyName(code, true);
            menu.m_selectionOptions[0].m_title = str;
            if (menu.m_selectionOptions[0].m_label != null)
            {
                menu.m_selectionOptions[0].m_label.text = str;
            }
        }
    }

    public void OnListSelected(MenuList list)
    {
        // The selected button index picks both the menu option and the action and direction pair
        // from the parallel arrays.
        MenuPanel menu = GetComponent<MenuPanel>();
        int index = menu.GetSelectedButtonIndex();

        // The prompt shows the option's title text and the friendly name of the key currently
        // bound to it.
        ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.PromptForKeyBinding);
        MenuList menuList = m_keyBindingsMenu.GetMenuOption<MenuList>(index);
        KeyCode code = m_device.FindPrimaryKeyCode(m_bindableActions[index], m_bindableValues[index]);
        string str = KeyCodeUtils.GetKeyFriendlyName(code, true);
        ErrorHandler.Instance.ShowExtras(menuList.m_title.text, str);
    }

    public void OnSystemNotification(uint notification, uint subnotification, System.EventArgs args)
    {
        switch (notification)
        {
            case (uint)SystemNotifier.SystemNotification.InputRebind:
                // Other notifications, or InputRebind with a different argument type, are ignored.
                KeyRebindingArgs rebindArgs = args as KeyRebindingArgs;
                if (rebindArgs != null)
                {
                    MenuPanel menu = GetComponent<MenuPanel>();
                    // The option that is still selected identifies which action is being rebound.
                    int index = menu.GetSelectedButtonIndex();

                    // first, remove all keyboard bindings of this action
                    List<InputBindings.InputBinding> existing = m_device.FindAllBindings(
                        InputPrefs.Bindset.BIND_PRIMARY, m_bindableActions[index], m_bindableValues[index]);
                    for (int i = 0; i < existing.Count; ++i)
                    {
                        // Only codes below KeyCode.Mouse0 are deleted, and they are deleted in
                        // every bindset. Mouse and joystick codes, which come after Mouse0 in
                        // KeyCode, keep their bindings.
                        if( existing[i].Code < KeyCode.Mouse0 )
                        {
                            for( InputPrefs.Bindset b = InputPrefs.Bindset.BIND_DEFAULT; b < InputPrefs.Bindset.BIND_COUNT; ++b )
                            {
                                m_device.DeleteBinding( b, existing[i].Code );
                            }
                        }
                    }

                    // second, unbind whatever was bound to this key
                    for (InputPrefs.Bindset b = InputPrefs.Bindset.BIND_DEFAULT; b < InputPrefs.Bindset.BIND_COUNT; ++b)
                    {
                        // If the new key already drives another action in this bindset, all
                        // keyboard keys of that action are deleted. For example, pressing the key
                        // used by Interact while rebinding Jump clears Interact's keyboard keys.
                        InputBindings.InputBinding binding = m_device.FindBinding(b, rebindArgs.m_code);
                        if (binding == null)
                        {
                            continue;
                        }
                        List<InputBindings.InputBinding> bindings = m_device.FindAllBindings(b, binding.Action, binding.Value);
                        for (int i = 0; i < bindings.Count; ++i)
                        {
                            if (bindings[i].Code < KeyCode.Mouse0)
                            {
                                m_device.DeleteBinding(b, bindings[i].Code);
                            }
                        }
                    }
                    
                    // third, attach key to the command
                    for (InputPrefs.Bindset b = InputPrefs.Bindset.BIND_DEFAULT; b < InputPrefs.Bindset.BIND_COUNT; ++b)
                    {
                        // The new key is bound to the selected action and direction in every
                        // bindset from BIND_DEFAULT up to BIND_COUNT.
                        m_device.CreateBinding(b, m_bindableActions[index], m_bindableValues[index], rebindArgs.m_code);
                    }
                }
                break;
        }
    }
}
