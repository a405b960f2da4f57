/*
 * Runs the pause menu's co-op option, a list at m_coopIndex whose selection reflects whether a
 * second player is active. Choosing to join shows a confirmation, after which Update polls for a
 * secondary input device. Once one appears, it clears the menu stack, hides the pause menu and
 * unpauses. Choosing to leave co-op shows a confirmation on the first pick and drops player 2 on
 * the second. Pause and second-player notifications set a flag so that Update refreshes the list
 * selection on the next frame.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour, ISystemNotifyReceiver
{
    public MenuPanel m_pauseMenu;
    /// <summary>
    /// Set after the join confirmation is shown and cleared once a secondary device is detected.
    /// </summary>
    private bool m_waitForPlayer2;
    /// <summary>
    /// Marks that the drop confirmation has been shown; CancelDropPlayer2 and a completed drop
    /// reset it.
    /// </summary>
    private bool m_dropPlayer2;
    /// <summary>
    /// Moves the list refresh out of the notification handler and into Update.
    /// </summary>
    private bool m_updateCoopPending;

    public MenuPanel m_confirmPlayer2;
    public MenuPanel m_confirmDropPlayer2;
    public int m_coopIndex;

    private void Awake()
    {
        m_pauseMenu.MenuReady += MenuReady;
    }

    private void Start()
    {
        SystemNotifier.Instance.Subscribe(this);
    }

    private void Update()
    {
        if (m_waitForPlayer2)
        {
            InputDevice inputDevice = InputSystem.SecondaryInputDevice;
            // Joining is detected by polling: the first frame in which a secondary device exists
            // ends the wait.
            if (inputDevice != null)
            {
                Logging.Log("PLAYER TWO HAS JOINED");
                m_waitForPlayer2 = false;

                // once we've joined in on coop, clear the entire menu stack of everything. the menustack
                // might carry additional dialogs that are no longer necessary at this point.
                MenuPanel.ClearMenuStack();

                // dismiss paused menu
                GamestateManager gamestate = Game.AcquireComponent<GamestateManager>();
                UIManager ui = Game.AcquireComponent<UIManager>();

                ui.HidePauseMenu();
                gamestate.SetPaused(false, true);
            }
        }

        if (m_updateCoopPending)
        {
            MenuList menuList = m_pauseMenu.GetMenuOption<MenuList>(m_coopIndex);
            if (menuList != null)
            {
                SetPlayerMode(menuList);
            }
            // Cleared even when the option is missing, so each notification causes one refresh
            // attempt.
            m_updateCoopPending = false;
        }

		// clear the confirm prefab when the player cancels
		InputDevice device = InputSystem.MasterInputDevice;
		if ( InputSystem.GetButtonDown("CANCEL", false) || 
			(device != null && device.GetActionDown(InputAction.Action.Special)) )
		{
			MenuList menuList = m_pauseMenu.GetMenuOption<MenuList>(m_coopIndex);
			if( menuList != null )
			{
				menuList.m_option.m_confirmPrefab = null;
			}
		}
    }

    private void OnDestroy()
    {
        m_pauseMenu.MenuReady -= MenuReady;
        SystemNotifier.Instance.Unsubscribe(this);
    }

    public void OnSystemNotification(uint notification, uint subnotification, System.EventArgs args)
    {
        switch (notification)
        {
            case (uint)SystemNotifier.SystemNotification.PlayerPause:
            case (uint)SystemNotifier.SystemNotification.SecondPlayerConnect:
                // Only flagged here; the list itself is updated in Update.
                m_updateCoopPending = true;
                break;
        }
    }

    private void MenuReady(MenuPanel p)
    {
        // Demo builds leave the co-op list at its default selection.
        if (MIVIRO.Build.DemoBuild)
        {
            return;
        }

        MenuList list = m_pauseMenu.GetMenuOption<MenuList>(m_coopIndex);
        if (list != null)
        {
            SetPlayerMode(list);
        }
    }

    private void SetPlayerMode(MenuList m)
    {
        // Index 1 means two players and index 0 means single player.
        if (PlayerManager.IsTwoPlayer)
        {
            m.SetSelectedIndex(1);
        }
        else
        {
            m.SetSelectedIndex(0);
        }
    }

    public void OnListSelected(MenuList list)
    {
        if (list.Selected.m_yes) // join player2
        {
            // if in coop, ask if player should drop player 2
            if (PlayerManager.IsTwoPlayer)
            {
                // With m_yes selected and two players active, the first pick shows the drop
                // confirmation and the second drops player 2. With m_yes in single player, nothing
                // happens.
                if (!m_dropPlayer2)
                {
                    // The confirm prefab is attached to the option and m_dropPlayer2 is set, so
                    // the next m_yes pick takes the drop branch.
                    list.m_option.m_confirmPrefab = m_confirmDropPlayer2.gameObject;
                    MenuPanel parentMenu = GetComponent<MenuPanel>();
                    parentMenu.Confirm(m_confirmDropPlayer2.gameObject, "UI.SwitchToSP.Confirmation.Title", "UI.SwitchToSP.Confirmation.Description.01");
                    m_dropPlayer2 = true;
                }
                else
                {
                    // drop player2
                    DropSecondPlayer();

                    // once we've dropped player 2, clear the entire menu stack of everything. the menustack
                    // might carry additional dialogs that are no longer necessary at this point.
                    MenuPanel.ClearMenuStack();

                    // dismiss paused menu
                    GamestateManager gamestate = Game.AcquireComponent<GamestateManager>();
                    UIManager ui = Game.AcquireComponent<UIManager>();

                    ui.HidePauseMenu();
                    gamestate.SetPaused(false, true);

                    // Reset so that a later co-op session asks for confirmation again.
                    m_dropPlayer2 = false;
                }
            }
        }
        else if (!PlayerManager.IsTwoPlayer)
        {
            // we are in single player mode, and we want to join player2
            list.m_option.m_confirmPrefab = m_confirmPlayer2.gameObject;

            MenuPanel parentMenu = GetComponent<MenuPanel>();
            parentMenu.Confirm(m_confirmPlayer2.gameObject, "UI.SwitchToCoop.Confirmation.Title", "UI.SwitchToCoop.Confirmation.Description.01");
            // From here, Update polls each frame until a secondary device appears.
            m_waitForPlayer2 = true;
        }
    }

    private void DropSecondPlayer()
    {
        SessionManager manager = Game.Acquire<SessionManager>();
        // Removes the session user at index 1.
        manager.RemoveUserAtIndex(1);
    }

    public void CancelDropPlayer2()
    {
        // Resets the drop state so the next m_yes pick shows the confirmation again.
        m_dropPlayer2 = false;
    }
}
