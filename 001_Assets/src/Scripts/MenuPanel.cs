/*
 * Builds a menu from an array of option records, turns each visible option into an NGUI child
 * widget under a grid, and then polls input every frame to move a selection index over those
 * widgets and run the chosen option's action. Submenus share a static stack: PushMenu pushes the
 * current panel, hides it without destroying it and creates the child, and PopMenu pops the parent
 * and rebuilds it. A single confirmation dialog is also shared through static fields. Confirm
 * pushes the opening panel, and ProcessConfirm pops it and runs its selection again. Init must run
 * before input is read, because the item list and the displayed-option list it fills are both
 * indexed by the selection. Insight videos open over the panel, and two timers throttle how soon
 * they can be closed and reopened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MIVIRO;

/// <summary>
/// Script added to a UI element in Scene0 which is the toplevel of the in-game GUI.
/// </summary>
public class MenuPanel : MonoBehaviour
{
	
	/// <summary>
	/// Action codes stored on each option and copied onto created buttons. OnMenuItemSelected
	/// switches on them, and any code without its own case reaches the default branch, which sends
	/// OnMenuItemSelectedButton to this GameObject.
	/// </summary>
	public enum MenuOptionAction
	{
		NewGame,
		ResumeLastSave,
		ResetFromCheckpoint,
		Resume,
		LoadChapters,
		QuitToMenu,
		QuitAndExit,
		PushMenu,
		PopMenu,
		Ok,
		Cancel,
        Insight,
        ResetToDefault,
		LoadSavedGame,
		ClearSaves,
        LoadChapter,
        ResetInsights,
        UnlockInsights,
        ResetChapters,
        UnlockChapters,
        Nothing,
		DropPlayer2,
        AchievementInsights,
        AchievementChapters,
        TotalPlaytime,
		ShowHelp,
		ShowAchievements,
		ProfileSignIn,
		DeleteCorruptedData,
		ConfirmLanguage,
		ReinitializeControl,
		RebindKey,
		CancelRebind
	}
	/// <summary>
	/// Picks how Init builds an option: Slider and List instantiate their prefabs, ScrollList
	/// generates a row of buttons from game data, and any other style goes through
	/// CreateMenuButton.
	/// </summary>
	public enum MenuOptionStyle
	{
		Button,
		Slider,
		List,
		ScrollList
	}

	/// <summary>
	/// Data for each menu option.
	/// </summary>
	[Serializable]
	public class MenuOption
	{
		/// <summary>
		/// Copied to the button's m_menuAction by CreateMenuButton; the Populate methods overwrite
		/// it on the options they generate.
		/// </summary>
		public MenuOptionAction m_type = MenuOptionAction.NewGame;
		public MenuOptionStyle m_style = MenuOptionStyle.Button;			
		public string m_name;
		public string m_nameKey;
		public string m_subtitle;
		public int m_levelIndex;
		/// <summary>
		/// Copied to the button's m_menuObject; a PushMenu action instantiates this panel as the
		/// new submenu.
		/// </summary>
		public MenuPanel m_pushMenu = null;
        public Insight m_insight = null;
		/// <summary>
		/// When set, the created widget carries it, and selecting the item opens a confirmation
		/// dialog built from this prefab before the action runs.
		/// </summary>
		public GameObject m_confirmPrefab = null;
		public string m_confirmText;
        public string m_confirmText2;
		/// <summary>
		/// Skips the confirmation step when SaveLoadManager reports no save game.
		/// </summary>
		public bool m_ignoreConfirmIfNoSavegameExists = false;
		private GameObject m_displayedObject;
        /// <summary>
        /// Passed to MenuList.Populate for List-style options to choose what the list is filled
        /// with.
        /// </summary>
        public MenuList.MenuListAction m_listType;
        public bool m_checkForNewInsights = false;
        /// <summary>
        /// Init leaves the option out while the active zone IsScrimshaw; CreateMenuButton instead
        /// disables its button while the game is in CinematicMode.
        /// </summary>
        public bool m_hideInScrimshaw = false;
        /// <summary>
        /// CreateMenuButton creates no button unless a save game exists or the testing setting
        /// forces all chapters unlocked.
        /// </summary>
        public bool m_enableIfSavegameExists = false;
        /// <summary>
        /// With credits already showing, CreateMenuButton skips this option.
        /// </summary>
        public bool m_isCredits = false;
		/// <summary>
		/// Init skips any option with this set before its style is looked at, and CreateMenuButton
		/// checks it again.
		/// </summary>
		public bool m_hideOnConsole = false;
		public bool m_hideOnPC = false;
		public bool m_hideOnMac = false;
        /// <summary>
        /// Button is only created while PlayerManager reports two-player mode.
        /// </summary>
        public bool m_onlyShowIn2PlayerMode = false;
		/// <summary>
		/// CreateMenuButton returns no button for an option with this flag.
		/// </summary>
		public bool m_onlyXboxOne = false;
		public bool m_hideOnPS4 = false;
		/// <summary>
		/// Button exists only while UIManager.PerformanceWarning is set, is marked new, and
		/// selecting it clears the warning, so the next rebuild drops it.
		/// </summary>
		public bool m_showOnPerformanceWarning = false;
		/// <summary>
		/// Button is disabled while InputSystem has no secondary input device.
		/// </summary>
		public bool m_disabledIfNoPlayer2 = false;
		/// <summary>
		/// When this option pushes a submenu, PushMenu marks the new panel with m_isMenuPlayer2.
		/// </summary>
		public bool m_pushedMenuIsPlayer2 = false;
	}
	/// <summary>
	/// Signature of the MenuReady event, which Init raises after all items exist.
	/// </summary>
	public delegate void MenuReadyHandler(MenuPanel p);

    /// <summary>
    /// Set by Show and SetCurrent. IsTopPanel, IsInMainMenu, PushSpecialMenu and
    /// CloseCurrentInsight all act on this panel.
    /// </summary>
    private static MenuPanel m_currentPanel;

	/// <summary>
	/// Panel most recently pushed from this one; RefreshCurrentMenu pops it and CanProfileSignIn
	/// reads its full-screen flag.
	/// </summary>
	public MenuPanel m_onTop;

	/// <summary>
	/// Authored options. PopulateInsights and PopulateChapters replace the array with the options
	/// they generate.
	/// </summary>
	public MenuOption[] m_menuOptions;

	/// <summary>
	/// Big title that goes at the top.
	/// </summary>
	public string m_title;
	/// <summary>
	/// Key used to localize the title above.
	/// </summary>
	public string m_titleKey;
	/// <summary>
	/// In-place subtitle instead of game dependent stuff.
	/// </summary>
	public string m_subtitle;
	/// <summary>
	/// UIGrid prefab, instantiated on Init.
	/// </summary>
	public UIGrid m_menu;
    /// <summary>
    /// If this label has no parent it is an asset and Init instantiates it into the grid; a label
    /// already in the scene is used in place.
    /// </summary>
    public UILabel m_menuTitlePrefab;
    /// <summary>
    /// Written directly by Confirm and PopulateInsights, so it has to be a scene label rather than
    /// an asset.
    /// </summary>
    public UILabel m_menuSubtitlePrefab;
    /// <summary>
    /// Label actually showing the title; Confirm overwrites its text and localization key after
    /// Init.
    /// </summary>
    public UILabel m_menuTitleInstance;
	/// <summary>
	/// UIButton prefab, instantiated on Init.
	/// </summary>
	public MenuButton m_menuButtonPrefab;
	/// <summary>
	/// Instantiated into the grid for Slider-style options.
	/// </summary>
	public MenuSlider m_menuSliderPrefab;
	/// <summary>
	/// Instantiated into the grid for List-style options.
	/// </summary>
	public MenuList m_menuListPrefab;

	/// <summary>
	/// Indicator that the menu is fullscreen.
	/// </summary>
	public bool m_fullScreen;

	/// <summary>
	/// Indicator that the menu should wrap up and down (only for full screen).
	/// </summary>
	public bool m_wrap;

	/// <summary>
	/// Indicator that the menu should not be pushed onto the menu stack (e.g. The Settings menu pushed a KeyBindings menu).
	/// </summary>
	public bool m_ignoreStack;

	/// <summary>
	/// Stack for all of the currently showing menus.
	/// </summary>
	private static Stack<MenuPanel> m_menuStack = new Stack<MenuPanel>();

	/// <summary>
	/// Reference to currently highlighted button.
	/// </summary>
	private MenuButton m_selectedButton;

	/// <summary>
	/// Instantiated item GameObjects in creation order; m_currButtonIndex indexes this list for
	/// highlighting and left/right input.
	/// </summary>
	private List<GameObject> m_items = new List<GameObject>();
    /// <summary>
    /// Options that produced an item, read at the same selection index as m_items by
    /// OnMenuItemSelected and PushMenu.
    /// </summary>
    private List<MenuOption> m_menuOptionsDisplayed = new List<MenuOption>();
	/// <summary>
	/// -1 means nothing is selected yet. Update replaces it with m_initialButtonSelection on the
	/// first frame that accepts input, and the level-load actions reset it to -1.
	/// </summary>
	private int m_currButtonIndex = -1;

	/// <summary>
	/// Static, so only one dialog exists across every panel. While it is non-null, Update ignores
	/// input on every panel except the one found inside this dialog.
	/// </summary>
	private static GameObject m_confirmInstance;
	/// <summary>
	/// Widget that opened the dialog. Its confirm prefab is cleared on Ok or PopMenu, so re-running
	/// the selection performs the action instead of asking again.
	/// </summary>
	private static MenuWidget m_confirmWidget;
	/// <summary>
	/// Set by Confirm and cleared by ProcessConfirm. Together with m_confirmInstance it routes the
	/// next selection to ProcessConfirm.
	/// </summary>
	private static bool m_processConfirm = false;

	/// <summary>
	/// Objects hidden while a full screen menu is showing.
	/// </summary>
	private static HideOnFullscreenMenu[] m_hiddenComponents;

	//insights
	private Insight m_currInsight;
    /// <summary>
    /// Instance of UIManager's insight video prefab, created by LoadInsight and destroyed by
    /// DestroyInsight.
    /// </summary>
    private VideoPlayback m_currVideo;
    /// <summary>
    /// Lets Update process input while the game is not paused.
    /// </summary>
    public bool m_insightMenu = false;
    /// <summary>
    /// Started whenever an insight closes; a new Insight selection within m_insightSpammerTime
    /// seconds of that is ignored.
    /// </summary>
    private TimerReal m_insightSpammer = new TimerReal();
    public float m_insightSpammerTime = 1.0f;
    /// <summary>
    /// Started by LoadInsight; a close without force in the first m_insightStartedCooldownTime
    /// seconds does nothing.
    /// </summary>
    private TimerReal m_insightStartedCooldown = new TimerReal();
    private float m_insightStartedCooldownTime = 1.0f;

	/// <summary>
	/// Maximum cell height for menu items.
	/// </summary>
	private float m_maxCellHeight = 50f;

	/// <summary>
	/// Determines if the currently shown menu is the main menu.
	/// </summary>
	public static bool IsInMainMenu()
	{
		// True only when there is a current panel and its GameObject also carries a MainMenu
		// component.
		return (m_currentPanel != null && m_currentPanel.GetComponent<MainMenu>()!=null);
    }
	/// <summary>
	/// Construct menu.
	/// </summary>
	public void Init(bool top = false)
	{
		// Without a grid nothing can be built, so Init logs and stops before touching any items.
		if (m_menu == null)
		{
			Logging.LogError("Menu was null in GUI: " + gameObject.name);
			return;
		}

		// Row height is a twentieth of the screen, capped at m_maxCellHeight. At 720 pixels it is
		// 36; at 1080 pixels it is 54, which is capped to 50. Full-screen menus use integer height
		// / 8, so 1080 gives 135.
		float cellHeight = Screen.height / 20f;
		if (m_maxCellHeight < cellHeight)
		{
			cellHeight = m_maxCellHeight;
		}

		if (!m_fullScreen)
        { 
			m_menu.cellHeight = cellHeight;
		}
        else
        { 
			m_menu.cellHeight = Screen.height / 8;
		}
		// clean up old, in case we're doing this "live"
		int childCount = m_menu.transform.childCount;
		// The child count is captured first and child 0 is removed that many times, so leftovers
		// from an earlier build are cleared when Init is run again.
		for (int i = 0; i < childCount; i++)
		{
			Transform child = m_menu.transform.GetChild(0);
			if (child != null && child.gameObject != null)
			{
				NGUITools.Destroy(child.gameObject);
			}
		}
		// Both lists restart empty so the rebuilt items are indexed from zero again.
		m_items.Clear();
        m_menuOptionsDisplayed.Clear();

		GameObject itemInstance = null;

		#region Title

		// A prefab title is created in the grid and sized to one cell. Otherwise the first UILabel
		// under this panel is used as the title.
		if (m_menuTitlePrefab != null)
		{
			itemInstance = m_menuTitlePrefab.gameObject;
			bool resize = false;
			if (m_menuTitlePrefab.transform.parent == null)
			{
				itemInstance = NGUITools.AddChild(m_menu.gameObject, m_menuTitlePrefab.gameObject);
				resize = true;
			}
			// The grid sorts children alphabetically, and the "!" prefix sorts ahead of the
			// "MenuOption_" names, so the title stays first.
			itemInstance.name = "!" + itemInstance.name;

			m_menuTitleInstance = itemInstance.GetComponent<UILabel>();
			m_menuTitleInstance.text = m_title.ToUpper();
			if (resize)
			{
				m_menuTitleInstance.width = (int)m_menu.cellWidth;
				m_menuTitleInstance.height = (int)m_menu.cellHeight;
				m_menuTitleInstance.SetAnchor(m_menu.transform);
				// Stretches the title across the grid horizontally, then drops the top and bottom
				// targets so the grid controls its vertical position.
				m_menuTitleInstance.leftAnchor.relative = 0f;
				m_menuTitleInstance.leftAnchor.absolute = 0;
				m_menuTitleInstance.rightAnchor.relative = 1f;
				m_menuTitleInstance.rightAnchor.absolute = 1;
				m_menuTitleInstance.UpdateAnchors();
                m_menuTitleInstance.topAnchor.target = null;
				m_menuTitleInstance.bottomAnchor.target = null;

			}
			UILocalize localTitle = itemInstance.GetComponent<UILocalize>();
			if (localTitle != null)
			{
				localTitle.key = m_titleKey;
			}
		}
		else
		{
			m_menuTitleInstance = GetComponentInChildren<UILabel>();
            if (m_menuTitleInstance != null)
            {
                m_menuTitleInstance.text = m_title;
                // In a confirmation dialog the title draws at m_confirmTopButtonLayer, and the
                // post-increment makes the next label on this panel go one higher.
                if (top)
                    m_menuTitleInstance.depth = m_confirmTopButtonLayer++;
            }
			UILocalize localTitle = GetComponent<UILocalize>();
			if (localTitle != null)
			{
				localTitle.key = m_titleKey;
			}
		}

		// A title with no vertical anchors gets the row height plus 2 pixels.
		UIWidget titleWidget = m_menuTitleInstance.GetComponent<UIWidget>();
		if (titleWidget != null)
		{
			if (titleWidget.topAnchor.target == null && titleWidget.bottomAnchor.target == null)
			{
				titleWidget.height = (int)cellHeight + 2;
			}
		}

		#endregion

		for (int i = 0; i < m_menuOptions.Length; i++)
		{
			MenuOption o = m_menuOptions[i];

            // Remembers the authored index of the PopMenu option before any visibility filter.
            // Update only checks whether it is above zero.
            if (o.m_type == MenuOptionAction.PopMenu)
			{
				m_returnIndex = i;
			}
            if (ZoneManager.Instance.ActiveZoneObject)
            {
                Zone z = ZoneManager.Instance.ActiveZoneObject;
                if (o.m_hideInScrimshaw && z.IsScrimshaw)
                    continue;
            }
			if (o.m_hideOnConsole)
                continue;

			// Sliders and lists are added to both lists here; buttons are added to m_items inside
			// CreateMenuButton.
			switch (o.m_style)
			{
			case MenuOptionStyle.Slider:
				itemInstance = NGUITools.AddChild (m_menu.gameObject, m_menuSliderPrefab.gameObject);
				// Indices below 10 are zero-padded, so index 3 becomes "MenuOption_03" and index
				// 12 becomes "MenuOption_12". This keeps the alphabetic grid order equal to option
				// order for up to 100 items.
				itemInstance.name = "MenuOption_" + (i < 10 ? "0" : string.Empty) + i;
				
				MenuSlider slider = itemInstance.GetComponent<MenuSlider>();
				slider.m_title.text = o.m_name.ToUpper();
				
				if ((slider.m_title.GetComponent<UILocalize>() != null))
				{
					slider.m_title.GetComponent<UILocalize>().key = o.m_nameKey;
				}
				
				UIWidget widget = itemInstance.GetComponent<UIWidget>();
				widget.SetAnchor (m_menu.gameObject);
				widget.leftAnchor.relative = 0f;
				widget.leftAnchor.absolute = 0;
				widget.rightAnchor.relative = 1f;
				widget.rightAnchor.absolute = 1;
				widget.UpdateAnchors();
				
				widget.topAnchor.target = null;
				widget.bottomAnchor.target = null;
				
				widget.height = (int)m_menu.cellHeight;
				
				m_items.Add (itemInstance);
                m_menuOptionsDisplayed.Add(o);
				break;
			case MenuOptionStyle.List:
				itemInstance = NGUITools.AddChild (m_menu.gameObject, m_menuListPrefab.gameObject);
				itemInstance.name = "MenuOption_" + (i < 10 ? "0" : string.Empty) + i;
				
				MenuList list = itemInstance.GetComponent<MenuList>();
				list.m_title.text = o.m_name.ToUpper();
				
				if ((list.m_title.GetComponent<UILocalize>() != null))
				{
					list.m_title.GetComponent<UILocalize>().key = o.m_nameKey;
				}
				
				list.m_option = o;
				// The list is populated with the computed row height, not the grid's full-screen
				// cell height.
				list.Populate (o.m_listType, cellHeight);
				
				widget = itemInstance.GetComponent<UIWidget>();
				widget.SetAnchor (m_menu.gameObject);
				widget.leftAnchor.relative = 0f;
				widget.leftAnchor.absolute = 0;
				widget.rightAnchor.relative = 1f;
				widget.rightAnchor.absolute = 1;
				widget.UpdateAnchors();
				
				widget.topAnchor.target = null;
				widget.bottomAnchor.target = null;
				
				widget.height = (int)m_menu.cellHeight;

				// Gives the list item the option's confirm prefab, so selecting it can go through
				// the same confirmation gate as buttons.
				list.m_confirmActionPrefab = o.m_confirmPrefab;

				m_items.Add (itemInstance);
                m_menuOptionsDisplayed.Add(o);
				break;
			case MenuOptionStyle.ScrollList:
				// populate the proper scroll list for the item
				i = PopulateScrollList(i, o);
                m_menuOptionsDisplayed.Add(o);
				break;
			default:
				// Null means CreateMenuButton filtered the option out; only created buttons get
				// their option recorded and their height set.
				MenuButton button = CreateMenuButton(i, o, false, top);
				if (button != null)
				{
                    m_menuOptionsDisplayed.Add(o);
                    UIWidget w = button.GetComponent<UIWidget>();
					w.height = (int)cellHeight;
				}
				break;
			}
		}

		if (m_menu != null)
        {
			// Alphabetic sorting plus repositionNow reorders the children by name, which is why
			// titles and items are named the way they are.
			m_menu.sorting = UIGrid.Sorting.Alphabetic;
			m_menu.repositionNow = true;
		}

		// Applies the UI font and platform-specific text to every label, including those inside
		// generated items.
		UILabel[] labels = GetComponentsInChildren<UILabel>();
		foreach (UILabel l in labels)
		{
			UIManager.SetFont(l);
            PlatformUtils.PlatformLocalize(l);
		}
		
		// Subscribers run once all items exist, before single labels are refreshed.
		if (MenuReady != null)
		{
			MenuReady(this);
		}
		RefreshSingleLabels();
        UpdateSpacing();

        // The panel starts fully transparent; Show's PlayForward fades it in after a 0.05 second
        // delay.
        UIWidget menuWidget = GetComponent<UIWidget>(); // transparent to start
        menuWidget.alpha = 0f;
        TweenAlpha alpha = GetComponent<TweenAlpha>();
        alpha.delay = 0.05f;
	}


	/// <summary>
	/// List of single labels that need to be refreshed on a language change
	/// </summary>
	public List<BELVONIALocalizeSingleLabel> singleLabels = new List<BELVONIALocalizeSingleLabel>();
	// refresh single labels that arent attached to their own menu widget
	private void RefreshSingleLabels()
	{
		// refresh single labels
		for( int i = 0; i < singleLabels.Count; i++)
		{
			// Labels registered in singleLabels are re-localized on every Init.
			singleLabels[i].UpdateLocalization();
		}
	}

	private void UpdateSpacing()
	{
	}

	/// <summary>
	/// Removes all items from the menu grid.
	/// </summary>
	public void Reset()
	{
		// Only grid children are destroyed; m_items and m_menuOptionsDisplayed are left for Init
		// to clear.
		if (m_menu != null)
		{
			int childCount = m_menu.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				Transform child = m_menu.transform.GetChild(0);
				NGUITools.Destroy(child.gameObject);
			}
		}
	}

	public static bool IsMenuStackInvalid()
	{
		// Stale when the top entry compares equal to null, which in Unity includes a panel that
		// has been destroyed.
		return m_menuStack.Count > 0 && m_menuStack.Peek() == null;
	}

	public static void ClearMenuStack()
	{
		// Drops every stacked panel without showing or destroying any of them.
		m_menuStack.Clear();
	}

	/// <summary>
	/// Stops accepting input and fades the menu out.
	/// </summary>
	/// <param name="destroy">If set to <c>true</c> OnFinished tweener will destroy the object after playing.</param>
	public void Hide(bool destroy = true)
	{

		// Input stops immediately rather than when the fade ends.
		m_acceptInput = false;

		TweenAlpha tweener = GetComponent<TweenAlpha>();
		if (destroy)
		{
			// With destroy set, DestroyMenu runs when the reverse fade finishes. PushMenu passes
			// false so the parent survives to be shown again by PopMenu.
			EventDelegate.Add(tweener.onFinished, DestroyMenu);
		}
		tweener.PlayReverse();

		// A full-screen menu going away re-enables the zone objects hidden when it was pushed.
		if (m_fullScreen)
		{
			ToggleHiddenGameObjects(true);
		}
	}

	/// <summary>
	/// Tweener finished; destroy the GameObject;
	/// </summary>
	public void DestroyMenu()
	{
        UIButton[] buttons = GetComponentsInChildren<UIButton>();
        foreach (UIButton b in buttons)
        {
            // Removes the click handlers that LoadSavedGames registers.
            EventDelegate.Remove(b.onClick, OnMenuItemSelected);
        }

        TweenAlpha t = GetComponent<TweenAlpha>();
        if (t != null)
            EventDelegate.Remove(t.onFinished, DestroyMenu);

		// Detaching first takes the panel out of its parent's children at once.
		transform.parent = null;
		NGUITools.Destroy(gameObject);
	}

	/// <summary>
	/// Show the UI and restart input.
	/// </summary>
	public void Show()
	{
		// Becoming current is what makes IsTopPanel and the static helpers target this panel.
		m_currentPanel = this;
		m_acceptInput = true;
		gameObject.SetActive(true);

		TweenAlpha tweener = GetComponent<TweenAlpha>();
		tweener.PlayForward();
	}

	void Start()
	{
		// Paired with the unsubscribe in OnDestroy so destroyed panels stop receiving close
		// requests.
		GameEventManager.Instance.Subscribe(OnPauseCloseRequest, GameEvent.PauseMenuCloseRequest);
	}

	void OnDestroy()
	{
		GameEventManager.Instance.Unsubscribe(OnPauseCloseRequest, GameEvent.PauseMenuCloseRequest);
	}

	void OnPauseCloseRequest(GameEvent gameEvent, GameObject sender, GameEventArgs args)
	{
		// Only the current panel answers. It always fires PauseMenuCloseApproved, but checks for
		// unsaved settings only when a save game exists. The pending flag it sets is what
		// ProcessConfirm later uses to close the pause menu.
		if (IsTopPanel(this)) // check this is main pause menu
		{
			bool hasUnsavedChanges = false;
			SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
			if(saveLoadManager != null && saveLoadManager.HasSaveGame())
			{
				hasUnsavedChanges = UnsavedChanges();
			}
			UIManager.s_pauseClosePending = hasUnsavedChanges;
			GameEventManager.Instance.FireEvent(GameEvent.PauseMenuCloseApproved, gameObject, new PauseRequestArgs(this, hasUnsavedChanges));
		}
	}
	/// <summary>
	/// Poll input and move selection and activate events as appropriate.
	/// </summary>
	void Update()
	{
        // never process input if at footer error screen
		if (m_blockInputDueToError)
			return;

		// Input is handled only while the game is paused, unless this panel is an insight menu.
		GamestateManager gameState = Game.AcquireComponent<GamestateManager>();
		if(gameState == null || gameState.IsGamePaused() == false )
		{
			if (! m_insightMenu)
			{
				return;
			}
		}

		// A panel with no options has nothing to do unless submenus are stacked.
		if (m_menuOptions.Length == 0 && m_menuStack.Count == 0)
		{
			return;
		}

		UIManager uimgr = Game.AcquireComponent<UIManager>();
		if (uimgr == null)
		{
			return;
		}

		if (uimgr.IsAccessingProfile)
		{
			return;
		}

		// False between Hide and Show, and set back to true by Show, AcceptInput and
		// DestroyInsight.
		if (!m_acceptInput)
			return;

        // If the confirm window is up and this isn't the confirm menu, dont process any other menus
		if (m_confirmInstance != null && m_confirmInstance.GetComponentInChildren<MenuPanel>() != this)
		{
			return;
		}

		// First accepted frame selects m_initialButtonSelection, which the Populate methods point
		// at the latest unlock.
		if (m_currButtonIndex < 0)
		{
			m_currButtonIndex = m_initialButtonSelection;
			UpdateButton();
		}

		InputDevice master = InputSystem.MasterInputDevice;
		InputDevice secondary = InputSystem.SecondaryInputDevice;


		// The player who paused drives the menu. master_pause picks whose device counts for each
		// action below.
		bool master_pause = GameObjectSingleton<GamestateManager>.Instance.Player1Paused;
        InputDevice pausingDevice = master_pause ? master : secondary; // this determines which device has paused the game/opened the menu
        bool isMouse = pausingDevice is MouseAndKeyboardInputDevice;
		// if the secondary player paused but cannot control the menu, direct control to the master player
		if (!master_pause)
		{
			// Control goes back to player 1 when player 2 paused but cannot steer. For example, a
			// one-user session always falls back. In a two-user session it falls back if user 2
			// has a -1 device or ID, the secondary device is missing or disconnected, or at most
			// one joystick name is reported.
			SessionManager sm = Game.Acquire<SessionManager>();
			if (sm.GetUserCount() <= 1) // not two player
			{
				master_pause = true; // direct menu control to master player
			}
			else
			{
				SessionUser user2 = sm.GetUserAtIndex(1);
				if (user2.DeviceID == -1 || user2.ID == -1) // sec player has not been initialized yet
				{
					master_pause = true;
				}
				if (secondary == null || !secondary.IsConnected()) // sec device is not plugged in
				{
					master_pause = true;
				}
				string[] joyNames = Input.GetJoystickNames();
				if (joyNames != null && joyNames.Length <= 1) // no second gamepad plugged in
				{
					master_pause = true;
				}
			}
		}

        // always allow play/pause button to exit insight if menu has just been request and an insight is created
        if (m_currInsight != null && m_currVideo != null && m_currInsight.IsShowing)
        {
            // While a video is showing, only cancel, the Special action or a back request is
            // checked, and the return swallows all other input. The back flag is only read and
            // reset when the earlier conditions are false.
            if (InputSystem.GetButtonDown("CANCEL")
				|| (master_pause && (master != null && (master.GetActionDown(InputAction.Action.Special))))
				|| (!master_pause && (secondary != null && secondary.GetActionDown(InputAction.Action.Special)))
				|| (GameObjectSingleton<GamestateManager>.HasInstance() && GameObjectSingleton<GamestateManager>.Instance.GetAndResetIsBackRequested()))
			{
                CloseInsight(false);
            }
            return;
        }

		// Down comes from the UI_DOWN button, a snapped vertical value of -1 on a non-mouse
		// device, or the Down action, from the controlling device only. Full-screen menus ignore
		// up and down.
		if (InputSystem.GetButtonDown("UI_DOWN")
			|| (master_pause && master != null && !isMouse && master.GetActionDown(InputAction.Action.Vertical) && master.GetSnappedActionValue(InputAction.Action.Vertical) == -1)
			|| (!master_pause && secondary != null && !isMouse && secondary.GetActionDown(InputAction.Action.Vertical) && secondary.GetSnappedActionValue(InputAction.Action.Vertical) == -1)
			|| (master_pause && master != null && master.GetActionDown(InputAction.Action.Down))
			|| (!master_pause && secondary != null && secondary.GetActionDown(InputAction.Action.Down)))
		{
			if (!m_fullScreen)
            {
                IncrementSelection();
            }
		}
		else if (InputSystem.GetButtonDown("UI_UP")
			|| (master_pause && master != null && !isMouse && master.GetActionDown(InputAction.Action.Vertical) && master.GetSnappedActionValue(InputAction.Action.Vertical) == 1)
			|| (!master_pause && secondary != null && !isMouse && secondary.GetActionDown(InputAction.Action.Vertical) && secondary.GetSnappedActionValue(InputAction.Action.Vertical) == 1)
			|| (master_pause && master != null && master.GetActionDown(InputAction.Action.Up))
			|| (!master_pause && secondary != null && secondary.GetActionDown(InputAction.Action.Up)))
		{
			if (!m_fullScreen)
            {
				DecrementSelection();
			}
		}
		else if (InputSystem.GetButtonDown("UI_LEFT")
			|| (master_pause && master != null && !isMouse && master.GetActionDown(InputAction.Action.Horizontal) && master.GetSnappedActionValue(InputAction.Action.Horizontal) == -1)
			|| (!master_pause && secondary != null && !isMouse && secondary.GetActionDown(InputAction.Action.Horizontal) && secondary.GetSnappedActionValue(InputAction.Action.Horizontal) == -1)
			|| (master_pause && master != null && master.GetActionDown(InputAction.Action.Left))
			|| (!master_pause && secondary != null && secondary.GetActionDown(InputAction.Action.Left)))
		{
			// In full-screen menus left and right step the selection; otherwise they are forwarded
			// to a slider or list item.
			if (m_fullScreen)
            {
				DecrementSelection();
			}
			else
            {
				LeftSelection();
			}
		}
		else if (InputSystem.GetButtonDown("UI_RIGHT")
			|| (master_pause && master != null && !isMouse && master.GetActionDown(InputAction.Action.Horizontal) && master.GetSnappedActionValue(InputAction.Action.Horizontal) == 1)
			|| (!master_pause && secondary != null && !isMouse && secondary.GetActionDown(InputAction.Action.Horizontal) && secondary.GetSnappedActionValue(InputAction.Action.Horizontal) == 1)
			|| (master_pause && master != null && master.GetActionDown(InputAction.Action.Right))
			|| (!master_pause && secondary != null && secondary.GetActionDown(InputAction.Action.Right)))

		{
			if (m_fullScreen)
            {
				IncrementSelection();
			}
			else
            {
				RightSelection();
			}
		}
		else if (InputSystem.GetButtonDown("UI_ENTER")
			|| (master_pause && master != null && master.GetActionDown(InputAction.Action.Jump)) 
			|| (!master_pause && secondary != null && secondary.GetActionDown(InputAction.Action.Jump)))
		{
			// Enter or Jump activates the highlighted item.
			OnMenuItemSelected();
		}
		else if (InputSystem.GetButtonDown("CANCEL")
			|| (master_pause && master != null && master.GetActionDown(InputAction.Action.Special))
         || (!master_pause && secondary != null && secondary.GetActionDown(InputAction.Action.Special))
			|| ( GameObjectSingleton<GamestateManager>.HasInstance() && GameObjectSingleton<GamestateManager>.Instance.GetAndResetIsBackRequested()))
        {
			// With submenus stacked, cancel first cancels any pending player-2 drop on the panel
			// below and shows the logged-in players again if credits are up. It then goes back one
			// level.
			if (m_menuStack.Count > 0)
            {
				MenuPanel pm = m_menuStack.Peek();
				if (pm != null)
				{
					PauseMenu pauseMenu = pm.GetComponent<PauseMenu>();
					if (pauseMenu != null)
						pauseMenu.CancelDropPlayer2();
				}
                if (uimgr.CreditsShowing)
                    uimgr.ToggleLoggedInPlayers(true);
				// Going through the PopMenu option lets its confirmation check run. For example,
				// authored options Slider, Slider, PopMenu give m_returnIndex 2, so cancel selects
				// PopMenu's displayed position and activates it. A PopMenu at authored index 0
				// leads to a direct PopMenu instead.
				if (m_returnIndex > 0)
                {
					// Falls back to position 0 if no PopMenu option is displayed.
					int popIndex = 0;
					for (int i = 0; i < m_menuOptionsDisplayed.Count; i++)
					{
						if (m_menuOptionsDisplayed[i].m_type == MenuOptionAction.PopMenu)
						{
							popIndex = i;
							break;
						}
					}
					m_currButtonIndex = popIndex;
					OnMenuItemSelected();
				}
				else
				{
					PopMenu();
				}
			}
            else
            {
                // With nothing stacked, cancel closes the pause menu and unpauses.
                uimgr.HidePauseMenu();
				gameState.SetPaused(false /* isPaused */,true /* doUnpauseIfZeroed */);
            }
		}
		// move up/down options in full screen submenu
		else if (master_pause && master != null && master.GetActionDown(InputAction.Action.NextSpawn))
		{
			if (m_fullScreen)
			{
				// NextSpawn jumps three items forward, clamped to the last. With 5 items, index 3
				// becomes 6 and is clamped to 4. Only the master device is read here.
				m_currButtonIndex += 3;
				if (m_currButtonIndex >= m_items.Count)
				{
					m_currButtonIndex = m_items.Count - 1;
				}
				UpdateButton();
			}
		}
		else if (master_pause && master != null && master.GetActionDown(InputAction.Action.PrevSpawn) && m_fullScreen)
		{
				// PrevSpawn jumps three back, clamped to 0, so index 1 becomes -2 and then 0.
				m_currButtonIndex -= 3;
				if (m_currButtonIndex < 0)
				{
					m_currButtonIndex = 0;
				}
				UpdateButton();
		}

	}

    private void IncrementSelection()
    {
        if (m_items.Count > 0)
        {
            int origIndex = m_currButtonIndex;
            // With wrap, 5 items and index 4 gives 0; without wrap it stays 4, and the unchanged
            // index means no sound and no update. An unset index of -1 moves to 0.
            int newIndex = m_wrap ? (origIndex + 1) % m_items.Count : Mathf.Min(origIndex + 1, m_items.Count - 1);
            if (origIndex != newIndex)
            {
                AudioController.Play(m_fullScreen ? "SFX_Menu_Flip" : "SFX_Menu_Highlight");
                m_currButtonIndex = newIndex;
                UpdateButton();
            }
        }
    }

    private void DecrementSelection()
    {
        if (m_items.Count > 0)
        {
            int origIndex = m_currButtonIndex;
            // Steps back with wrap. C# remainder keeps the dividend's sign, so with 5 items index
            // 0 gives 4 + (-5 % 5) = 4, and index 3 gives 4 + (-2 % 5) = 2.
            int newIndex = m_wrap ? (m_items.Count - 1 + ((origIndex - 1) - (m_items.Count - 1)) % m_items.Count) : Mathf.Max(0, origIndex - 1);
            if (origIndex != newIndex)
            {
                AudioController.Play(m_fullScreen ? "SFX_Menu_Flip" : "SFX_Menu_Highlight");
                m_currButtonIndex = newIndex;
                UpdateButton();
            }
        }
    }

    private void LeftSelection()
    {

        // Reads m_items at the current index directly, so the selection must already be in range.
        // Plain buttons ignore left and right.
        GameObject item = m_items[m_currButtonIndex];

        MenuSlider slider = item.GetComponent<MenuSlider>();
        MenuList list = item.GetComponent<MenuList>();
        if (slider != null || list != null)
        {
            // SendMessage calls LeftSelection on every component of the item that defines it.
            item.SendMessage("LeftSelection");


        }
    }

    private void RightSelection()
    {

        GameObject item = m_items[m_currButtonIndex];

        MenuSlider slider = item.GetComponent<MenuSlider>();
        MenuList list = item.GetComponent<MenuList>();
        if (slider != null || list != null)
        {
            item.SendMessage("RightSelection");
        }
    }

    private void UpdateButton()
    {
        // Nothing is highlighted when there are no items or no options.
        if (m_items == null || m_items.Count == 0 || m_menuOptions.Length == 0)
        {
			return;
		}
		foreach (GameObject item in m_items)
		{
			{
				// Clears hover on every item before highlighting one, so exactly one looks
				// selected.
				item.SendMessage("OnHover", false);
			}
		}
		// An out-of-range index, including -1, snaps to the first item rather than the last.
		if (m_currButtonIndex < 0 || m_currButtonIndex >= m_items.Count)
		{
			m_currButtonIndex = 0;
		}

        GameObject currObject = m_items[m_currButtonIndex];
        if (currObject == null)
        {
			return;
		}

		// Setting UICamera.selectedObject also points NGUI's own navigation at the highlighted
		// item.
		UICamera.selectedObject = currObject;
		currObject.SendMessage("OnHover", true);

		UICenterOnChild grid = m_menu.GetComponent<UICenterOnChild>();
        bool shouldSnap = false;
		if (grid != null && shouldSnap)
		{
			if (m_items.Count > 3 && m_currButtonIndex > 3 && m_currButtonIndex < m_items.Count - 3)
            {
				grid.CenterOn (currObject.transform);
			}
			else if (m_items.Count > 5 && m_currButtonIndex >= m_items.Count - 4)
            {
				grid.CenterOn (m_items[m_items.Count - 4].transform);
			}
			else
			{
				SpringPanel p = m_menu.transform.parent.GetComponent<SpringPanel>();
				if (p != null)
				{
					SpringPanel.Begin(p.gameObject, Vector3.zero, p.strength);
				}
			}
		}
        else if (grid != null)
        {
            // A grid with UICenterOnChild scrolls the highlighted item to its centre. A
            // ChapterSelectMenu on this panel is also told the button's m_menuData, so its preview
            // follows the selection.
            grid.CenterOn(currObject.transform);

            ChapterSelectMenu chapterMenu = GetComponent<ChapterSelectMenu>();
            if (chapterMenu != null)
            {
                MenuButton button = currObject.GetComponent<MenuButton>();
                chapterMenu.UpdateInsight(button.m_menuData);
            }
        }
	}


	/// <summary>
	/// Get typed instance of the menu option.  Use this if you need to adjust the value.
	/// </summary>
	/// <returns>The menu option.</returns>
	/// <param name="index">Index.</param>
	/// <typeparam name="T">Component type of the option.</typeparam>
	public T GetMenuOption<T>(int index) where T : Component
	{
		// The index is a position in m_items, not in m_menuOptions. A mismatched type is logged,
		// and null is returned.
		T control = m_items[index].GetComponent<T>();
		if (control == null)
		{
			Logging.LogError("MenuOption " + index + " is not of type " + typeof(T));
		}
		return control;
	}

	/// <summary>
	/// Activates the currently selected menu item.
	/// </summary>
	private void OnMenuItemSelected()
	{
		// The bound is the grid's child count, which also counts a title instantiated into the
		// grid.
		if (m_currButtonIndex < 0 || m_currButtonIndex >= m_menu.transform.childCount)
		{
			Logging.LogError("Menu button index out of bounds ( " + m_currButtonIndex + " out of " + m_menu.transform.childCount + " children: " + gameObject.name);
			return;
		}
		if (m_menuOptions.Length == 0)
		{
			return;
		}

		// The option and its item are read at the same selection index.
		MenuOption option = m_menuOptionsDisplayed[m_currButtonIndex];
		GameObject item = m_items[m_currButtonIndex];
		MenuButton button = item.GetComponent<MenuButton>();
		MenuList list = item.GetComponent<MenuList>();
		MenuSlider slider = item.GetComponent<MenuSlider>();
		// Sliders respond only to left and right, so activating one does nothing.
		if (slider != null)
		{
			return;
		}
		m_selectedButton = button;

		GamestateManager gameState = Game.AcquireComponent<GamestateManager>();
		if (gameState == null)
		{
			return;
		}
		UIManager uimgr = Game.AcquireComponent<UIManager>();
		if (uimgr == null)
		{
			return;
		}
		SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
		// Disabled buttons take no action at all.
		if (button != null && button.m_disabled)
		{
			return;
		}

		MenuWidget widget = item.GetComponent<MenuWidget>();
		// Confirmation gate. Nothing happens while a dialog is already open. A PopMenu option asks
		// only when the settings on this panel report unsaved changes. The widget is remembered so
		// ProcessConfirm can clear its prefab before running the action again.
		if (widget != null && widget.m_confirmActionPrefab != null)
		{
			if (m_confirmInstance != null)
			{
				return;
			}
			bool skipConfirm = option.m_ignoreConfirmIfNoSavegameExists && !saveLoadManager.HasSaveGame();
			if (!skipConfirm)
			{
				// popping only asks for confirmation when there are unsaved changes
				if (option.m_type != MenuOptionAction.PopMenu || UnsavedChanges())
				{
					m_confirmWidget = widget;
					Confirm(option.m_confirmPrefab, option.m_confirmText, option.m_confirmText2);
					return;
				}
			}
		}

		// Selections inside an open dialog go to ProcessConfirm with the chosen option (Ok, Cancel
		// or PopMenu).
		if (m_confirmInstance != null && m_processConfirm)
		{
			ProcessConfirm(option);
			return;
		}
		// List items have their own dispatch based on the list type.
		if (list != null)
		{
			HandleList(list);
			return;
		}
		if (option.m_showOnPerformanceWarning)
		{
			// Clearing the warning means CreateMenuButton leaves this option out on the next
			// rebuild.
			uimgr.PerformanceWarning = false;
		}

		switch (option.m_type)
		{
		case MenuOptionAction.Resume:
			uimgr.HidePauseMenu();
			gameState.SetPaused(false, true);
			return;
		case MenuOptionAction.QuitToMenu:
			// Demo builds remove every user but the master before returning to the menu scene at
			// build index 1.
			if (MIVIRO.Build.DemoBuild)
			{
				SessionManager sessionManager = Game.Acquire<SessionManager>();
				if (sessionManager == null)
				{
					Logging.Log("no session manager", false);
				}
				else
				{
					sessionManager.RemoveAllUsersExceptMaster();
				}
			}
			gameState.SetPaused(false, true);
			uimgr.HidePauseMenu();
			Application.LoadLevel(1);
			return;
		case MenuOptionAction.QuitAndExit:
			gameState.SetPaused(false, true);
			uimgr.HidePauseMenu();
			gameState.EndGameAndQuit();
			return;
		case MenuOptionAction.ResetFromCheckpoint:
			gameState.SetPaused(false, true);
			// Soft-resets the player, announces GameRestart, and shortens the dying phase to 0.5
			// seconds.
			saveLoadManager.SoftReset(PlayerResetType.DeathActive, CameraDeathMode.Nothing, CameraDeathEffect.None, false, false);
			GameEventManager.Instance.FireEvent(GameEvent.GameRestart, null, new GameEventArgs());
			GameObjectSingleton<GamestateManager>.Instance.OverideDyingDuration = 0.5f;
			uimgr.HideCredits();
			return;
		case MenuOptionAction.ResumeLastSave:
			gameState.SetPaused(false, true);
			// Passes 1 into the same HardLoad parameter that HandleList fills with a save's
			// m_slot.
			saveLoadManager.HardLoad(1);
			return;
		case MenuOptionAction.LoadChapters:
		case MenuOptionAction.LoadChapter:
			gameState.SetPaused(false, true);
			// Resetting to -1 makes the next shown menu pick its initial selection again.
			m_currButtonIndex = -1;
			uimgr.HidePauseMenu();
			InitLevelLoad();
			// button.m_menuData holds the level index that PopulateChapters stored, or the
			// option's m_levelIndex for authored buttons.
			ZoneManager.Instance.LoadScene(button.m_menuData);
			return;
		case MenuOptionAction.NewGame:
			gameState.SetPaused(false, true);
			m_currButtonIndex = -1;
			uimgr.HidePauseMenu();
			// Preview builds load the zone at menu index 1 instead of the button's level.
			if (MIVIRO.Build.PreviewBuild)
			{
				InitLevelLoad();
				ZoneManager.Instance.LoadZoneByMenuIndex(1);
			}
			else
			{
				InitLevelLoad();
				ZoneManager.Instance.LoadScene(button.m_menuData);
			}
			return;
		case MenuOptionAction.PushMenu:
			// m_menuObject was copied from the option's m_pushMenu by CreateMenuButton.
			PushMenu(button.m_menuObject);
			return;
		case MenuOptionAction.PopMenu:
			PopMenu(false);
			return;
		case MenuOptionAction.Insight:
			// Throttles reopening. For example, with m_insightSpammerTime at 1 second, a selection
			// 0.4 seconds after the last close is logged and ignored.
			if (m_insightSpammer.IsTiming() && !m_insightSpammer.IsRunElapsed(m_insightSpammerTime))
			{
				Logging.Log("Waiting for Insight to cooldown (" + m_insightSpammer.GetElapsed() + " < " + m_insightSpammerTime + ")", false);
				return;
			}
			MenuList.MenuListOption listOption = button.m_menuListOption;
			GameObject insightObject = new GameObject();
			insightObject.transform.parent = m_menu.transform;
			insightObject.name = "Insight: " + listOption.m_title;
			Insight insight = insightObject.AddComponent<Insight>();
			insight.m_videoFolder = "Videos/";
			insight.m_videoFile = listOption.m_insight.m_videoPath;
			insight.m_background = new Color(0f, 0f, 0f, 0f);
			insight.m_movieTexture = listOption.m_insight.m_thumbnail;
			insight.m_insight = listOption.m_insight;
			// Drops the last five characters of the video path, appends ".srt", and loads it from
			// InsightSubtitles under Resources. Paths shorter than five characters make Substring
			// throw, and a missing asset leaves m_srtFile null.
			string subtitleName = listOption.m_insight.m_videoPath.Substring(0, listOption.m_insight.m_videoPath.Length - 5);
			TextAsset subtitles = Resources.Load<TextAsset>("InsightSubtitles/" + subtitleName + ".srt");
			insight.m_srtFile = subtitles;
			// Watching clears the button's new marker.
			button.SetNew(false);
			LoadInsight(insight);
			return;
		case MenuOptionAction.ResetInsights:
			// Each of these reset or unlock actions closes the submenu through PopMenu. That plays
			// the cancel sound and applies or resets this panel's settings.
			saveLoadManager.ResetInsights();
			PopMenu(false);
			return;
		case MenuOptionAction.UnlockInsights:
			saveLoadManager.UnlockAllInsights();
			PopMenu(false);
			return;
		case MenuOptionAction.ResetChapters:
			saveLoadManager.ResetChapters();
			PopMenu(false);
			return;
		case MenuOptionAction.UnlockChapters:
			saveLoadManager.UnlockAllChapters();
			PopMenu(false);
			return;
		case MenuOptionAction.ClearSaves:
			saveLoadManager.ClearSavedGames();
			PopMenu(false);
			return;
		case MenuOptionAction.LoadSavedGame:
			Logging.Log("Loading save index: " + button.m_menuData, false);
			InitLevelLoad();
			saveLoadManager.HardLoad(button.m_menuData);
			return;
		case MenuOptionAction.ResetToDefault:
			HandleResetToDefault();
			return;
		case MenuOptionAction.ShowHelp:
		case MenuOptionAction.ShowAchievements:
			return;
		case MenuOptionAction.ConfirmLanguage:
			// The first MenuList under this panel supplies the chosen language.
			MenuList languageList = GetComponentInChildren<MenuList>();
			LanguageSettings languageSettings = GetComponent<LanguageSettings>();
			languageSettings.ConfirmSelection(languageList);
			PopMenu(false);
			break;
		default:
			// Remaining actions, including Ok and Cancel outside a dialog, are sent as a message
			// to this GameObject's components. Unity's default SendMessage logs an error when no
			// component receives it.
			SendMessage("OnMenuItemSelectedButton");
			break;
		}
	}

	/// <summary>
	/// Asks the settings component on this menu whether there are unsaved changes.
	/// </summary>
	private bool UnsavedChanges()
	{
		// The first settings component found answers, checked in this order: video, input,
		// advanced input, language, sound, key bindings, advanced video. A panel with none has no
		// unsaved changes.
		VideoSettings videoSettings = GetComponent<VideoSettings>();
		if (videoSettings != null)
		{
			return videoSettings.ConfirmAnyChanges(this);
		}
		InputSettings inputSettings = GetComponent<InputSettings>();
		if (inputSettings != null)
		{
			return inputSettings.ConfirmAnyChanges(this);
		}
		InputAdvancedSettings inputAdvancedSettings = GetComponent<InputAdvancedSettings>();
		if (inputAdvancedSettings != null)
		{
			return inputAdvancedSettings.ConfirmAnyChanges(this);
		}
		LanguageSettings languageSettings = GetComponent<LanguageSettings>();
		if (languageSettings != null)
		{
			return languageSettings.ConfirmAnyChanges(this);
		}
		SoundSettings soundSettings = GetComponent<SoundSettings>();
		if (soundSettings != null)
		{
			return soundSettings.ConfirmAnyChanges(this);
		}
		KeyBindingsMenu keyBindings = GetComponent<KeyBindingsMenu>();
		if (keyBindings != null)
		{
			return keyBindings.ConfirmAnyChanges(this);
		}
		VideoAdvancedSettings videoAdvancedSettings = GetComponent<VideoAdvancedSettings>();
		if (videoAdvancedSettings != null)
		{
			return videoAdvancedSettings.ConfirmAnyChanges(this);
		}
		return false;
	}

	private void HandleList(MenuList list)
	{
		GamestateManager gameState = Game.AcquireComponent<GamestateManager>();
		if (gameState == null)
		{
			return;
		}
		UIManager uimgr = Game.AcquireComponent<UIManager>();
		if (uimgr == null)
		{
			return;
		}

		// Every list selection plays the accept sound, including the save-game case that may then
		// do nothing.
		AudioController.Play("SFX_Menu_Accept");
		MenuList.MenuListOption selected = list.Selected;
		switch (list.m_type)
		{
		case MenuList.MenuListAction.Chapters:
			gameState.SetPaused(false, true);
			m_currButtonIndex = -1;
			uimgr.HidePauseMenu();
			InitLevelLoad();
			// Chapter lists load the scene at the selected entry's m_levelIndex.
			ZoneManager.Instance.LoadScene(selected.m_levelIndex);
			return;
		case MenuList.MenuListAction.Insights:
			// Unlike the button path, this insight gets no spam check and no subtitles.
			GameObject insightObject = new GameObject();
			insightObject.transform.parent = m_menu.transform;
			insightObject.name = "Insight: " + selected.m_title;
			Insight insight = insightObject.AddComponent<Insight>();
			insight.m_videoFolder = "Videos/";
			insight.m_videoFile = selected.m_insight.m_videoPath;
			insight.m_background = new Color(0f, 0f, 0f, 0f);
			insight.m_movieTexture = selected.m_insight.m_thumbnail;
			insight.m_insight = selected.m_insight;
			LoadInsight(insight);
			return;
		case MenuList.MenuListAction.SaveGames:
			SaveGame saveGame = (SaveGame)selected.m_dataObject;
			// A missing save or a save in slot 0 is ignored.
			if (saveGame == null || saveGame.m_slot == 0)
			{
				return;
			}
			gameState.SetPaused(false, true);
			m_currButtonIndex = -1;
			uimgr.HidePauseMenu();
			InitLevelLoad();
			Game.AcquireComponent<SaveLoadManager>().HardLoad(saveGame.m_slot);
			return;
		default:
			// Other list types are handed to this GameObject's components as OnListSelected.
			SendMessage("OnListSelected", list);
			return;
		}
	}

	public int GetSelectedButtonIndex()
	{
		return m_currButtonIndex;
	}

	/// <summary>
	/// Prepares the game state before a level is loaded from a menu.
	/// </summary>
	public static void InitLevelLoad()
	{
		// Clears pause, stops any dialog, and re-enables player input ahead of a level load. It
		// does nothing without a UIManager.
		UIManager uimgr = Game.AcquireComponent<UIManager>();
		if (uimgr == null)
		{
			return;
		}
		DialogManager dialogManager = Game.Acquire<DialogManager>();
		GamestateManager gameState = Game.AcquireComponent<GamestateManager>();
		if (gameState.IsGamePaused())
		{
			gameState.SetPaused(false, true);
		}
		if (dialogManager != null)
		{
			dialogManager.Stop();
		}
		InputSystem.SetPlayerInputIgnored(false);
	}

	private void PushMenu(MenuPanel menu)
	{
		// Panels with m_ignoreStack never push; RefreshCurrentMenu and PushSpecialMenu depend on
		// this too.
		if (m_ignoreStack)
		{
			return;
		}
		AudioController.Play("SFX_Menu_Accept");
		if (menu == null)
		{
			Logging.LogError("Missing submenu for " + gameObject.name);
			return;
		}

		// The parent is pushed before it hides, so PopMenu can find it. Hide(false) keeps the
		// object alive.
		m_menuStack.Push(this);
		Hide(false);

		// An out-of-range selection is treated as 0 before the option is read for the player-2
		// flag.
		if (m_currButtonIndex < 0 || m_currButtonIndex > m_menuOptionsDisplayed.Count - 1)
		{
			m_currButtonIndex = 0;
		}
		MenuOption option = m_menuOptionsDisplayed[m_currButtonIndex];

		// The submenu is created as a sibling under the same parent, then cleared, built and faded
		// in.
		GameObject menuObject = NGUITools.AddChild(transform.parent.gameObject, menu.gameObject);
		MenuPanel panel = menuObject.GetComponent<MenuPanel>();
		if (option.m_pushedMenuIsPlayer2)
		{
			panel.m_isMenuPlayer2 = true;
		}
		panel.Reset();
		panel.Init(false);
		panel.Show();
		m_onTop = panel;

		UIWidget widget = panel.GetComponent<UIWidget>();
		// Full-screen submenus fill the parent and hide zone objects. Others span 20% to 80% of
		// the width, with the top taken from m_overrideTopAnchor when positive or UIManager's
		// default.
		UIManager.AnchorToParent(widget, panel.m_fullScreen ? 3 : 1);
		if (panel.m_fullScreen)
		{
			widget.topAnchor.relative = 1f;
			widget.leftAnchor.relative = 0f;
			widget.rightAnchor.relative = 1f;
			widget.bottomAnchor.relative = 0f;
			ToggleHiddenGameObjects(false);
		}
		else
		{
			widget.topAnchor.relative = panel.m_overrideTopAnchor > 0f ? panel.m_overrideTopAnchor : UIManager.TopRelativeAnchor;
			widget.leftAnchor.relative = 0.2f;
			widget.rightAnchor.relative = 0.8f;
		}
		widget.UpdateAnchors();
		widget.ResetAnchors();
	}

	private void ToggleHiddenGameObjects(bool show)
	{
		// The found objects are kept in a static array, so a different panel can restore them than
		// the one that hid them.
		if (show)
		{
			if (m_hiddenComponents != null)
			{
				foreach (HideOnFullscreenMenu hidden in m_hiddenComponents)
				{
					if (hidden != null)
					{
						hidden.gameObject.SetActive(true);
					}
				}
			}
		}
		else
		{
			// Collects every HideOnFullscreenMenu under the active zone, then deactivates those
			// objects.
			m_hiddenComponents = ZoneManager.Instance.ActiveZoneObject.GetComponentsInChildren<HideOnFullscreenMenu>();
			foreach (HideOnFullscreenMenu hidden in m_hiddenComponents)
			{
				if (hidden != null)
				{
					hidden.gameObject.SetActive(false);
				}
			}
		}
	}

	public void PopMenu(bool internalPop = false)
	{
		UIManager uimgr = Game.AcquireComponent<UIManager>();
		if (uimgr == null)
		{
			return;
		}
		// Panels with m_ignoreStack do not pop, mirroring PushMenu.
		if (m_ignoreStack)
		{
			return;
		}
		if (!internalPop)
		{
			// Internal pops from RefreshCurrentMenu stay silent.
			AudioController.Play("SFX_Menu_Cancel");
		}

		// Settings are applied or reset before the panel fades out and is destroyed.
		HandlePopMenu();
		Hide(true);

		// With nothing underneath, popping unpauses and returns input to the players.
		if (m_menuStack.Count == 0)
		{
			GamestateManager gameState = Game.AcquireComponent<GamestateManager>();
			gameState.SetPaused(false, true);
			InputSystem.SetPlayerInputIgnored(false);
			return;
		}

		MenuPanel previous = m_menuStack.Pop();
		// A destroyed parent on the stack clears the whole stack and closes the pause menu.
		if (previous == null)
		{
			m_menuStack.Clear();
			GamestateManager gameState = Game.AcquireComponent<GamestateManager>();
			uimgr.HidePauseMenu();
			gameState.SetPaused(false, true);
			return;
		}

		previous.gameObject.SetActive(true);
		// The parent is rebuilt so its items show any changed values. Its m_currButtonIndex
		// survives Init, so UpdateButton re-highlights the option that opened the submenu.
		previous.Init(false);
		previous.Show();
		previous.UpdateButton();
		UpdateSpacing();

		// Leaving credits in the default zone shows the logged-in players again.
		if (ZoneManager.Instance.InDefaultZone)
		{
			CreditsMenu credits = GetComponent<CreditsMenu>();
			if (credits != null)
			{
				UIManager manager = Game.AcquireComponent<UIManager>();
				manager.ToggleLoggedInPlayers(true);
			}
		}
	}

	/// <summary>
	/// Shows a confirmation dialog on top of this menu.
	/// </summary>
	public void Confirm(GameObject prefab, string text, string subtitle = "")
	{
		// The dialog is a sibling of this panel, and UIManager.s_confirmActive stays true until
		// DestroyConfirm.
		m_confirmInstance = NGUITools.AddChild(gameObject.transform.parent.gameObject, prefab);
		MenuPanel confirmPanel = m_confirmInstance.GetComponent<MenuPanel>();
		UIManager.s_confirmActive = true;

		MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();
		confirmPanel.m_title = localization.GetString(text);
		// The key is set to the already-localized text, so re-localization looks up that text.
		confirmPanel.m_titleKey = localization.GetString(text);
		// The subtitle is written to the dialog's subtitle label only when both the text and the
		// label exist.
		if (!string.IsNullOrEmpty(subtitle) && confirmPanel.m_menuSubtitlePrefab != null)
		{
			UILocalize localSubtitle = confirmPanel.m_menuSubtitlePrefab.GetComponent<UILocalize>();
			if (localSubtitle != null)
			{
				localSubtitle.key = localization.GetString(subtitle);
			}
			confirmPanel.m_menuSubtitlePrefab.text = localization.GetString(subtitle);
		}

		// GetComponentInChildren checks the dialog's root first, so this may be the same panel as
		// confirmPanel. Init(true) raises its title depth above normal menus.
		MenuPanel childPanel = m_confirmInstance.GetComponentInChildren<MenuPanel>();
		UIManager.AnchorToParent(m_confirmInstance.GetComponent<UIWidget>(), 1);
		childPanel.Reset();
		childPanel.Init(true);

		// The title is written again after Init, because Init rebuilds the title from the panel's
		// own fields.
		string title = confirmPanel.m_title;
		childPanel.m_menuTitleInstance.text = title;
		UILocalize localTitle = childPanel.m_menuTitleInstance.GetComponent<UILocalize>();
		if (localTitle != null)
		{
			localTitle.key = title;
		}

		m_confirmInstance.GetComponent<TweenAlpha>().PlayForward();
		// Pushing this panel lets ProcessConfirm pop it back as the panel to return to.
		m_processConfirm = true;
		m_menuStack.Push(this);
	}

	/// <summary>
	/// Handles the option chosen in the confirmation dialog.
	/// </summary>
	public void ProcessConfirm(MenuOption mo)
	{
		UIManager uimgr = Game.AcquireComponent<UIManager>();
		if (uimgr == null)
		{
			return;
		}

		// Runs on the dialog's panel. It fades the dialog out and destroys it when the fade ends.
		m_processConfirm = false;
		TweenAlpha tweener = m_confirmInstance.GetComponent<TweenAlpha>();
		EventDelegate.Add(tweener.onFinished, DestroyConfirm);
		tweener.PlayReverse();

		// previous is the panel that opened the dialog.
		MenuPanel previous = m_menuStack.Pop();
		previous.UpdateButton();

		// Ok clears the confirm prefab and marks settings to be reset rather than applied. If a
		// pause close was pending, settings are handled and the pause menu closes. Otherwise the
		// original selection runs again, now without asking.
		if (mo.m_type == MenuOptionAction.Ok)
		{
			if (m_confirmWidget != null)
			{
				m_confirmWidget.m_confirmActionPrefab = null;
			}
			previous.m_applyChanges = false;
			if (UIManager.s_pauseClosePending)
			{
				UIManager.s_pauseClosePending = false;
				previous.ApplyOrResetSettings();
				GameObjectSingleton<GamestateManager>.Instance.SetPaused(false, true);
				uimgr.HidePauseMenu();
			}
			else
			{
				previous.OnMenuItemSelected();
			}
		}
		else if (mo.m_type == MenuOptionAction.Cancel)
		{
			// Cancel only closes the dialog, plus cancelling any pending player-2 drop.
			PauseMenu pauseMenu = previous.GetComponent<PauseMenu>();
			if (pauseMenu != null)
			{
				pauseMenu.CancelDropPlayer2();
			}
		}

		// Choosing PopMenu in the dialog marks settings to be applied, then finishes the same way
		// as Ok.
		if (mo.m_type == MenuOptionAction.PopMenu)
		{
			if (m_confirmWidget != null)
			{
				m_confirmWidget.m_confirmActionPrefab = null;
			}
			previous.m_applyChanges = true;
			if (UIManager.s_pauseClosePending)
			{
				UIManager.s_pauseClosePending = false;
				previous.ApplyOrResetSettings();
				GameObjectSingleton<GamestateManager>.Instance.SetPaused(false, true);
				uimgr.HidePauseMenu();
			}
			else
			{
				previous.OnMenuItemSelected();
			}
		}
	}

	/// <summary>
	/// Starts playing an insight video on top of the menu.
	/// </summary>
	public void LoadInsight(Insight insight)
	{
		// Only one video at a time; a second request while one is set is ignored.
		if (insight != null && m_currInsight == null)
		{
			m_currInsight = insight;
			UIManager uimgr = Game.AcquireComponent<UIManager>();
			// The video is a sibling of this panel, stretched to the parent, while the panel
			// itself fades out.
			GameObject videoObject = NGUITools.AddChild(gameObject.transform.parent.gameObject, uimgr.m_inightVideo.gameObject);
			UIWidget widget = videoObject.GetComponent<UIWidget>();
			UIManager.AnchorToParent(widget, 1);
			m_currVideo = videoObject.GetComponent<VideoPlayback>();
			insight.StartMovie(m_currVideo);
			m_insightStartedCooldown.StartTiming();
			GetComponent<TweenAlpha>().PlayReverse();
			uimgr.HideInsightComponents();
			// InsightEnded closes through the same cooldown rules as a button press.
			m_currInsight.MovieCloseOccurred += InsightEnded;
		}
	}

	void OnApplicationFocus(bool focusStatus)
	{
	}

	public void InsightEnded(Insight insight)
	{
		CloseInsight(false);
	}

	public void CloseInsight(bool force = false)
	{
		// A close without force is ignored until the start cooldown has elapsed. For example, 0.5
		// seconds after starting it returns, and after 1.2 seconds the timer stops and the close
		// goes ahead. Force skips the wait but leaves the timer running.
		if (m_insightStartedCooldown.IsTiming())
		{
			if (m_insightStartedCooldown.IsRunElapsed(m_insightStartedCooldownTime))
			{
				m_insightStartedCooldown.StopTiming();
			}
			else if (!force)
			{
				return;
			}
		}

		// The panel fades back in even when no video is set.
		GetComponent<TweenAlpha>().PlayForward();
		if (m_currInsight != null)
		{
			// Starts the reopen throttle checked by the Insight action.
			m_insightSpammer.StartTiming();
			m_currVideo.Close();
			m_currInsight.MovieCloseOccurred -= InsightEnded;

			TweenAlpha alpha = m_currVideo.GetComponent<TweenAlpha>();
			TweenScale scale = m_currVideo.GetComponent<TweenScale>();
			alpha.PlayReverse();
			scale.PlayReverse();

			// The viewed fraction is stored on the selected button's unlock record and saved under
			// the insight's id.
			float amountViewed = m_currInsight.AmountViewed();
			if (m_selectedButton != null && m_selectedButton.m_unlockedInsight != null)
			{
				m_selectedButton.m_unlockedInsight.m_amountViewed = amountViewed;
			}
			SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
			saveLoadManager.InsightViewed(m_currInsight.m_insight.m_id, amountViewed);
			m_currInsight.StopMovie();
			DestroyInsight();
			// Re-highlights the current item once the panel is visible again.
			UpdateButton();

			UIManager uimgr = Game.AcquireComponent<UIManager>();
			uimgr.ShowInsightComponents();
			m_currInsight = null;
		}
	}

	/// <summary>
	/// Adds a button for every saved game.
	/// </summary>
	/// <returns>The number of saved games added.</returns>
	public int LoadSavedGames(int index)
	{
		// Returns the number of saves added. For example, index 4 with two saves names the buttons
		// "MenuOption_4.1" and "MenuOption_4.2" and returns 2. Each button is wired to
		// OnMenuItemSelected and carries the save slot as m_menuData, but no options are added to
		// m_menuOptionsDisplayed.
		SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
		List<SaveGame> savedGames = saveLoadManager.GetSavedGames();
		int count = 0;
		foreach (SaveGame saveGame in savedGames)
		{
			count++;
			GameObject itemInstance = NGUITools.AddChild(m_menu.gameObject, m_menuButtonPrefab.gameObject);
			MenuButton button = itemInstance.GetComponent<MenuButton>();
			UIButton uiButton = itemInstance.GetComponent<UIButton>();
			EventDelegate.Add(uiButton.onClick, OnMenuItemSelected);
			itemInstance.name = "MenuOption_" + index + "." + count;

			UIWidget widget = button.GetComponent<UIWidget>();
			widget.SetAnchor(m_menu.gameObject);
			widget.leftAnchor.relative = 0f;
			widget.leftAnchor.absolute = 0;
			widget.rightAnchor.relative = 1f;
			widget.rightAnchor.absolute = 0;
			widget.UpdateAnchors();
			widget.topAnchor.target = null;
			widget.bottomAnchor.target = null;
			widget.height = (int)m_menu.cellHeight;

			m_items.Add(itemInstance);
			button.m_label.text = saveGame.m_name.ToUpper();
			button.m_menuAction = MenuOptionAction.LoadSavedGame;
			button.m_menuData = saveGame.m_slot;
		}
		return count;
	}

	public void DestroyInsight()
	{
		TweenAlpha alpha = m_currVideo.GetComponent<TweenAlpha>();
		// Removes itself from the video's fade event in case it was registered there.
		EventDelegate.Remove(alpha.onFinished, DestroyInsight);
		m_currVideo.Close();
		NGUITools.Destroy(m_currVideo.gameObject);
		NGUITools.Destroy(m_currInsight.gameObject);
		// Input resumes once the video objects are gone.
		m_acceptInput = true;
		m_currInsight = null;
	}

	private void DestroyConfirm()
	{
		// Runs when the dialog's fade-out finishes; clearing the static lets other panels take
		// input again.
		m_confirmInstance.transform.parent = null;
		NGUITools.Destroy(m_confirmInstance.gameObject);
		m_confirmInstance = null;
		UIManager.s_confirmActive = false;
	}

	public void AcceptInput(bool accept)
	{
		m_acceptInput = accept;
	}

	private int PopulateScrollList(int i, MenuOption option)
	{
		// Only Insight and LoadChapters generate items; other types log an error and return i
		// unchanged, so no buttons are added.
		switch (option.m_type)
		{
		case MenuOptionAction.Insight:
			return PopulateInsights(i);
		case MenuOptionAction.LoadSavedGame:
			Logging.LogError(option.m_type + " Not Implemented Yet");
			break;
		case MenuOptionAction.LoadChapters:
			return PopulateChapters(i);
		default:
			Logging.LogError(option.m_type + " is unsupported");
			break;
		}
		return i;
	}

	private int PopulateInsights(int i)
	{
		SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
		// Calls InsightUnlocked for ids "1" and "2" before the unlocked list is read.
		saveLoadManager.InsightUnlocked("1", false, true);
		saveLoadManager.InsightUnlocked("2", false, true);

		List<Insight.InsightEntry> insights = Insight.Insights;
		List<MenuOption> options = new List<MenuOption>();
		List<Insight.UnlockedInsight> unlockedInsights = saveLoadManager.GetUnlockedInsights();
		// The latest unlock is looked up only when something is unlocked; otherwise latest stays
		// null.
		int latestIndex = saveLoadManager.GetLatestInsightUnlockedIndex(unlockedInsights);
		Insight.UnlockedInsight latest = null;
		if (unlockedInsights.Count > 0)
		{
			latest = unlockedInsights[latestIndex];
		}
		int initialSelection = -1;

		// Wide screens fit more columns: 1280 pixels gives a cell width of about 365.7, and 800
		// gives 320.
		if (Screen.width > 1000)
		{
			m_menu.cellWidth = Screen.width / 3.5f;
		}
		else
		{
			m_menu.cellWidth = Screen.width / 2.5f;
		}

		// Every catalogue entry gets a button, found by a linear search of unlocked records by id.
		// Unlocked entries play on selection and are marked new while viewed no more than 0.001.
		// Locked ones show as locked with the Nothing action.
		for (int j = 0; j < insights.Count; j++)
		{
			Insight.InsightEntry entry = insights[j];
			MenuOption option = new MenuOption();
			option.m_type = MenuOptionAction.Insight;

			Insight.UnlockedInsight unlocked = null;
			foreach (Insight.UnlockedInsight u in unlockedInsights)
			{
				if (u.m_id == entry.m_id)
				{
					unlocked = u;
					break;
				}
			}

			if (unlocked != null)
			{
				if (unlocked == latest)
				{
					// Initial selection is this entry's naming index i.
					initialSelection = i;
				}
				option.m_nameKey = entry.m_title;
				option.m_name = entry.m_title;
				MenuButton button = CreateMenuButton(i++, option, true, false);
				if (button == null)
				{
					continue;
				}
				button.m_menuAction = MenuOptionAction.Insight;
				button.m_unlockedInsight = unlocked;
				button.SetLocked(false);
				button.m_date.gameObject.SetActive(true);
				button.m_date.text = string.Empty;
				if (unlocked != null && unlocked.m_amountViewed <= 0.001f)
				{
					button.SetNew(true);
				}
				else
				{
					button.SetNew(false);
				}
				button.SetTexture(entry.m_thumbnail);
				MenuList.MenuListOption listOption = new MenuList.MenuListOption();
				listOption.m_insight = entry;
				button.m_menuListOption = listOption;
			}
			else
			{
				option.m_nameKey = entry.m_title;
				option.m_name = entry.m_title;
				option.m_type = MenuOptionAction.Nothing;
				MenuButton button = CreateMenuButton(i++, option, true, false);
				button.m_menuAction = MenuOptionAction.Nothing;
				button.SetLocked(true);
				button.SetTexture(entry.m_thumbnail);
				MenuList.MenuListOption listOption = new MenuList.MenuListOption();
				listOption.m_insight = entry;
				button.m_menuListOption = listOption;
			}
			options.Add(option);
			m_menuOptionsDisplayed.Add(option);
		}

		// The generated options replace the authored array, so Init's loop bound follows their
		// count.
		m_menuOptions = options.ToArray();
		// With 3 of 10 unlocked this reads "3 / 10 UNLOCKED". The localized word replaces it
		// unless the lookup returns "?".
		m_menuSubtitlePrefab.text = unlockedInsights.Count + " / " + insights.Count + " UNLOCKED";

		MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();
		if (localization != null)
		{
			string unlockedText = localization.GetString("UI.CulturalContent.Unlocked");
			if (unlockedText.CompareTo("?") != 0)
			{
				m_menuSubtitlePrefab.text = unlockedInsights.Count + " / " + insights.Count + " " + unlockedText;
			}
			m_menuTitlePrefab.text = localization.GetString("UI.CulturalInsights");
		}

		m_initialButtonSelection = initialSelection;
		return i;
	}

	private int PopulateChapters(int index)
	{
		List<MenuOption> options = new List<MenuOption>();

		if (Screen.width > 1000)
		{
			m_menu.cellWidth = Screen.width / 3.5f;
		}
		else
		{
			m_menu.cellWidth = Screen.width / 2.5f;
		}

		// Without a ZoneManager no chapters are generated and the index comes back unchanged.
		ZoneManager zoneManager = Game.Acquire<ZoneManager>();
		if (zoneManager != null)
		{
			List<ZoneManager.SceneEntry> levels = zoneManager.Levels;
			SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
			List<string> unlockedChapters = saveLoadManager.GetUnlockedChapterIds();
			int latestIndex = saveLoadManager.GetLatestChapterUnlockedIndex(unlockedChapters);
			string latest = null;
			if (unlockedChapters.Count > 0)
			{
				latest = unlockedChapters[latestIndex];
			}
			int initialSelection = 0;
			int shownCount = 0;

			// Only levels flagged for chapter select are considered, and ids are compared as
			// strings.
			for (int i = 0; i < levels.Count; i++)
			{
				ZoneManager.SceneEntry level = levels[i];
				if (!level.m_chapterSelect)
				{
					continue;
				}

				string unlocked = null;
				foreach (string chapterId in unlockedChapters)
				{
					string levelId = level.m_id.ToString();
					if (chapterId == levelId)
					{
						unlocked = chapterId;
						break;
					}
				}

				MenuOption option = new MenuOption();
				option.m_type = MenuOptionAction.LoadChapter;
				// Chapters that are not unlocked, not always unlocked and not force-unlocked get
				// no button and no entry in either list, so they are not shown.
				if (string.IsNullOrEmpty(unlocked) && !levels[i].m_alwaysUnlocked && !BELVONIATestingSettings.ForceUnlockAllChapters())
				{
					option.m_nameKey = "UI.InsightMenu.Locked";
					option.m_name = "UI.InsightMenu.Locked";
				}
				else
				{
					option.m_nameKey = level.m_title;
					option.m_name = level.m_title;
					// Initial selection counts only shown chapters: with A, B and C shown and B
					// latest, it is 1. With nothing unlocked, latest and unlocked are both null,
					// so each shown level matches and the last one wins.
					if (unlocked == latest)
					{
						initialSelection = shownCount;
					}
					shownCount++;

					MenuButton button = CreateMenuButton(index++, option, true, false);
					button.m_menuAction = MenuOptionAction.LoadChapters;
					button.SetTexture(level.m_thumb);
					button.m_menuData = level.m_index;

					MenuList.MenuListOption listOption = new MenuList.MenuListOption();
					listOption.m_levelIndex = level.m_index;
					// A chapter shown only through being always unlocked or forced, with no unlock
					// record, looks locked and does nothing unless it is the first level.
					if (string.IsNullOrEmpty(unlocked) && i != 0)
					{
						button.SetLocked(true);
						listOption.m_title = level.m_title;
						button.m_menuAction = MenuOptionAction.Nothing;
					}
					button.m_menuListOption = listOption;
					options.Add(option);
					m_menuOptionsDisplayed.Add(option);
				}
			}

			MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();
			if (localization != null)
			{
				m_menuTitlePrefab.text = localization.GetString("UI.ChapterSelect");
			}
			m_menuOptions = options.ToArray();
			m_initialButtonSelection = initialSelection;
		}
		return index;
	}

	private MenuButton CreateMenuButton(int i, MenuOption item, bool horz = false, bool top = false)
	{
		SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
		// Every filter returns before anything is instantiated, so a skipped option leaves m_items
		// unchanged.
		if (item.m_enableIfSavegameExists && !saveLoadManager.HasSaveGame() && !BELVONIATestingSettings.ForceUnlockAllChapters())
		{
			return null;
		}
		UIManager uimgr = Game.AcquireComponent<UIManager>();
		if (item.m_isCredits && uimgr.CreditsShowing)
		{
			return null;
		}
		if (!PlayerManager.IsTwoPlayer && item.m_onlyShowIn2PlayerMode)
		{
			return null;
		}
		if (item.m_onlyXboxOne)
		{
			return null;
		}
		if (item.m_hideOnConsole)
		{
			return null;
		}
		if (item.m_showOnPerformanceWarning && !uimgr.PerformanceWarning)
		{
			return null;
		}

		GameObject itemInstance = NGUITools.AddChild(m_menu.gameObject, m_menuButtonPrefab.gameObject);
		itemInstance.name = "MenuOption_" + (i < 10 ? "0" : string.Empty) + i;
		// Added to m_items before its fields are set; the caller records the option only when a
		// button comes back.
		m_items.Add(itemInstance);

		MenuButton button = itemInstance.GetComponent<MenuButton>();
		button.m_label.text = item.m_nameKey;
		button.m_menuData = item.m_levelIndex;
		button.m_menuAction = item.m_type;
		button.m_menuObject = item.m_pushMenu;
		button.m_confirmActionPrefab = item.m_confirmPrefab;
		button.m_insight = item.m_insight;
		button.m_option = item;
		if (item.m_showOnPerformanceWarning && uimgr.PerformanceWarning)
		{
			button.SetNew(true);
		}

		// The localization key is the option's key, or its plain name when the key is empty.
		UILocalize localize = button.GetComponentInChildren<UILocalize>();
		if (localize == null)
		{
			localize = button.gameObject.AddComponent<UILocalize>();
		}
		if (!string.IsNullOrEmpty(item.m_nameKey))
		{
			localize.key = item.m_nameKey;
		}
		else
		{
			localize.key = item.m_name;
		}

		UILabel label = button.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			// Labels draw at depth 100 normally, or at the confirmation layer for dialog buttons.
			label.depth = top ? m_confirmTopButtonLayer : m_topButtonLayer;
		}

		// Computed labels turn localization off so it cannot overwrite them. A fraction of 0.456
		// shows as 45%, because the cast truncates.
		if (item.m_type == MenuOptionAction.AchievementChapters)
		{
			localize.enabled = false;
			float chaptersUnlocked = saveLoadManager.GetTotalChapterPercentageUnlocked();
			label.text = "GAME COMPLETE: " + (int)(chaptersUnlocked * 100f) + "%";
		}
		if (item.m_type == MenuOptionAction.AchievementInsights)
		{
			localize.enabled = false;
			float insightsWatched = saveLoadManager.GetTotalInsightPercentageWatched();
			label.text = "INSIGHTS WATCHED: " + (int)(insightsWatched * 100f) + "%";
		}
		if (item.m_type == MenuOptionAction.TotalPlaytime)
		{
			localize.enabled = false;
			// Play time is saved first so the label includes the current session; 3725.8 seconds
			// shows as "TIME PLAYED: 3725 seconds".
			saveLoadManager.SavePlayTime();
			float playTime = saveLoadManager.GetPlayTime();
			label.text = "TIME PLAYED: " + (int)playTime + " seconds";
		}

		UIWidget widget = itemInstance.GetComponent<UIWidget>();
		widget.SetAnchor(m_menu.gameObject);
		// Vertical menus stretch buttons across the grid's width. Horizontal ones stretch them
		// over its height with width cellWidth minus 100, so 365.7 gives 265.
		if (!horz)
		{
			widget.leftAnchor.relative = 0f;
			widget.leftAnchor.absolute = 0;
			widget.rightAnchor.relative = 1f;
			widget.rightAnchor.absolute = 1;
			widget.UpdateAnchors();
			widget.topAnchor.target = null;
			widget.bottomAnchor.target = null;
			widget.height = (int)m_menu.cellHeight;
		}
		else
		{
			widget.bottomAnchor.relative = 0f;
			widget.bottomAnchor.absolute = 0;
			widget.topAnchor.relative = 1f;
			widget.topAnchor.absolute = 0;
			widget.UpdateAnchors();
			widget.leftAnchor.target = null;
			widget.rightAnchor.target = null;
			widget.width = (int)m_menu.cellWidth - 100;
			widget.height = (int)m_menu.cellHeight;
		}

		if (item.m_checkForNewInsights && saveLoadManager.HasUnviewedInsights())
		{
			button.SetNew(true);
		}
		// These options stay visible but disabled during cinematics, and when no second input
		// device exists.
		if (GameObjectSingleton<GamestateManager>.Instance.CinematicMode && item.m_hideInScrimshaw)
		{
			button.m_disabled = true;
		}
		if (item.m_disabledIfNoPlayer2 && InputSystem.SecondaryInputDevice == null)
		{
			button.m_disabled = true;
		}
		return button;
	}

	private void HandleResetToDefault()
	{
		// Only sound and key-binding settings have a reset-to-default step.
		SoundSettings soundSettings = GetComponent<SoundSettings>();
		if (soundSettings != null)
		{
			soundSettings.ResetToDefault();
		}
		KeyBindingsMenu keyBindings = GetComponent<KeyBindingsMenu>();
		if (keyBindings != null)
		{
			keyBindings.ResetToDefault();
		}
	}

	private void HandlePopMenu()
	{
		// RefreshCurrentMenu's internal pops neither dim the background nor touch settings.
		if (m_internalPop)
		{
			return;
		}
		UIManager uimgr = Game.AcquireComponent<UIManager>();
		// A background brighter than 0.1 is set back to the standard dim value.
		if (uimgr != null && uimgr.m_background.value > 0.1f)
		{
			uimgr.m_background.value = UIManager.StandardDimValue;
		}
		ApplyOrResetSettings();
	}

	/// <summary>
	/// Applies the settings of this menu, or resets them to the current values if changes were rejected.
	/// </summary>
	public void ApplyOrResetSettings()
	{
		// m_applyChanges starts false and only ProcessConfirm's PopMenu branch sets it true. Every
		// other pop resets sound and key bindings to their current values.
		if (m_applyChanges)
		{
			VideoSettings videoSettings = GetComponent<VideoSettings>();
			if (videoSettings != null)
			{
				videoSettings.ApplySettings();
			}
			InputSettings inputSettings = GetComponent<InputSettings>();
			if (inputSettings != null)
			{
				inputSettings.ApplySettings(this);
			}
			InputAdvancedSettings inputAdvancedSettings = GetComponent<InputAdvancedSettings>();
			if (inputAdvancedSettings != null)
			{
				inputAdvancedSettings.ApplySettings(this);
			}
			LanguageSettings languageSettings = GetComponent<LanguageSettings>();
			if (languageSettings != null)
			{
				languageSettings.ApplySettings(this);
			}
			SoundSettings soundSettings = GetComponent<SoundSettings>();
			if (soundSettings != null)
			{
				soundSettings.ApplySettings();
			}
			KeyBindingsMenu keyBindings = GetComponent<KeyBindingsMenu>();
			if (keyBindings != null)
			{
				keyBindings.ApplySettings();
			}
			VideoAdvancedSettings videoAdvancedSettings = GetComponent<VideoAdvancedSettings>();
			if (videoAdvancedSettings != null)
			{
				videoAdvancedSettings.ApplySettings();
			}
		}
		else
		{
			SoundSettings soundSettings = GetComponent<SoundSettings>();
			if (soundSettings != null)
			{
				soundSettings.ResetToCurrent();
			}
			KeyBindingsMenu keyBindings = GetComponent<KeyBindingsMenu>();
			if (keyBindings != null)
			{
				keyBindings.ResetToCurrent();
			}
		}
	}

	/// <summary>
	/// Rebuilds the current submenu by popping it and selecting it again from its parent.
	/// </summary>
	public static void RefreshCurrentMenu()
	{
		// Pops the top submenu silently with settings untouched, then runs the parent's current
		// selection again. If that is the push option, this builds a fresh copy of the submenu.
		if (m_menuStack.Count >= 1)
		{
			m_internalPop = true;
			MenuPanel parent = m_menuStack.Peek();
			parent.m_onTop.PopMenu(true);
			parent.OnMenuItemSelected();
			m_internalPop = false;
		}
	}

	/// <summary>
	/// Passing false leaves the current panel as it is.
	/// </summary>
	public void SetCurrent(bool current)
	{
		if (current)
		{
			m_currentPanel = this;
		}
	}

	public static bool IsShowingAnyPanel()
	{
		return m_currentPanel != null;
	}

	public static void PushSpecialMenu(GameObject obj)
	{
		// Requires a current panel. PushMenu then reads that panel's selected option for the
		// player-2 flag.
		MenuPanel panel = obj.GetComponent<MenuPanel>();
		if (panel == null)
		{
			Logging.LogError("MenuPanel object was null when pushing special menu");
			return;
		}
		m_currentPanel.PushMenu(panel);
	}

	public static bool CanProfileSignIn()
	{
		// Sign-in is refused only while the submenu pushed from the top of the stack is full
		// screen.
		if (m_menuStack.Count >= 1)
		{
			MenuPanel parent = m_menuStack.Peek();
			if (parent == null || parent.m_onTop == null)
			{
				return true;
			}
			bool fullScreen = parent.m_onTop.m_fullScreen;
			return !fullScreen;
		}
		return true;
	}

	public bool HasInsightPlaying()
	{
		if (m_currInsight != null && m_currVideo != null && m_currInsight.IsShowing)
		{
			return true;
		}
		return false;
	}

	public static void CloseCurrentInsight()
	{
		// Goes through the cooldown, so a close right after a video starts is ignored.
		if (m_currentPanel != null && m_currentPanel.HasInsightPlaying())
		{
			m_currentPanel.CloseInsight(false);
		}
	}

	/// <summary>
	/// Private flag to keep input from being captured before the menu is ready.
	/// </summary>
	private bool m_acceptInput = true;

    /// <summary>
    /// Depths given to button labels. The confirmation layer sits far above normal menus, and each
    /// panel instance starts its own counter at this value.
    /// </summary>
    private int m_topButtonLayer = 100;
    private int m_confirmTopButtonLayer = 50000000;

	/// <summary>
	/// Button index that should be initially selected.
	/// </summary>
	private int m_initialButtonSelection = 0;

	/// <summary>
	/// Top anchor override used when this menu is pushed (ignored unless positive).
	/// </summary>
	public float m_overrideTopAnchor = -1.0f;

	/// <summary>
	/// Handler for after the pause menu has been recreated.  
	/// Used for controlling level selections, etc once they're guaranteed
	/// </summary>
	public event MenuReadyHandler MenuReady;

	/// <summary>
	/// Block input if level error;
	/// </summary>
	public static bool m_blockInputDueToError = false;

	/// <summary>
	/// Chooses between applying and resetting settings in ApplyOrResetSettings.
	/// </summary>
	private bool m_applyChanges;

	public bool m_isMenuPlayer2 = false;

	/// <summary>
	/// Authored index of the last PopMenu option, or 0 when there is none.
	/// </summary>
	private int m_returnIndex;

	/// <summary>
	/// Indicator that we are auto-popping submenus.  This is because RefreshCurrentMenu was called, e.g. when we're applying controls.
	/// </summary>
	private static bool m_internalPop = false;

	/// <summary>
	/// Determines whether or not a menu is the top menu we are showing
	/// </summary>
	/// <returns><c>true</c> if p is top panel; otherwise, <c>false</c>.</returns>
	/// <param name="p">P.</param>
	public static bool IsTopPanel(MenuPanel p)
	{
		// Compares against the panel last set by Show or SetCurrent.
		return p == m_currentPanel;
	}
}
