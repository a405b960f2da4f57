/*
 * Binds a yes/no rumble list to the RumbleSystem. On MenuReady it selects index 0 when rumble is
 * enabled and index 1 otherwise. Selecting an option switches rumble, plays a test rumble when
 * turning it on, and saves settings.
 */
using UnityEngine;

public class RumbleSettings : MonoBehaviour
{
    public MenuPanel m_settingsMenu;
    /// <summary>
    /// Option index of the rumble list within m_settingsMenu; defaults to the first option.
    /// </summary>
    public int m_rumbleIndex = 0;

    private void Awake()
    {
        m_settingsMenu.MenuReady += MenuReady;
    }

    private void OnDestroy()
    {
        m_settingsMenu.MenuReady -= MenuReady;
    }

    private void MenuReady(MenuPanel p)
    {
        RumbleSystem rumbleSystem = Game.Acquire<RumbleSystem>();
        MenuList list = m_settingsMenu.GetMenuOption<MenuList>(m_rumbleIndex);
        if (list != null)
        {
            list.SetSelectedIndex(rumbleSystem.Enabled ? 0 : 1);
        }
    }

    public void OnListSelected(MenuList list)
    {
        RumbleSystem rumbleSystem = Game.Acquire<RumbleSystem>();
        // An m_yes selection enables rumble and plays one large, sharp, medium rumble; any other
        // option disables it.
        if (list.Selected.m_yes)
        {
            rumbleSystem.Enabled = true;
            rumbleSystem.Rumble(RumbleConstants.RumbleSize.Large, RumbleConstants.RumbleAttack.Sharp, RumbleConstants.RumbleDuration.Medium);
        }
        else
        {
            rumbleSystem.Enabled = false;
        }

        // save settings to gamestate
        SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
        // Settings are persisted through Game.OnSaveSetttings using the SaveLoadManager's
        // serializer.
        Game.OnSaveSetttings(saveLoadManager.GetSerializer());
    }
}
