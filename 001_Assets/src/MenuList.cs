/*
 * Implements a one-line carousel selector. A Populate method builds the MenuListOption entries,
 * each entry becomes a child of m_grid cloned from m_selectionPrefab, and only the entry at
 * m_index is visible. Populate stores the row height and type, fills m_selectionOptions, then
 * calls Init, which destroys earlier children and rebuilds m_options in the same order, so
 * m_options[i] shows m_selectionOptions[i]. LeftSelection and RightSelection animate to the
 * neighbouring entry with wrap-around and notify parents by message. SetSelectedIndex jumps
 * without animation, and Selected returns the current entry for callers to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuList : MenuWidget {

    [System.Serializable]
    public class MenuListOption
    {
        /// <summary>
        /// Set by Selected to the entry's position when it is read; not set by the Populate
        /// methods.
        /// </summary>
        public int m_index;
        public string m_title;
        /// <summary>
        /// Localization key given to the row's UILocalize, if the prefab has one; m_title is the
        /// text used otherwise.
        /// </summary>
        public string m_titleKey;
        public string m_texture;
        public Insight.InsightEntry m_insight;
        public int m_levelIndex;
        public int m_checkpointIndex;
        /// <summary>
        /// Per-entry flag set by the Populate methods for callers to read through Selected. It is
        /// usually on the first entry, but on the second for the inverted-axis list and on every
        /// real resolution.
        /// </summary>
        public bool m_yes;
        /// <summary>
        /// Filled in by Init with the label created for this entry.
        /// </summary>
        public UILabel m_label;
        /// <summary>
        /// Carries the source object for callers, such as the Language or SaveGame behind the
        /// entry.
        /// </summary>
        public System.Object m_dataObject;
    }
    public enum MenuListAction
    {
        ScreenResolution,
        Chapters,
        SaveGames,
        Insights,
        YesNo,
        OnOff,
        Languages,
        PlayerMode,
        VSync,
        Quality,
        ControlType,
        InvertedOptions,
        KeyBinding,
        HighLow,
        Shadows,
        VideoPreset

    }
    public UILabel m_title;
    public Color   m_activeColor = new Color(1f, 1f, 1f, 1f);
    public UIGrid m_grid;
    public MenuListAction m_type;
    public MenuPanel.MenuOption m_option;
    public MenuListOption[] m_selectionOptions;
    public UIWidget m_selectionPrefab;
    public UILabel[] m_selectionArrows;
    /// <summary>
    /// Position of the visible entry in both m_selectionOptions and m_options; must stay within
    /// range for Init, the selection methods and Selected.
    /// </summary>
    public int m_index;

    /// <summary>
    /// Widgets created by Init, parallel to m_selectionOptions.
    /// </summary>
    private List<UIWidget> m_options = new List<UIWidget>();
    /// <summary>
    /// Row height taken from Populate and applied to each widget in Init.
    /// </summary>
    private float m_height;
    /// <summary>
    /// Set once by the first Update and never cleared here.
    /// </summary>
    private bool m_init;
    private bool m_disabled;
	
	// Public methods
    public void Init()
    {
        // Removes widgets from any earlier population, so Init can run again after a new Populate.
        Clear();
        UIManager ui = Game.AcquireComponent<UIManager>();
        m_title.bitmapFont = ui.m_fontUISmall;

        for (int i = 0; i < m_selectionOptions.Length; i++)
        {
            // One child per option, in option order. The prefab must carry a MenuListSelection
            // component, because the level index is copied onto it without a null check.
            GameObject go = NGUITools.AddChild(m_grid.gameObject, m_selectionPrefab.gameObject);
            go.name = "SelectionOption_" + i;
            go.SetActive(true);

            UILabel l = go.GetComponentInChildren<UILabel>();
            if (l != null)
            {
                l.text = m_selectionOptions[i].m_title;
                m_selectionOptions[i].m_label = l;
            }

            MenuListSelection sel = go.GetComponent<MenuListSelection>();
            sel.m_levelIndex = m_selectionOptions[i].m_levelIndex;

            UILocalize localize = go.GetComponentInChildren<UILocalize>();
            if(localize != null)
            {
                localize.key = m_selectionOptions[i].m_titleKey;
            }

            UIWidget w = go.GetComponent<UIWidget>();
            // Each row starts invisible; only the entry at m_index is made visible below.
            w.alpha = 0f;
            w.height = (int)m_height;
            m_options.Add(w);
        }

        // turn off the arrows if there's just the one option
        if (m_selectionOptions.Length < 2)
        {
            // With zero or one entry there is nothing to cycle through, so both arrows are hidden.
            // m_selectionArrows must hold at least two labels.
            for (int i = 0; i < 2; i++)
            {
                m_selectionArrows[i].gameObject.SetActive(false);
            }
        }

        // The true argument includes inactive children, so hidden rows and arrows also get the
        // small font.
        UILabel[] labels = GetComponentsInChildren<UILabel>(true);
        foreach (UILabel l in labels)
        {
            l.bitmapFont = ui.m_fontUISmall;
        }

        if (m_options.Count > 0)
        {
            // m_index must already be valid for the new list, which is why most Populate methods
            // reset it to 0 before calling Init.
            m_options[m_index].alpha = 1f;
            m_options[m_index].transform.localPosition = new Vector3(0, 0, 0);
        }

        UIPanel panel = GetComponentInChildren<UIPanel>();
        if (panel != null)
        {
            panel.depth = 1;
        }

        UIPanel frame = m_grid.transform.parent.GetComponent<UIPanel>();
        if (frame != null)
        {
            // Each grid cell is one frame-panel wide, so Left/RightSelection slide entries exactly
            // one frame width.
            m_grid.cellWidth = frame.width;
        }

        m_grid.Reposition();
        // Resets colours and label effects to the un-hovered state after the rebuild.
        OnHover(false);
    }

    void Update()
    {
        if (!m_init)
        {
            // Widens every row to the parent panel's width on the first frame. Rows created by a
            // later Init are not widened here, because m_init stays true.
            UIPanel panel = m_grid.transform.parent.GetComponent<UIPanel>();

            for (int l = m_grid.transform.childCount, i = 0; i < l; i++)
            {
                Transform child = m_grid.transform.GetChild(i);
                UIWidget w = child.GetComponent<UIWidget>();
                w.width = (int)panel.width;
            }
            m_init = true;
        }
    }
	
	// Private methods
	private void		Clear()
	{
        // The child count is fixed before the loop starts, and index 0 is read on every pass.
        for (int l = m_grid.transform.childCount, i = 0, end = l; i < end; ++i)
		{
            Transform child = m_grid.transform.GetChild(0);
			NGUITools.Destroy(child.gameObject);
		}
        m_options.Clear();
	}

    public void OnHover(bool on)
    {
		TweenColor[] colors = GetComponentsInChildren<TweenColor>();
		foreach(TweenColor c in colors)
		{
            // Enabled lists tween from white to m_activeColor on hover and stay white off hover;
            // disabled lists use grey.
            if (!m_disabled)
            {
                if (on)
                {
                    c.to = m_activeColor;
                    c.from = Color.white;
                }
                else
                {
                    c.to = Color.white;
                    c.from = Color.white;
                }
            }
            else
            {
                c.to = new Color(0.3f, 0.3f, 0.3f, 1f);
                c.from = Color.gray;
            }
            if (on)
            {
                c.GetComponent<TweenColor>().PlayForward();
            }
            else
            {
                c.GetComponent<TweenColor>().PlayReverse();
            }
		}

        // The label shadow is shown only when hovered and enabled.
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            if (on && !m_disabled)
            {
                label.effectStyle = UILabel.Effect.Shadow;
                label.effectDistance = new Vector2(1, 1);
                label.effectColor = Color.white;
            }
            else
            {
                label.effectStyle = UILabel.Effect.None;
            }
        }
    }

    public void Disable(bool d)
    {
        // Only affects later calls: LeftSelection and RightSelection become no-ops, and OnHover
        // switches to grey. Nothing already shown changes.
        m_disabled = d;
    }

    public void LeftSelection()
    {
        // Returns early when disabled or with fewer than two entries, so no sound, animation or
        // message is produced.
        if (m_disabled || m_selectionOptions.Length < 2)
        {
            return;
        }

        // play sound
        AudioController.Play("SFX_Menu_Slider");

        // hide the old one
        UIWidget outgoing = m_options[m_index].GetComponent<UIWidget>();
        // The current entry fades 1 to 0 and slides one cell width to the right of its current
        // world x. ResetToBeginning restarts each tween from its new start value.
        TweenAlpha oldAlpha = (TweenAlpha)outgoing.GetComponent<TweenAlpha>();
        oldAlpha.from = 1f;
        oldAlpha.to = 0f;
        oldAlpha.ResetToBeginning();
        oldAlpha.PlayForward();
        TweenPosition oldPos = (TweenPosition)outgoing.GetComponent<TweenPosition>();
        oldPos.from = new Vector3(outgoing.transform.position.x, 0);
        oldPos.to = new Vector3(outgoing.transform.position.x + m_grid.cellWidth, 0);
        oldPos.ResetToBeginning();
        oldPos.PlayForward();

        // show the new one
        m_index--;
        // Wraps around: with 3 entries and m_index 0, it becomes -1, then 2.
        if(m_index < 0){ m_index = m_options.Count - 1; }
        UIWidget incoming = m_options[m_index].GetComponent<UIWidget>();
        TweenAlpha newAlpha = (TweenAlpha)incoming.GetComponent<TweenAlpha>();
        newAlpha.from = 0f;
        newAlpha.to = 1f;
        newAlpha.ResetToBeginning();
        newAlpha.PlayForward();
        TweenPosition newPos = (TweenPosition)incoming.GetComponent<TweenPosition>();
        // The incoming entry starts one cell to the left of where the outgoing one is and slides
        // into that spot, so the two move rightward together.
        newPos.from = new Vector3(outgoing.transform.position.x - m_grid.cellWidth, 0);
        newPos.to = new Vector3(outgoing.transform.position.x, 0);
        newPos.ResetToBeginning();
        newPos.PlayForward();

        // Parents receive the list itself. DontRequireReceiver means nothing fails if no ancestor
        // handles the message.
        SendMessageUpwards("OnListLeftSelection", this, SendMessageOptions.DontRequireReceiver);
    }

    public void RightSelection()
    {
        if (m_disabled || m_selectionOptions.Length < 2)
        {
            return;
        }

        // play sound
        AudioController.Play("SFX_Menu_Slider");

        // hide the old one
        UIWidget outgoing = m_options[m_index].GetComponent<UIWidget>();
        // Mirror of LeftSelection: the current entry fades out while sliding one cell to the left.
        TweenAlpha oldAlpha = (TweenAlpha)outgoing.GetComponent<TweenAlpha>();
        oldAlpha.from = 1f;
        oldAlpha.to = 0f;
        oldAlpha.ResetToBeginning();
        oldAlpha.PlayForward();
        TweenPosition oldPos = (TweenPosition)outgoing.GetComponent<TweenPosition>();
        oldPos.from = new Vector3(outgoing.transform.position.x, 0);
        oldPos.to = new Vector3(outgoing.transform.position.x - m_grid.cellWidth, 0);
        oldPos.ResetToBeginning();
        oldPos.PlayForward();

        // show the new one
        m_index++;
        // Wraps around: with 3 entries and m_index 2, it becomes 3, then 0.
        if(m_index >= m_options.Count) { m_index = 0; }
        UIWidget incoming = m_options[m_index].GetComponent<UIWidget>();
        TweenAlpha newAlpha = (TweenAlpha)incoming.GetComponent<TweenAlpha>();
        newAlpha.from = 0f;
        newAlpha.to = 1f;
        newAlpha.ResetToBeginning();
        newAlpha.PlayForward();
        TweenPosition newPos = (TweenPosition)incoming.GetComponent<TweenPosition>();
        // The incoming entry starts one cell to the right and slides into the outgoing entry's
        // spot.
        newPos.from = new Vector3(outgoing.transform.position.x + m_grid.cellWidth, 0);
        newPos.to = new Vector3(outgoing.transform.position.x, 0);
        newPos.ResetToBeginning();
        newPos.PlayForward();

        // Same notification as LeftSelection under a different message name; no sound or message
        // comes from SetSelectedIndex.
        SendMessageUpwards("OnListRightSelection", this, SendMessageOptions.DontRequireReceiver);
    }

    public void SetSelectedIndex(int index)
    {
        // Indexes past the end fall back to the first entry.
        if (index >= m_options.Count)
        {
            index = 0;
        }

        // hide the old one
        UIWidget outgoing = m_options[m_index].GetComponent<UIWidget>();
        TweenAlpha oldAlpha = (TweenAlpha)outgoing.GetComponent<TweenAlpha>();
        // Equal from and to values make these tweens a jump: the old entry goes straight to
        // invisible and is parked one cell to the left.
        oldAlpha.from = 0f;
        oldAlpha.to = 0f;
        oldAlpha.ResetToBeginning();
        oldAlpha.PlayForward();
        TweenPosition oldPos = (TweenPosition)outgoing.GetComponent<TweenPosition>();
        oldPos.from = new Vector3(outgoing.transform.position.x - m_grid.cellWidth, 0);
        oldPos.to = new Vector3(outgoing.transform.position.x - m_grid.cellWidth, 0);
        oldPos.ResetToBeginning();
        oldPos.PlayForward();

        // show the new one
        m_index = index;
        // If index equals the old m_index, these are the same components as above and these
        // settings are applied last. After Init sets m_index to 0, SetSelectedIndex(0) therefore
        // keeps entry 0 visible.
        UIWidget incoming = m_options[m_index].GetComponent<UIWidget>();
        TweenAlpha newAlpha = (TweenAlpha)incoming.GetComponent<TweenAlpha>();
        newAlpha.from = 1f;
        newAlpha.to = 1f;
        newAlpha.ResetToBeginning();
        newAlpha.PlayForward();
        TweenPosition newPos = (TweenPosition)incoming.GetComponent<TweenPosition>();
        newPos.from = new Vector3(incoming.transform.position.x, 0);
        newPos.to = new Vector3(incoming.transform.position.x, 0);
        newPos.ResetToBeginning();
        newPos.PlayForward();
    }

    public void Populate(MenuListAction action, float height)
    {
        // Stored before populating because Init, called from each Populate method, reads m_height.
        m_height = height;
        m_type = action;
        switch (action)
        {
            case MenuListAction.Chapters:
                PopulateChapters();
                break;
            case MenuListAction.Insights:
                PopulateInsights();
                break;
            case MenuListAction.ScreenResolution:
                PopulateResolutions();
                break;
            case MenuListAction.OnOff:
                PopulateOnOff();
                break;
            case MenuListAction.YesNo:
                PopulateYesNo();
                break;
            case MenuListAction.Languages:
                PopulateLanguages();
                break;
            case MenuListAction.SaveGames:
                PopulateSaveGames();
                break;
            case MenuListAction.PlayerMode:
                PopulatePlayerMode();
                break;
            case MenuListAction.VSync:
                PopulateVSync();
                break;
            case MenuListAction.Quality:
                PopulateQuality();
                break;
            case MenuListAction.ControlType:
                PopulateControlTypes();
                break;
            case MenuListAction.InvertedOptions:
                PopulateInvertAxis();
                break;
            case MenuListAction.KeyBinding:
                PopulateKeyBinding();
                break;
            case MenuListAction.HighLow:
                PopulateHighLow();
                break;
            case MenuListAction.Shadows:
                PopulatShadows();
                break;
            case MenuListAction.VideoPreset:
                PopulateVideoPreset();
                break;
        }
    }

	private void PopulateChapters()
    {
        ZoneManager zm = Game.Acquire<ZoneManager>();
        if (zm != null)
        {
            // If no ZoneManager is found, m_selectionOptions keeps its previous contents and Init
            // rebuilds those. m_index is not reset here either.
            List<ZoneManager.SceneEntry> chapters =  zm.Levels;

            m_selectionOptions = new MenuListOption[chapters.Count];
            int i = 0;
            foreach (ZoneManager.SceneEntry chapter in chapters)
            {
                MenuListOption opt = new MenuListOption();
                // Only the level index and title are set. Init copies the level index onto the
                // row's MenuListSelection.
                opt.m_levelIndex = chapter.m_index;
                opt.m_title = chapter.m_title;
                m_selectionOptions[i++] = opt;
            }
        }

        Init();
    }

    private void PopulateInsights()
    {
        List<Insight.InsightEntry> insights = Insight.Insights;

        m_selectionOptions = new MenuListOption[insights.Count];
        int i = 0;
        foreach (Insight.InsightEntry insight in insights)
        {
            MenuListOption opt = new MenuListOption();
            // Entries carry only the insight; no title or key is set here.
            opt.m_insight = insight;
            m_selectionOptions[i++] = opt;
        }

        m_index = 0;
        Init();
    }

	private void PopulateResolutions()
    {
        Resolution[] resolutions = BELVONIADeviceCapabilities.GetScreenResolutions();
        Resolution current = Screen.currentResolution;

        // The array is at least 2 long, so a single resolution still gives the carousel two
        // entries.
        int size = resolutions.Length < 2 ? 2 : resolutions.Length;
        m_selectionOptions = new MenuListOption[size];
        int index = 0;
        for (int i = 0; i < resolutions.Length; i++)
        {
            MenuListOption opt = new MenuListOption();
            opt.m_title = resolutions[i].width + "x" + resolutions[i].height;
            opt.m_yes = true;
            m_selectionOptions[i] = opt;

            // Remembers the entry matching the current screen size; with no match, the first entry
            // is selected.
            if (current.width == resolutions[i].width && current.height == resolutions[i].height)
            {
                index = i;
            }
        }

        // just in case there isn't multiple resolutions to select, duplicate the only one, so the selector doesn't get confused
        if (m_selectionOptions.Length == 2 && resolutions.Length == 1)
        {
            // The copy has m_yes left false, unlike the real resolution entries.
            MenuListOption opt = new MenuListOption();
            opt.m_title = m_selectionOptions[0].m_title;
            m_selectionOptions[1] = opt;
        }

        // Reset before Init so the first row is valid, then SetSelectedIndex jumps to the current
        // resolution.
        m_index = 0;
        Init();
        SetSelectedIndex(index);
    }

    private void PopulateLanguages()
    {
        MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();

        List<MIVIRO.Language> languages = localization.GetAvailableLanguages();
        m_selectionOptions = new MenuListOption[languages.Count];
        int i = 0;
        int index = 0;
        foreach (MIVIRO.Language language in languages)
        {
            MenuListOption opt = new MenuListOption();

            opt.m_title = language.m_name.ToUpper();
            opt.m_titleKey = language.m_key;
            opt.m_dataObject = language;
            // The current language is matched by long code; the selection then jumps to it after
            // Init.
            if (language.m_longcode == localization.CurrentLanguage)
            {
                Logging.Log("Current language is: " + language.m_name);
                index = i;
            }

            m_selectionOptions[i++] = opt;
        }

        m_index = 0;
        Init();
        SetSelectedIndex(index);
    }

	private void PopulateYesNo()
    {
        m_selectionOptions = new MenuListOption[2];

        // Yes
        MenuListOption opt = new MenuListOption();
        opt.m_yes = true;
        opt.m_title = "Yes";
        opt.m_titleKey = "UI.Yes";
        m_selectionOptions[0] = opt;

        // No
        opt = new MenuListOption();
        opt.m_title = "No";
        opt.m_titleKey = "UI.No";
        m_selectionOptions[1] = opt;

        m_index = 0;
        Init();
    }    

	private void PopulateOnOff()
    {
        m_selectionOptions = new MenuListOption[2];

        // On
        MenuListOption opt = new MenuListOption();
        opt.m_title = "On";
        opt.m_titleKey = "UI.On";
        opt.m_yes = true;
        m_selectionOptions[0] = opt;

        // Off
        opt = new MenuListOption();
        opt.m_title = "Off";
        opt.m_titleKey = "UI.Off";
        m_selectionOptions[1] = opt;

        m_index = 0;
        Init();
    }

    private void PopulateSaveGames()
    {
        SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>() as SaveLoadManager;
        // Each entry keeps its SaveGame in m_dataObject. With no saves the list is empty, both
        // arrows are hidden and Selected would index out of range.
        List<SaveGame> games = slm.GetSavedGames();
        m_selectionOptions = new MenuListOption[games.Count];
        int i = 0;
        foreach (SaveGame game in games)
        {
            MenuListOption opt = new MenuListOption();
            opt.m_title = game.m_name.ToUpper();
            opt.m_dataObject = game;
            m_selectionOptions[i++] = opt;
        }

        m_index = 0;

        Init();
    }

    private void PopulatePlayerMode()
    {
        m_selectionOptions = new MenuListOption[2];

        // SOLO
        MenuListOption opt = new MenuListOption();
        opt.m_title = "SOLO";
        opt.m_titleKey = "UI.Options.GameMode.SinglePlayer";
        opt.m_yes = true;
        m_selectionOptions[0] = opt;

        // COOP
        opt = new MenuListOption();
        opt.m_title = "COOP";
        opt.m_titleKey = "UI.Options.GameMode.Coop";
        m_selectionOptions[1] = opt;

        m_index = 0;
        Init();
    }

    private void PopulateVSync()
    {
        m_selectionOptions = new MenuListOption[3];

        // Off
        MenuListOption opt = new MenuListOption();
        // Here and in the lists below, the title is the key string itself, and it is replaced only
        // if the row's UILocalize resolves the key.
        opt.m_title = "UI.Off";
        opt.m_titleKey = "UI.Off";
        opt.m_yes = true;
        m_selectionOptions[0] = opt;

        // Full
        opt = new MenuListOption();
        opt.m_title = "UI.VideoSettings.Vsync.Full";
        opt.m_titleKey = "UI.VideoSettings.Vsync.Full";
        m_selectionOptions[1] = opt;

        // Half
        opt = new MenuListOption();
        opt.m_title = "UI.VideoSettings.Vsync.Half";
        opt.m_titleKey = "UI.VideoSettings.Vsync.Half";
        m_selectionOptions[2] = opt;

        m_index = 0;
        Init();
    }

	private void PopulateQuality()
	{
		m_selectionOptions = new MenuListOption[2];
		
		// Low
		MenuListOption opt = new MenuListOption();
		opt.m_title = "UI.VideoSettings.Quality.Low";
		opt.m_titleKey = "UI.VideoSettings.Quality.Low";
		opt.m_yes = true;
		m_selectionOptions[0] = opt;
		
		// High
		opt = new MenuListOption();
		opt.m_title = "UI.VideoSettings.Quality.High";
		opt.m_titleKey = "UI.VideoSettings.Quality.High";
		m_selectionOptions[1] = opt;
	
		m_index = 0;
		Init();
	}

    private void PopulateControlTypes()
    {
        m_selectionOptions = new MenuListOption[2];
        // Keyboard/Mouse
        MenuListOption opt = new MenuListOption();
        opt.m_title = "UI.PC.InputSettings.KeyboardMouse";
        opt.m_titleKey = "UI.PC.InputSettings.KeyboardMouse";
        opt.m_yes = true;
        m_selectionOptions[0] = opt;

        // Gamepad
        opt = new MenuListOption();
        opt.m_title = "UI.PC.InputSettings.Gamepad";
        opt.m_titleKey = "UI.PC.InputSettings.Gamepad";
        m_selectionOptions[1] = opt;

        m_index = 0;
        Init();
    }

    private void PopulateInvertAxis()
    {
        m_selectionOptions = new MenuListOption[2];

        // Normal
        MenuListOption opt = new MenuListOption();
        opt.m_title = "UI.PC.InputSettings.Normal";
        opt.m_titleKey = "UI.PC.InputSettings.Normal";
        m_selectionOptions[0] = opt;

        // Inverted
        opt = new MenuListOption();
        opt.m_title = "UI.PC.InputSettings.Inverted";
        opt.m_titleKey = "UI.PC.InputSettings.Inverted";
        // Unlike the other two-way lists, the flag marks the second entry, Inverted.
        opt.m_yes= true;
        m_selectionOptions[1] = opt;

        m_index = 0;
        Init();
    }

    private void PopulateKeyBinding()
    {
        // A single entry, so Init hides the arrows and the selection methods return early.
        m_selectionOptions = new MenuListOption[1];
        MenuListOption opt = new MenuListOption();
        opt.m_title = "W";
        opt.m_titleKey = "W";
        m_selectionOptions[0] = opt;

        m_index = 0;
        Init();
    }

    private void PopulateHighLow()
    {
        m_selectionOptions = new MenuListOption[2];

        // High
        MenuListOption opt = new MenuListOption();
        opt.m_title = "High";
        opt.m_titleKey = "UI.High";
        opt.m_yes = true;
        m_selectionOptions[0] = opt;

        // Low
        opt = new MenuListOption();
        opt.m_title = "Low";
        opt.m_titleKey = "UI.Low";
        m_selectionOptions[1] = opt;

        m_index = 0;
        Init();
    }

    private void PopulatShadows()
    {
        m_selectionOptions = new MenuListOption[3];

        // Soft
        MenuListOption opt = new MenuListOption();
        opt.m_title = "Soft";
        opt.m_titleKey = "UI.Shadow.Soft";
        opt.m_yes = true;
        m_selectionOptions[0] = opt;

        // Hard
        opt = new MenuListOption();
        opt.m_title = "Hard";
        opt.m_titleKey = "UI.Shadow.Hard";
        m_selectionOptions[1] = opt;

        // Off
        opt = new MenuListOption();
        opt.m_title = "Off";
        opt.m_titleKey = "UI.Off";
        m_selectionOptions[2] = opt;

        m_index = 0;
        Init();
    }

    private void PopulateVideoPreset()
    {
        m_selectionOptions = new MenuListOption[3];

        // Quality
        MenuListOption opt = new MenuListOption();
        opt.m_title = "Quality";
        opt.m_titleKey = "UI.Preset.Quality";
        opt.m_yes = true;
        m_selectionOptions[0] = opt;

        // Performance
        opt = new MenuListOption();
        opt.m_title = "Performance";
        opt.m_titleKey = "UI.Preset.Performance";
        m_selectionOptions[1] = opt;

        // Custom
        opt = new MenuListOption();
        opt.m_title = "Custom";
        opt.m_titleKey = "UI.Preset.Custom";
        m_selectionOptions[2] = opt;

        m_index = 0;
        Init();
    }
        

    public MenuListOption Selected
    {
        get
        {            
            // Writes the position into the entry so a caller holding only the option knows its
            // index. Indexing throws if m_index is out of range, including on an empty list.
            m_selectionOptions[m_index].m_index = m_index;
            return m_selectionOptions[m_index];
        }
    }
}
