/*
 * Runs the game's NGUI layer: title, pause, player-2, insight and credits menus, the loading
 * screen, tooltips, the co-op popup, the saving icon, the cinematic skip prompt and the
 * profile-access overlay. Scene loads run through game events. OnSceneLoadCommence shows the
 * loading screen and starts the dot pulse, OnSceneLoadComplete calls PauseLoading to nearly freeze
 * time and wait for a confirm press, LateUpdate then calls ZoneManager.LaunchScene, and
 * OnZoneReady hides the screen and restores time. LateUpdate handles each frame: it polls console
 * variables and device input, and its early returns decide which UI state owns the frame. Menu
 * visibility follows GamestateManager's paused state, while m_pauseMenuShowing, m_insightsShowing
 * and m_coopPopupIsShowing keep a menu from being built twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MIVIRO;
using UnityEngine;

/// <summary>
/// Implements ISystemNotifyReceiver so OnSystemNotification receives language, framerate and
/// performance notices once Start subscribes it. Most public fields are Inspector references to
/// NGUI widgets, labels and tweens under this object.
/// </summary>
public class UIManager : MonoBehaviour, ISystemNotifyReceiver
{
    /// <summary>
    /// Widgets of the in-game watch-insight prompt and its call-to-action tooltip. The glyph
    /// backgrounds are shown only for mouse-and-keyboard devices, where the glyph text becomes a
    /// key name instead of a platform glyph.
    /// </summary>
    public UIWidget m_insightIcon;
    public UIWidget m_insightIconLoading;
    public UILabel m_insightIconTitle;
    public UILabel m_insightIconGlyphText;
    public UITexture m_insightIconGlyphBkgd;
    public TweenAlpha m_insightTooltip;
    public UITexture m_insightTexture;
    public UILabel m_insightAction;
    public UILabel m_insightLoadingText;
    public UILabel m_insightNewText;
    public UILabel m_insightNewGlyphText;
    public UITexture m_insightNewGlyphBkgd;
    /// <summary>
    /// Prefab cloned under m_root by PlayVideo for each insight movie.
    /// </summary>
    public VideoPlayback m_inightVideo;
    public TweenAlpha m_background;
    /// <summary>
    /// Tooltip panel filled by ShowTooltip. The L, R and C textures and labels are key-glyph slots,
    /// used only when the device is a mouse and keyboard.
    /// </summary>
    public TweenAlpha m_tooltip;
    public UILabel m_tooltipTextMouseKey;
    public UILabel m_tooltipTextGamepad;
    public UILabel m_tooltipBtnCText;
    public UILabel m_tooltipBtnLText;
    public UILabel m_tooltipBtnRText;
    public UITexture m_tooltipBtnC;
    public UITexture m_tooltipBtnL;
    public UITexture m_tooltipBtnR;

    /// <summary>
    /// Records that a tooltip was requested, so ShowPauseMenu can fade it out and HidePauseMenu can
    /// fade it back in.
    /// </summary>
    private bool m_tooltipIsDisplaying = false;

    public UILabel m_subtitle;
    /// <summary>
    /// Prefabs that ShowPauseMenu chooses between: the player-2 menu, the title menu in the default
    /// zone, and the pause menu elsewhere, each with a demo-build variant.
    /// </summary>
    public MenuPanel m_defaultTitleMenuPrefab;
    public MenuPanel m_defaultDemoTitleMenuPrefab;
    public MenuPanel m_defaultPlayer2MenuPrefab;
    public MenuPanel m_defaultPauseMenuPrefab;
    public MenuPanel m_defaultDemoPauseMenuPrefab;
    public MenuPanel m_insightMenu;
    public MenuPanel m_creditsMenuPrefab;

    /// <summary>
    /// Instance built from one of the prefabs above. onMenuToggle reads its alpha when its fade
    /// tween finishes.
    /// </summary>
    private MenuPanel m_defaultMenu;
    /// <summary>
    /// Set by ShowPauseMenu and cleared by LateUpdate or PauseLoading. It blocks a second
    /// ShowPauseMenu and the insight hotkey.
    /// </summary>
    private bool m_pauseMenuShowing;

    public Transform m_root;
    public UITexture m_savingIcon;
    public UIWidget m_showDeviceInit;
    public UIWidget m_loadingScreen;
    public UIWidget m_loadingInsight;
    public UIWidget m_loadingNoInsight;
    public UILabel m_loadingText;
    /// <summary>
    /// Started by ShowInputInitalization. Once m_initDelay seconds have passed, LateUpdate shows
    /// the input-device prompt.
    /// </summary>
    private Timer m_delayTimer = new TimerReal();
    public float m_initDelay = 5.0f;
    /// <summary>
    /// Runs from ToggleLoadScreen(true) until PauseLoading stops it. While it runs, IsLoading is
    /// true and LateUpdate only pulses the loading dots.
    /// </summary>
    private Timer m_loadTimer = new TimerReal();
    public float m_loadDotsPulseTime = 0.8f;
    private Timer m_loadDotsTimer = new TimerReal();
    public float m_cinematicFadeout = 2.5f; // time to hide UI after the start of "Press B to continue"
    /// <summary>
    /// Started by ShowCinematicSkip and stopped by HideCinematicSkip. IsShowingCinematicSkip also
    /// reads it.
    /// </summary>
    private Timer m_cinematicTimer = new TimerReal();

    public UILabel m_loadingQuoteNoInsight;
    public UILabel m_loadingQuoteInsight;
    public UILabel m_loadingAttr;
    public UILabel m_loadingCaption;
    public UITexture m_loadingImage;
    /// <summary>
    /// PauseLoading clears this in demo builds, so ShowInsights refuses to open while the load
    /// waits for confirmation.
    /// </summary>
    private bool m_allowInsightsOnLoad = true;

    List<Camera> m_cameras = new List<Camera>();

    public TweenAlpha m_coopPopup;
    public UITexture m_coopGlyphBkgd;
    public UILabel m_coopGlyphText;
    private bool m_coopPopupIsShowing;

    private float m_prevTimescale;

    static public bool s_pauseClosePending = false;

    public UIFont m_fontSubtitle;
    public UIFont m_fontUILarge;
    public UIFont m_fontUISmall;

    public Font m_fontTtfSubtitle;
    public Font m_fontTtfUI;

    public float m_loadTime;
    /// <summary>
    /// Counter that only grows. LateUpdate takes it modulo 4 to choose how many dots follow the
    /// loading text.
    /// </summary>
    private int m_loadDots = 0;
    private bool m_loadScreenDisplayed = false;
    /// <summary>
    /// Stays false until ShowInputInitalization(false) runs or a demo build sets it. Until then
    /// LateUpdate will not open the pause menu on its own.
    /// </summary>
    private bool m_inputInit = false;

    private VideoPlayback m_currVideo;

    public GameObject m_avProWindowsMediaSettings;
    public GameObject m_avProQuicktimeSettings;

    /// <summary>
    /// True while the insight menu instance is shown. This is separate from
    /// m_insightComponentsHidden, which HideInsightComponents sets.
    /// </summary>
    private bool m_insightsShowing;
    private GameObject m_insightMenuInstance;

    private CharacterAnimBase[] m_disabledAnimCtrls;

    public UILabel m_watermark;

    private bool m_creditsShowing = false;
    private GameObject m_creditsMenuInstance;
    public GameObject m_creditsContainer;

    public bool CreditsShowing
    {
        get
        {
            return m_creditsShowing;
        }
    }

    /// <summary>
    /// Desired pause-menu state. Each pause press in LateUpdate flips it before CheckPauseMenu acts
    /// on it.
    /// </summary>
    public bool DisplayPauseMenu
    {
        get
        {
            return m_displayPauseMenu;
        }
        set
        {
            m_displayPauseMenu = value;
        }
    }

    /// <summary>
    /// True between a HideInsightComponents call and the ShowInsightComponents call that follows
    /// it.
    /// </summary>
    public bool InsightPlaying
    {
        get
        {
            return m_insightComponentsHidden;
        }
    }

    public bool PerformanceWarning
    {
        get
        {
            return m_performanceWarning;
        }
        set
        {
            m_performanceWarning = value;
        }
    }

    /// <summary>
    /// Relative top anchor for menu panels that are not fullscreen. Their left and right anchors
    /// sit at 0.2 and 0.8 of the parent.
    /// </summary>
    public static float TopRelativeAnchor
    {
        get
        {
            return 0.55f;
        }
    }

    public static float StandardDimValue
    {
        get
        {
            return 0.85f;
        }
    }

    public static float ExtraDimValue
    {
        get
        {
            return 0.975f;
        }
    }

    float m_tooltipAlpha;
    public TweenAlpha m_cinematicSkip;

    public UILabel m_playerSignIn;
    public UILabel m_player1Name;
    public UIWidget m_players;

    private bool m_playerSigninShowing = false;

    /// <summary>
    /// Console variables. The unlock, reset, clear, profile-load and refresh ones are one-shot
    /// triggers that InsightTest or LateUpdate set back to 0 after acting. The watermark, subtitle
    /// and control ones are read as standing settings.
    /// </summary>
    private ConsoleVariable m_unlockAllInsights;
    private ConsoleVariable m_resetAllInsights;
    private ConsoleVariable m_unlockAllChapters;
    private ConsoleVariable m_resetAllChapters;
    private ConsoleVariable m_clearAllSavedData;
    private ConsoleVariable m_showWatermark;
    private ConsoleVariable m_watermarkOverrideText;
    private ConsoleVariable m_profileLoadStart;
    private ConsoleVariable m_profileLoadEnd;
    private ConsoleVariable m_refreshCurrentMenu;
    private ConsoleVariable m_useAltControls;

    private ConsoleVariable m_forceInsightSubtitlesOn;

    // When viewing insights screen, hide all non-essential stuff
    bool m_insightComponentsHidden = false;

    // When an Insight has been unlocked, we give some time for the user to view it before videos start playing
    bool m_insightCallToActionShowing = false;

    bool m_displayPauseMenu;

    public GameObject m_confirmPrefab;
    /// <summary>
    /// Texts passed with m_confirmPrefab to the panel's Confirm call when closing the pause menu
    /// needs confirmation.
    /// </summary>
    public string m_confirmText;
    public string m_confirmText2;
    /// <summary>
    /// While true, CheckPauseMenu clears it and unpauses directly instead of firing a close
    /// request. OnPauseCloseApproved also clears it when it unpauses.
    /// </summary>
    static public bool s_confirmActive;

    // For automated tests that might accidentally show the pause menu
    public static bool DisableShowPauseMenu = false;

    bool m_performanceWarning = false;

    public Texture m_softSaveIcon;
    public Texture m_hardSaveIcon;

    /// <summary>
    /// True from PauseLoading until OnZoneReady. During that span the scene is loaded and the
    /// loading screen waits for a confirm press.
    /// </summary>
    bool m_loadingPaused = false;

    /// <summary>
    /// Static, so the default language and control mapping are applied only once per run, even if a
    /// new UIManager is created.
    /// </summary>
    private static bool m_defaultLanguageSettingsLoaded = false;

    public UITexture m_simpleBlack;

    public UIWidget m_profileLoading;
    public AnimationCurve m_sliderToMouseSensitivity;
    /// <summary>
    /// Set by ForceUserToMainMenu during a load. LateUpdate then launches the pending scene without
    /// input, and OnZoneReady afterwards loads scene index 1.
    /// </summary>
    private bool m_loadRequestCanceled = false;
    /// <summary>
    /// While true, LateUpdate returns right after updating the profile overlay, so no other UI
    /// input is handled, and UICanPause is false.
    /// </summary>
    private bool m_isProfileLoadShowing = false;

    // When loading a level we have to delay the fade up/down of the loading screen
    // so that it doesn't conflict with the scene transition in iOS
    private TimerReal m_hideProfileLoadingTimer = new TimerReal();

    /// <summary>
    /// Seconds between the HideProfileLoadingScreen call and the overlay actually fading out.
    /// </summary>
    private float m_hideProfileLoadingTime = 1f;

    // for ... dots after "accessing profile data"
    private Timer m_profileDotsTimer = new Timer();
    private float m_profileDotTime = 0.3f;
    private int m_profileDotsCount = 1;

    // Unity message
    void Awake()
    {
        // Start fully covered by the loading screen until a load or zone event changes it.
        m_loadingScreen.alpha = 1f;

		// Letterbox fit for 16:9. fh is the height a 16:9 image needs at full screen width, and
		// unusedHeight is the fraction of screen height left over.
		float ar = 9.0f / 16.0f;
		float fh = Screen.width * ar;
		float fw = Screen.height * (1.0f / ar);

		float unusedHeight = 1.0f - fh / (float)Screen.height;

		// Example: at 1920x1200, fh is 1080 and unusedHeight is 0.1, so filmHeight is 60 and both
		// subtitle anchors get 30. At 1920x1080, unusedHeight is 0 and the anchors are left as
		// they are.
		if (unusedHeight > 0)
		{
			float screenHeight = (float)Screen.height;
			float filmHeight = screenHeight * unusedHeight / 2.0f;

			m_subtitle.bottomAnchor.absolute = (int)filmHeight / 2;
			m_subtitle.topAnchor.absolute = (int)filmHeight / 2;
		}

        // Registers the console variables polled by LateUpdate and InsightTest. All default to 0,
        // except the watermark switch at 1 and the empty override text.
        m_unlockAllInsights = new ConsoleVariable("insightsunlock", 0);
        m_resetAllInsights = new ConsoleVariable("insightsreset", 0);
        m_unlockAllChapters = new ConsoleVariable("chaptersunlock", 0);
        m_resetAllChapters = new ConsoleVariable("chaptersreset", 0);
        m_clearAllSavedData = new ConsoleVariable("clearallsavedData", 0);
        m_watermarkOverrideText = new ConsoleVariable("watermarkoverridetext", string.Empty);
        m_showWatermark = new ConsoleVariable("showwaterwark", 1);
        m_profileLoadStart = new ConsoleVariable("profileloadstart", 0);
        m_profileLoadEnd = new ConsoleVariable("profileloadend", 0);
        m_refreshCurrentMenu = new ConsoleVariable("refreshcurrentmenu", 0);
        m_forceInsightSubtitlesOn = new ConsoleVariable("forceInsightSubtitlesOn", 0);
    }

    // Unity message
    void Start()
    {
        // Subscribed here and unsubscribed in OnDestroy, so language and framerate notices reach
        // OnSystemNotification for the object's whole life.
        SystemNotifier.Instance.Subscribe(this);

        // Created in Start, not Awake. UseAltControlMapping reads it, so that method must not be
        // called before Start has run.
        m_useAltControls = new ConsoleVariable("useAltControls", 0, VarFlag.Public);

        // Applies the alternate control mapping and loads the default language once per run,
        // guarded by the static flag.
        if(!m_defaultLanguageSettingsLoaded)
        {
            PlatformUtils.UseAltMap = m_useAltControls.Integer > 0;
            InputSystemBase.UseAltControlMapping = m_useAltControls.Integer > 0;
            LanguageSettings.LoadDefault(this);
            m_defaultLanguageSettingsLoaded = true;
        }

        DialogManager dm = Game.Acquire<DialogManager>();
        if(dm != null)
        {
            // Dialog subtitles are written into this manager's label. HideInsightComponents,
            // ShowInsightComponents and ToggleLoadScreen later clear it.
            dm.SubtitleLabel = m_subtitle;
        }

        // set the font for the loggedInPlayer text
        if(m_player1Name != null)
        {
            // The player-name label gets its bitmap font from Resources each time Start runs.
            UIFont newFont = Resources.Load<UIFont>("Fonts/Brinoro35ptFont");
            m_player1Name.bitmapFont = newFont;
        }
    }

    // Unity message
    void OnEnable()
    {
        // Sends each scene-load stage and the pause-close reply to the handlers in the
        // event-handler region. OnDisable removes the same five subscriptions.
        GameEventManager.Instance.Subscribe(OnSceneLoadCommence, GameEvent.SceneLoadCommence);
        GameEventManager.Instance.Subscribe(OnSceneLoadProgress, GameEvent.SceneLoadProgress);
        GameEventManager.Instance.Subscribe(OnSceneLoadComplete, GameEvent.SceneLoadComplete);
        GameEventManager.Instance.Subscribe(OnZoneReady, GameEvent.ZoneReady);
        GameEventManager.Instance.Subscribe(OnPauseCloseApproved, GameEvent.PauseMenuCloseApproved);
    }

    // Unity message
    void OnDisable()
    {
        GameEventManager.Instance.Unsubscribe(OnSceneLoadCommence, GameEvent.SceneLoadCommence);
        GameEventManager.Instance.Unsubscribe(OnSceneLoadProgress, GameEvent.SceneLoadProgress);
        GameEventManager.Instance.Unsubscribe(OnSceneLoadComplete, GameEvent.SceneLoadComplete);
        GameEventManager.Instance.Unsubscribe(OnZoneReady, GameEvent.ZoneReady);
        GameEventManager.Instance.Unsubscribe(OnPauseCloseApproved, GameEvent.PauseMenuCloseApproved);
    }

    // Unity message
    void OnDestroy()
    {
        // Stops the audio ducking fades started by the scene-load handlers before dropping the
        // notifier subscription.
        StopAllCoroutines();
        SystemNotifier.Instance.Unsubscribe(this);
    }

	/// <summary>
	/// Waits until the end of the frame. With no id it hides the loading-screen insight icon; with
	/// an id it marks that insight unlocked.
	/// </summary>
	private IEnumerator EditorLoadingScreen(string insightId)
	{
		yield return new WaitForEndOfFrame();
		if (string.IsNullOrEmpty(insightId))
		{
			m_insightIconLoading.alpha = 0.0f;
		}
		else
		{
			SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
			slm.InsightUnlocked(insightId, true);
		}
	}

    /// <summary>
    /// Shows the watch-insight prompt with the insight's localized title, upper-cased and in
    /// quotes. The glyph is a platform string for gamepads and the key bound to the Insight action
    /// for keyboards.
    /// </summary>
    public void ShowInsightIcon(string insightId, bool showCallToAction = false, bool onLoading = false)
    {
        // Calls made for the loading screen change nothing.
        if(onLoading)
        {
            return;
        }

        SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();

        Insight.InsightEntry insight = slm.GetInsight(insightId);

        UIWidget widget = onLoading ? m_insightIconLoading : m_insightIcon;

        InputDevice device = InputSystem.MasterInputDevice;
        bool keyboard = device != null && device is MouseAndKeyboardInputDevice ? true : false;

        m_insightIconGlyphBkgd.gameObject.SetActive(keyboard);
        // Gamepad glyph by default. It is overwritten below with the key's friendly name when a
        // keyboard is the master device.
        m_insightIconGlyphText.text = PlatformUtils.PlatformizeString("xb1-SPECIAL", false);

        if( keyboard )
        {
            KeyCode key = device.FindPrimaryKeyCode( InputAction.Action.Insight );
            m_insightIconGlyphText.text = KeyCodeUtils.GetKeyFriendlyName( key, true );
        }

        UILabel lableToSet = widget.GetComponentInChildren<UILabel>();
        MIVIRO.Localization loc = Game.Acquire<MIVIRO.Localization>();
        string iconText = loc.GetString("UI.Watch");
        iconText = PlatformUtils.PlatformizeString(iconText, false);
        string insightTitle = loc.GetString(insight.m_title);
        // Example: if UI.Watch localizes to Watch and the title to River, the label reads Watch
        // "RIVER".
        lableToSet.text = iconText + " \"" + insightTitle.ToUpper() + "\"";

        // Restarts the fade from its beginning, so a repeated call fades in again even when the
        // icon is already visible.
        TweenAlpha icon = widget.GetComponent<TweenAlpha>();
        icon.ResetToBeginning();
        icon.PlayForward();

        if(showCallToAction)
        {
            PlatformUtils.PlatformLocalize(m_insightAction, false);

            m_insightTooltip.ResetToBeginning();
            m_insightTooltip.PlayForward();

            string texKey = "Thumbnails/" + insight.m_thumbnail + "_Unlocked_Thumbnail";
            Texture tex = Resources.Load(texKey) as Texture;
            m_insightTexture.mainTexture = tex;

            // Nearly freezes scaled time while the call to action is up. LateUpdate sets timeScale
            // back to 1.0 when the player confirms or presses Insight.
            Time.timeScale = 0.000001f;

            m_insightCallToActionShowing = true;
        }
    }

    /// <summary>
    /// First half of a quote swap: fades the insight-quote panel out. ShowNextLoadingQuote then
    /// fills it and fades it back in.
    /// </summary>
    public void ShowNextLoadingQuoteStart()
    {
        TweenAlpha story = m_loadingInsight.GetComponent<TweenAlpha>();
        story.PlayReverse();
    }

    /// <summary>
    /// Unlocks a fixed insight and refreshes the new-insight count. It then forces the insight
    /// layout with fixed text keys and a fixed thumbnail before fading the panel in.
    /// </summary>
    public void ShowNextLoadingQuote()
    {
        SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
        slm.InsightUnlocked("1");
        UpdateInsightsViewed();

        m_loadingInsight.alpha = 1.0f;
        m_loadingNoInsight.alpha = 0.0f;
        LocalizeUpperCase lul = m_loadingQuoteInsight.GetComponent<LocalizeUpperCase>();
        lul.Localize("LoadingScreen.Second.Description.01", string.Empty);
        LocalizeUpperCase luc = m_loadingCaption.GetComponent<LocalizeUpperCase>();
        luc.Localize("LoadingScreen.Second.Description.02", string.Empty);

        string key = "Thumbnails/Minnie";
        Texture tex = Resources.Load(key) as Texture;
        m_loadingImage.mainTexture = tex;

        TweenAlpha story = m_loadingInsight.GetComponent<TweenAlpha>();
        story.PlayForward();
    }

    public void HideInsightIcon()
    {
        TweenAlpha icon = m_insightIcon.GetComponent<TweenAlpha>();
        icon.PlayReverse();
    }

    /// <summary>
    /// Localizes the popup labels, fades the popup in, shows the Toggle key name or a platform
    /// glyph, and pauses the game. LateUpdate dismisses it on player-2 input or on player 1's
    /// Toggle.
    /// </summary>
    public void ShowCoopPopup()
    {
        UILabel[] labels = m_coopPopup.GetComponentsInChildren<UILabel>();
        foreach(UILabel lab in labels)
        {
            PlatformUtils.PlatformLocalize(lab, false);
        }

        m_coopPopup.PlayForward();
        m_coopPopupIsShowing = true;

        InputDevice device = InputSystem.MasterInputDevice;

        bool keyboard = device != null && device is MouseAndKeyboardInputDevice ? true : false;

        m_coopGlyphBkgd.gameObject.SetActive(keyboard);

        if( keyboard )
        {
            KeyCode key = device.FindPrimaryKeyCode( InputAction.Action.Toggle );
            m_coopGlyphText.text = KeyCodeUtils.GetKeyFriendlyName( key, true );
        }
        else
        {
            m_coopGlyphText.text = PlatformUtils.PlatformizeString("xb1-Y", false);
        }

        // HideCoopPopup makes the matching SetPaused(false, true) call.
        GameObjectSingleton<GamestateManager>.Instance.SetPaused(true, true);
    }

    public void HideCoopPopup()
    {
        GameObjectSingleton<GamestateManager>.Instance.SetPaused(false, true);

        m_coopPopup.PlayReverse();
        m_coopPopupIsShowing = false;
    }

    /// <summary>
    /// True from the start of a scene load until OnZoneReady: first while m_loadTimer runs, then
    /// while the screen waits for confirmation.
    /// </summary>
    public bool IsLoading
    {
        get
        {
            return m_loadTimer.IsTiming() || m_loadingPaused;
        }
    }

    /// <summary>
    /// Rebuilds the menu under m_root from scratch on each call. LateUpdate calls it when the game
    /// is paused and no menu, insight menu or popup is showing.
    /// </summary>
    public void ShowPauseMenu()
    {
        // For automated tests that don't want this
        if (DisableShowPauseMenu)
            return;

        Debug.Log("Show Pause menu");

        // Testing hook: opens insights as player 1 instead of the pause menu.
        if (BELVONIATestingSettings.ShowInsightsOnPause())
        {
            ShowInsights(true);
            return;
        }

        m_pauseMenuShowing = true;

        // Removes the previous menus under m_root before the new one is added.
        int childCount = m_root.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform childTransform = m_root.GetChild(0);
            NGUITools.Destroy(childTransform.gameObject);
        }

        GameObject obj = null;

        // load insights from save file
        Insight.LoadInsightList();

        // Player1Paused false means player 2 paused, so player 2's menu is used. Otherwise the
        // default zone gets the title menu and every other zone gets the pause menu.
        if (!GameObjectSingleton<GamestateManager>.Instance.Player1Paused)
        {
            obj = NGUITools.AddChild(m_root.gameObject, m_defaultPlayer2MenuPrefab.gameObject);
        }
        else
        {
            if (ZoneManager.Instance.InDefaultZone)
            {
                ToggleLoggedInPlayers(true);

                if (Build.DemoBuild == true)
                {
                    obj = NGUITools.AddChild(m_root.gameObject, m_defaultDemoTitleMenuPrefab.gameObject);
                }
                else
                {
                    obj = NGUITools.AddChild(m_root.gameObject, m_defaultTitleMenuPrefab.gameObject);
                }

                // reset the version watermark label
                m_watermark.text = string.Empty;
                // Only the override text ever appears, with double quotes removed; an override of
                // "abc" shows abc. Otherwise the watermark stays empty.
                if (m_showWatermark.Integer > 0)
                {
                    if (Version.IsValid() || m_watermarkOverrideText.String.Length > 0)
                    {
                        string versionString = string.Empty;
                        if (m_watermarkOverrideText.String.Length != 0)
                        {
                            versionString = m_watermarkOverrideText.String.Replace("\"", string.Empty);
                        }
                        else
                        {
                            versionString = string.Empty;
                        }

                        m_watermark.text = versionString;
                    }
                }
            }
            else
            {
                if (MIVIRO.Build.DemoBuild == true)
                {
                    obj = NGUITools.AddChild(m_root.gameObject, m_defaultDemoPauseMenuPrefab.gameObject);
                }
                else
                {
                    obj = NGUITools.AddChild(m_root.gameObject, m_defaultPauseMenuPrefab.gameObject);
                }
            }
        }
        // Input stays off until the fade-in finishes. onMenuToggle, added to the tween's
        // onFinished, turns input on once alpha has reached 0.5 or more.
        m_defaultMenu = obj.GetComponent<MenuPanel>();
        m_defaultMenu.AcceptInput(false);

        EventDelegate.Add(m_defaultMenu.GetComponent<TweenAlpha>().onFinished, onMenuToggle);
        m_defaultMenu.GetComponent<MenuPanel>().Reset();
        m_defaultMenu.GetComponent<MenuPanel>().Init(false);
        m_defaultMenu.GetComponent<TweenAlpha>().PlayForward();
        m_defaultMenu.SetCurrent(true);

        UIWidget uiWidget = m_defaultMenu.GetComponent<UIWidget>();
        // The menu first fills its parent, then is narrowed to the middle 60 percent horizontally
        // with its top at 55 percent of the parent's height.
        AnchorToParent(uiWidget, 1);

        uiWidget.topAnchor.relative = TopRelativeAnchor;
        uiWidget.leftAnchor.relative = 0.2f;
        uiWidget.rightAnchor.relative = 0.8f;

        // Dims the scene behind the menu. Credits and an active tooltip fade out while the menu is
        // up, and HidePauseMenu fades them back in.
        m_background.PlayForward();

        if (m_creditsShowing && m_creditsMenuInstance != null)
        {
            m_creditsMenuInstance.GetComponent<TweenAlpha>().PlayReverse();
        }

        if (m_tooltipIsDisplaying)
        {
            m_tooltip.PlayReverse();
        }

        // Pauses game sound and leaves menu sound running. HidePauseMenu does the reverse.
        SetGameAudioPaused(true);
        SetMenuAudioPaused(false);
    }

    public void SetupLoggedInPlayers()
    {
    }

    /// <summary>
    /// Acts only in demo builds, where it hides the player list whatever show says.
    /// </summary>
    public void ToggleLoggedInPlayers(bool show)
    {
        if (Build.DemoBuild == true)
        {
            m_players.alpha = 0.0f;
            return;
        }
    }

    /// <summary>
    /// Hides every MenuPanel under m_root, including an open insight menu, and clears
    /// m_insightsShowing. Callers clear m_pauseMenuShowing themselves.
    /// </summary>
    public void HidePauseMenu()
    {
        MenuPanel[] menus = m_root.GetComponentsInChildren<MenuPanel>();
        foreach (MenuPanel menu in menus)
        {
            menu.Hide();
        }

        m_insightsShowing = false;

        m_background.PlayReverse();

        if (m_creditsShowing && m_creditsMenuInstance != null)
        {
            m_creditsMenuInstance.GetComponent<TweenAlpha>().PlayForward();
        }

        ToggleLoggedInPlayers(false);

        if ( m_tooltipIsDisplaying )
        {
            m_tooltip.PlayForward();
        }

        SetGameAudioPaused(false);
        SetMenuAudioPaused(true);
    }

    /// <summary>
    /// Runs when the menu's alpha tween finishes in either direction. Below 0.5 alpha it was a
    /// fade-out, so the menu is reset and deactivated; otherwise a fade-in ended and input is
    /// turned on.
    /// </summary>
    public void onMenuToggle()
    {
        if (m_defaultMenu.GetComponent<UIWidget>().alpha < 0.5f)
        {
            m_defaultMenu.AcceptInput(false);
            m_defaultMenu.GetComponent<MenuPanel>().Reset();
            m_defaultMenu.gameObject.SetActive(false);
        }
        else
        {
            m_defaultMenu.AcceptInput(true);
        }
    }

    void PulseGlow()
    {
    }

    /// <summary>
    /// Handles the debug console triggers, then the insight hotkey. It runs in each LateUpdate that
    /// gets past the profile-overlay, load-confirm and loading-dots early returns.
    /// </summary>
    void InsightTest()
    {
        SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
        // Each trigger acts once and is set back to 0, so setting it again repeats the action.
        if( m_resetAllInsights.Integer > 0 )
        {
            slm.ResetInsights();
            m_resetAllInsights.Set(0);
        }

        if( m_unlockAllInsights.Integer > 0 )
        {
            slm.UnlockAllInsights();
            m_unlockAllInsights.Set(0);
        }

        if (m_resetAllChapters.Integer > 0)
        {
            slm.ResetChapters();
            m_resetAllChapters.Set(0);
        }

        if (m_unlockAllChapters.Integer > 0)
        {
            slm.UnlockAllChapters();
            m_unlockAllChapters.Set(0);
        }

        if(m_clearAllSavedData.Integer > 0)
        {
            slm.ResetAllSavedData();
            m_clearAllSavedData.Set(0);
        }

        // Only in a live scene or while one is loading, and never over the pause menu or the co-op
        // popup.
        if (ZoneManager.Instance.CurrentScene > 0 || ZoneManager.Instance.UpcomingScene > 0 )
        {
            if (!m_pauseMenuShowing && !m_coopPopupIsShowing)
            {
                InputDevice device = InputSystem.MasterInputDevice;
                InputDevice player2device = InputSystem.SecondaryInputDevice;

                // The player whose input counts: player 1 while the game runs or when player 1
                // paused it, otherwise player 2.
                bool p1 = GameObjectSingleton<GamestateManager>.Instance.Player1Paused || !GameObjectSingleton<GamestateManager>.Instance.IsGamePaused();

                // Normally the Insight action or a view request opens the menu. During a load the
                // Pause action does instead, and ShowInsights accepts it only once the load is
                // waiting for confirmation.
                if(!IsLoading)
                {
                    // GetAndResetIsViewRequested clears the request as it reads it. It is only
                    // checked when neither device press matched, so each request opens the menu at
                    // most once.
                    if ((p1 && device != null && device.GetActionDown(InputAction.Action.Insight)) ||
                        (!p1 && player2device != null && player2device.GetActionDown(InputAction.Action.Insight)) ||
                        (GameObjectSingleton<GamestateManager>.HasInstance() && GameObjectSingleton<GamestateManager>.Instance.GetAndResetIsViewRequested()))
                    {
                        ShowInsights(p1);
                    }
                }
                else
                {
                    if ((p1 && device != null && device.GetActionDown(InputAction.Action.Pause)) ||
                        (!p1 && player2device != null && player2device.GetActionDown(InputAction.Action.Pause)) ||
                        (GameObjectSingleton<GamestateManager>.HasInstance() && GameObjectSingleton<GamestateManager>.Instance.GetAndResetIsViewRequested()))
                    {
                        ShowInsights(p1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates an insight menu under m_root and pauses for the given player. It does nothing while
    /// already showing, during the timed part of a load, or during a demo load wait.
    /// </summary>
    public void ShowInsights(bool p1)
    {
        if (!m_insightsShowing)
        {
            if (IsLoading && !m_loadingPaused)
            {
                return;
            }

            if (m_loadingPaused && !m_allowInsightsOnLoad)
            {
                return;
            }

            GameObjectSingleton<GamestateManager>.Instance.Player1Paused = p1;
            // During the load wait PauseLoading has already unpaused the game and nearly frozen
            // time, so the game is not paused again here.
            if (!m_loadingPaused)
            {
                GameObjectSingleton<GamestateManager>.Instance.SetPaused(true, true);
            }

            Insight.LoadInsightList(); // update insights

            m_insightsShowing = true;

            m_insightMenuInstance = NGUITools.AddChild(m_root.gameObject, m_insightMenu.gameObject);

            MenuPanel mp = m_insightMenuInstance.GetComponent<MenuPanel>();
            mp.m_insightMenu = true;
            mp.Reset();
            mp.Init(false);
            mp.Show();

            UIWidget uiWidget = mp.GetComponent<UIWidget>();
            // Fullscreen panels anchor three levels up and fill that rect. Other panels anchor to
            // their direct parent with the standard menu inset.
            AnchorToParent(uiWidget, mp.m_fullScreen ? 3 : 1);

            if (mp.m_fullScreen)
            {
                uiWidget.topAnchor.relative = 1.0f;
                uiWidget.leftAnchor.relative = 0.0f;
                uiWidget.rightAnchor.relative = 1.0f;
                uiWidget.bottomAnchor.relative = 0.0f;
            }
            else
            {
                uiWidget.topAnchor.relative = TopRelativeAnchor;
                uiWidget.leftAnchor.relative = 0.2f;
                uiWidget.rightAnchor.relative = 0.8f;
            }

            uiWidget.UpdateAnchors();
            uiWidget.ResetAnchors();

            // Credits are made invisible under the insight menu; HideInsightMenu makes them
            // visible again.
            if (m_creditsMenuInstance != null)
            {
                m_creditsMenuInstance.GetComponent<UIWidget>().alpha = 0.0f;
            }

            SetGameAudioPaused(true);
            SetMenuAudioPaused(false);
        }
    }

    /// <summary>
    /// Closes and hides the insight menu built by ShowInsights. Audio stays paused if the load
    /// screen is still waiting for confirmation.
    /// </summary>
    void HideInsightMenu()
    {
        m_insightsShowing = false;

        if (m_creditsMenuInstance != null)
        {
            m_creditsMenuInstance.GetComponent<UIWidget>().alpha = 1.0f;
        }

        MenuPanel mp = m_insightMenuInstance.GetComponent<MenuPanel>();
        mp.CloseInsight(false);
        mp.Hide();

        if (!m_loadingPaused)
        {
            SetGameAudioPaused(false);
            SetMenuAudioPaused(true);
        }
    }

    /// <summary>
    /// Spawns the credits panel in m_creditsContainer, lays it out like the insight menu and
    /// returns it. HideCredits runs when the scrolling label's position tween finishes.
    /// </summary>
    public MenuPanel ShowCredits()
    {
        m_creditsMenuInstance = NGUITools.AddChild(m_creditsContainer.gameObject, m_creditsMenuPrefab.gameObject);

        MenuPanel mp = m_creditsMenuInstance.GetComponent<MenuPanel>();
        mp.m_insightMenu = true;
        m_creditsShowing = true;
        mp.Reset();
        mp.Init(false);
        mp.Show();

        UIWidget uiWidget = mp.GetComponent<UIWidget>();
        AnchorToParent(uiWidget, mp.m_fullScreen ? 3 : 1);
        if (mp.m_fullScreen)
        {
            uiWidget.topAnchor.relative = 1.0f;
            uiWidget.leftAnchor.relative = 0.0f;
            uiWidget.rightAnchor.relative = 1.0f;
            uiWidget.bottomAnchor.relative = 0.0f;
        }
        else
        {
            uiWidget.topAnchor.relative = TopRelativeAnchor;
            uiWidget.leftAnchor.relative = 0.2f;
            uiWidget.rightAnchor.relative = 0.8f;
        }

        uiWidget.UpdateAnchors();
        uiWidget.ResetAnchors();

        CreditsMenu cc = m_creditsMenuInstance.GetComponent<CreditsMenu>();

        TweenPosition tp = cc.m_creditsLabel.GetComponent<TweenPosition>();
        // OnZoneReady also calls HideCredits, so credits are removed on every scene change.
        tp.AddOnFinished(HideCredits);
        return mp;
    }

    /// <summary>
    /// Detaches the instance from the container, then destroys it. It does nothing when no credits
    /// instance exists.
    /// </summary>
    public void HideCredits()
    {
        if (m_creditsMenuInstance != null)
        {
            m_creditsMenuInstance.transform.parent = null;
            NGUITools.Destroy(m_creditsMenuInstance.gameObject);
            m_creditsShowing = false;
        }
    }

    /// <summary>
    /// Escape in the default zone: when paused it only unpauses; otherwise it unpauses, hides the
    /// pause menu and ends the game.
    /// </summary>
    void Update()
    {
        var gamestateManager = Game.AcquireComponent<GamestateManager>();
        if (gamestateManager != null)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && ZoneManager.Instance.InDefaultZone)
            {
                if (gamestateManager.GetGamestate() == GamestateManager.Gamestate.Paused)
                {
                    gamestateManager.SetPaused(false, true);
                }
                else
                {
                    gamestateManager.SetPaused(false, true);
                    HidePauseMenu();
                    gamestateManager.EndGameAndQuit();
                }
            }
        }
    }

    // Unity message
    public void LateUpdate()
    {
        // Step order matters because several branches end the frame early: the profile overlay,
        // load confirmation and the loading-dot pulse each stop all later UI handling.
        if (m_profileLoadStart.Integer > 0)
        {
            ShowProfileLoadingScreen();
            m_profileLoadStart.Set(0);
        }

        if (m_profileLoadEnd.Integer > 0)
        {
            HideProfileLoadingScreen();
            m_profileLoadEnd.Set(0);
        }

        if (m_refreshCurrentMenu.Integer > 0)
        {
            RefreshCurrentMenu();
            m_refreshCurrentMenu.Set(0);
        }

        // Applied every frame, so VideoSettings.ForceInsightSubtitles always follows the console
        // value.
        if (m_forceInsightSubtitlesOn.Integer > 0)
        {
            VideoSettings.ForceInsightSubtitles = true;
        }
        else
        {
            VideoSettings.ForceInsightSubtitles = false;
        }

        // While the profile overlay is up, nothing below runs: no co-op, load, call-to-action,
        // insight or pause input is handled.
        if (m_isProfileLoadShowing)
        {
            // Check to see if we should turn off the Profile Loading Screen...
            UpdateProfileLoadingScreen();

            // update text with dots if profile loading
            if (m_profileDotsTimer.IsRunElapsed(m_profileDotTime))
            {
                
                // always update the 'dots' string
                UILabel loadingTextLabel = m_profileLoading.GetComponentInChildren<UILabel>();
                MIVIRO.Localization loc = Game.Acquire<MIVIRO.Localization>();
                string baseText = loc.GetString("Console.AccessingProfile");

                // Restarts the interval, so this block runs once every m_profileDotTime seconds.
                m_profileDotsTimer.StartTiming();
            }
            return;
        }   
        
        InputDevice device = InputSystem.MasterInputDevice; 
        InputDevice player2device = InputSystem.SecondaryInputDevice; 

        // Any of four player-2 actions dismisses the popup. Player 1's Toggle first swaps the
        // active player, but only when both players exist, then dismisses the popup.
        if (m_coopPopupIsShowing)
        {
            if (player2device != null && 
                 (player2device.GetActionDown(InputAction.Action.Jump) || 
                  player2device.GetActionDown(InputAction.Action.Special) || 
                  player2device.GetActionDown(InputAction.Action.Interact) ||
                  player2device.GetActionDown(InputAction.Action.Toggle)))
            {
                HideCoopPopup();
            }
            else if (device != null && device.GetActionDown(InputAction.Action.Toggle))
            {
                GameObject active = GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer();
                GameObject other = GameObjectSingleton<GamestateManager>.Instance.GetInactivePlayer();
                if (active != null && other != null)
                {
                    GameObjectSingleton<GamestateManager>.Instance.ToggleActivePlayer();
                }
                HideCoopPopup();
            }
        }

        // Load confirmation. With a device present and no insight menu open, UI_ENTER or Jump
        // launches the scene, and demo builds launch without a press. A canceled load skips the
        // wait, even with no device.
        if (m_loadingPaused)
        {
            if((device != null && m_insightsShowing == false) || m_loadRequestCanceled) 
            {
                if(device == null || InputSystem.GetButtonDown("UI_ENTER") || device.GetActionDown(InputAction.Action.Jump) || Build.DemoBuild || m_loadRequestCanceled)
                {			
                    // While an error dialog is showing, the press is ignored unless the load was
                    // canceled.
                    if(ErrorHandler.IsShowing == true && !m_loadRequestCanceled)
                    {
                        return;
                    }
					else
					{						
	                    ZoneManager uzm = ZoneManager.Instance;
	                    // Nothing is launched unless ZoneManager is mid-load; the frame ends
	                    // either way.
	                    if(!uzm.IsLoadingScene)
	                    {
	                        return;
	                    }

	                    m_loadingText.GetComponent<TweenAlpha>().PlayReverse();

	                    // Clears ducking and sets game and title ducking to 1.0 around
	                    // LaunchScene. OnZoneReady later runs the ducking fades with 0.0.
	                    AudioController.ClearAllDucking();
	                    AudioController.SetCategoryDucking("Master/Game", 1.0f);
	                    AudioController.SetCategoryDucking("Master/Title", 1.0f);
	                    uzm.LaunchScene();

	                    // Keeps the loading screen fully opaque until OnZoneReady fades it out.
	                    m_loadingScreen.alpha = 1.0f;

	                    AudioController.SetCategoryDucking("Master/Game", 1.0f);
	                    AudioController.SetCategoryDucking("Master/Title", 1.0f);   
	                    return;
					}
                }	
            }			
        }


        // Both the confirm path and the Insight path dismiss the call to action and restore normal
        // time. A pending view request is consumed here.
        if (m_insightCallToActionShowing)
        {
            if (InputSystem.GetButtonDown("UI_ENTER") || device != null && device.GetActionDown(InputAction.Action.Jump))
            {
                m_insightTooltip.PlayReverse();
                m_insightCallToActionShowing = false;
                Time.timeScale = 1.0f;
            }
            if (device != null && device.GetActionDown(InputAction.Action.Insight) || GameObjectSingleton<GamestateManager>.HasInstance() && GameObjectSingleton<GamestateManager>.Instance.GetAndResetIsViewRequested())
            {
                m_insightTooltip.PlayReverse();
                m_insightCallToActionShowing = false;
                Time.timeScale = 1.0f;
            }
        }

        PulseGlow();

        InsightTest();

        GamestateManager gm = Game.AcquireComponent<GamestateManager>();

        // Shows the input-device prompt once the delay set by ShowInputInitalization has passed.
        if(m_delayTimer.IsTiming() && m_delayTimer.IsRunElapsed(m_initDelay))
        {
            m_delayTimer.StopTiming();
            DisplayInputInit(true, true);
        }

        // While the load timer runs, the rest of the frame is skipped. Dots cycle by ++m_loadDots
        // % 4: starting from 0 the counts go 1, 2, 3, 0, 1, so a base text of Loading becomes
        // Loading., Loading.., Loading..., Loading.
        if (m_loadTimer.IsTiming())
        {
            if (m_loadDotsTimer.IsRunElapsed(m_loadDotsPulseTime))
            {
                string dots = string.Empty;
                for (int loop = ++m_loadDots % 4, i = 0; i < loop; ++i)
                {
                    dots += ".";
                }

                m_loadDotsTimer.StartTiming();

                string loading = Localization.Get("UI.Loading");
                m_loadingText.text = loading + dots;
            }
            return;
        }

        // hide cinematic after a certain amount of time
        if (m_cinematicTimer.IsTiming() && m_cinematicTimer.IsRunElapsed(m_cinematicFadeout))
        {
            HideCinematicSkip();
        }
        
        // Once the game is unpaused, and no load is waiting, closes whichever menu is still
        // showing and gives input back to the players.
        if (gm == null || !gm.IsGamePaused())
        {
            if (!m_loadingPaused)
            {
                if (m_pauseMenuShowing)
                {
                    HidePauseMenu();
                    InputSystem.SetPlayerInputIgnoredPaused(false);
                    m_pauseMenuShowing = false;
                }

                if (m_insightsShowing)
                {
                    HideInsightMenu();
                    InputSystem.SetPlayerInputIgnoredPaused(false);
                    m_insightsShowing = false;
                }
            }
        }

		// A pause press from either player flips the desired menu state. CheckPauseMenu then
		// pauses or asks to unpause, told whether player 1 pressed.
		bool p1 = device != null && device.GetActionDown(InputAction.Action.Pause);
        bool p2 = player2device != null && player2device.GetActionDown(InputAction.Action.Pause);
        if (p1 || p2)
        {
            m_displayPauseMenu = !m_displayPauseMenu;
            CheckPauseMenu(p1);
        }

        // Any pause with no visible menu gets the pause menu, but only after input initialization.
        // Otherwise UI_ENTER or Jump in the default zone pauses the game, and the next frame opens
        // the title menu.
        if (gm != null && gm.IsGamePaused() && !m_pauseMenuShowing && !m_insightsShowing && !m_coopPopupIsShowing && m_inputInit) 
        {
            ShowPauseMenu();
        }
        else if (InputSystem.GetButtonDown("UI_ENTER") || device != null && device.GetActionDown(InputAction.Action.Jump))
        {
            if (gm != null && ZoneManager.Instance.InDefaultZone)
            {
                gm.SetPaused(true, true);
            }
        }
    }

    /// <summary>
    /// Pauses only from Playing. It unpauses only from Paused, only for the player who paused, and
    /// only when UICanPause allows it.
    /// </summary>
    public void CheckPauseMenu(bool player1 = true)
    {
        if (m_displayPauseMenu && GameObjectSingleton<GamestateManager>.Instance.GetGamestate() == GamestateManager.Gamestate.Playing)
        {
            GameObjectSingleton<GamestateManager>.Instance.SetPaused(true, player1);
        }
        else if (!m_displayPauseMenu && GameObjectSingleton<GamestateManager>.Instance.GetGamestate() == GamestateManager.Gamestate.Paused &&
            player1 == GameObjectSingleton<GamestateManager>.Instance.Player1Paused)
        {
            if (UICanPause == true)
            {
                if (s_confirmActive == false)
                {
                    // The close is requested by event. The answer arrives in OnPauseCloseApproved,
                    // which may ask for confirmation first.
                    GameEventManager.Instance.FireEvent(GameEvent.PauseMenuCloseRequest, gameObject, new GameEventArgs());
                }
                else
                {
                    s_confirmActive = false;
                    GameObjectSingleton<GamestateManager>.Instance.SetPaused(false, true);
                }
            }
        }
    }

    /// <summary>
    /// Either shows a confirm dialog on the panel carried in the args, or unpauses and clears
    /// s_confirmActive.
    /// </summary>
    void OnPauseCloseApproved(GameEvent gameEvent, GameObject sender, GameEventArgs args)
    {
        PauseRequestArgs pauseArgs = args as PauseRequestArgs;
        if (args == null)
        {
            return;
        }

        if (pauseArgs.m_confirmRequired == true)
        {
            pauseArgs.m_panel.Confirm(m_confirmPrefab, m_confirmText, m_confirmText2);
        }
        else
        {
            GameObjectSingleton<GamestateManager>.Instance.SetPaused(false, true);
            s_confirmActive = false;
        }
    }

    /// <summary>
    /// Skipped in capture mode. It picks the hard or soft save icon, restarts its fade, and loops
    /// its rotation from 0 to 180 degrees about Z.
    /// </summary>
    public void OnSave(bool hard)
    {
        if (m_savingIcon != null && 
            GameObjectSingleton<GamestateManager>.Instance.CaptureMode == false)
        {
            m_savingIcon.mainTexture = hard ? m_hardSaveIcon : m_softSaveIcon;
            if (m_savingIcon == null)
            {
                return;
            }

            TweenAlpha ta = m_savingIcon.GetComponent<TweenAlpha>();
            if (ta != null)
            {
                ta.ResetToBeginning();
                ta.PlayForward();
            }

            TweenRotation tr = m_savingIcon.GetComponent<TweenRotation>();
            if (tr != null)
            {
                tr.style = UITweener.Style.Loop;
                tr.ResetToBeginning();        
                tr.PlayForward();
                tr.to    = new Vector3(0, 0, 180);
                tr.from  = new Vector3(0,0,0);
            }
        }
    }

    /// <summary>
    /// Sets the prompt's font and platform text, then fades the prompt and background in or out.
    /// When hiding while the game is paused, the background stays, keeping the dim behind the pause
    /// menu.
    /// </summary>
    public void DisplayInputInit(bool show, bool showBackground = true)
    {
        if(m_showDeviceInit != null)
        {
            UILabel label = m_showDeviceInit.GetComponentInChildren<UILabel>();
            SetFont(label);
            bool gamepad = InputSystem.IsGamepadConnected();
            PlatformUtils.PlatformLocalize(label, gamepad);

            TweenAlpha alpha = m_showDeviceInit.GetComponent<TweenAlpha>();
            TweenAlpha background = m_background.GetComponent<TweenAlpha>();

            if(show)
            {
                background.PlayForward();
                alpha.PlayForward();
            }
            else
            {
                alpha.PlayReverse();
                if (!GameObjectSingleton<GamestateManager>.Instance.IsGamePaused())
                {
                    background.PlayReverse();
                }
            }
        }
    }

    /// <summary>
    /// Demo builds skip the prompt and count input as initialized at once. Hiding stops the delay,
    /// fades the prompt out and lets LateUpdate open the pause menu on its own.
    /// </summary>
    public void ShowInputInitalization(bool show, float delay = 0)
    {
        if(Build.DemoBuild == true)
        {
            m_inputInit = true;
            return;
        }

        if (show)
        {
            // delay replaces m_initDelay. A timer that is already running keeps its start time, so
            // a second show call only changes how long the wait is.
            m_initDelay = delay;
            if(!m_delayTimer.IsTiming())
            {
                m_delayTimer.StartTiming();
            }
        }
        else
        {
            m_delayTimer.StopTiming();
            DisplayInputInit(false, true);
            m_inputInit = true;
           
        }
    }

    /// <summary>
    /// Showing acts only when levelToLoad is 0 or more. Hiding always fades the screen out and
    /// returns player input.
    /// </summary>
    public void ToggleLoadScreen(bool show, int levelToLoad = -1, string insightId = "")
    {
        if (show)
        {
            if (levelToLoad > -1)
            {
                m_loadingText.GetComponent<TweenAlpha>().PlayForward();
                m_loadingText.text = Localization.Get("UI.Loading");
                m_loadDotsTimer.StartTiming();

                m_loadTimer.StartTiming();

                // Clears the localize key as well as the text, so the localize component has
                // nothing to restore.
                UILocalize l = m_subtitle.GetComponent<UILocalize>();
                if (l != null)
                {
                    l.key = string.Empty;
                }
                m_subtitle.text = string.Empty;

                m_loadingScreen.gameObject.SetActive(true);

                TweenAlpha loadingScreenToggle = m_loadingScreen.GetComponent<TweenAlpha>();
                loadingScreenToggle.PlayForward();

                SetLoadingQuote(levelToLoad);

                m_insightIconLoading.alpha = 0.0f;

                // Player input stays ignored until OnZoneReady calls ToggleLoadScreen(false).
                InputSystem.SetPlayerInputIgnoredPaused(true);
                m_loadScreenDisplayed = true;
            }
        }
        else
        {
            TweenAlpha loadingScreenToggle = m_loadingScreen.GetComponent<TweenAlpha>();
            loadingScreenToggle.PlayReverse();

            InputSystem.SetPlayerInputIgnoredPaused(false);
            m_loadScreenDisplayed = false;
        }
    }

    public bool LoadScreenDisplayed
    {
        get
        {
            return m_loadScreenDisplayed;
        }
    }

    /// <summary>
    /// Called from OnSceneLoadComplete. It switches the loading screen from timed loading to
    /// waiting for confirmation and unlocks the insight tied to the loaded zone.
    /// </summary>
    void PauseLoading(int zoneLoading)
    {
        // setup current screen
        GameObjectSingleton<GamestateManager>.Instance.SetPaused(false, true);
        
        // After the unpause above, LateUpdate will not reopen the pause menu. Player input stays
        // ignored until OnZoneReady.
        InputSystem.SetPlayerInputIgnoredPaused(true);

        m_loadingPaused = true;

        HidePauseMenu();
        m_pauseMenuShowing = false;
        MenuPanel.ClearMenuStack();

        // Nearly freezes time and stops both load timers. This ends the dot pulse and lets
        // LateUpdate reach the confirmation branch.
        Time.timeScale = 0.000001f;
        m_loadTimer.StopTiming();
        m_loadDotsTimer.StopTiming();


        // Demo builds show no prompt and block insights. Other builds show the press-to-continue
        // prompt and fade in the loading insight icon.
        if (MIVIRO.Build.DemoBuild == true)
        {
            UILocalize l = m_loadingText.GetComponent<UILocalize>();
            l.key = string.Empty;
            m_loadingText.text = string.Empty;
            m_allowInsightsOnLoad = false;
        }
        else
        {
            UILocalize l = m_loadingText.GetComponent<UILocalize>();
            l.key = "UI.PressAToContinue";

            MIVIRO.Localization loc = Game.Acquire<MIVIRO.Localization>();
            m_loadingText.text = loc.GetString("UI.PressAToContinue");

            PlatformUtils.PlatformLocalize(m_loadingText, false);

            m_allowInsightsOnLoad = true;

            m_insightIconLoading.alpha = 0.0f;
            m_insightIconLoading.GetComponent<TweenAlpha>().PlayForward();
        }

        ZoneManager zm = Game.Acquire<ZoneManager>();
        List<ZoneManager.SceneEntry> levels = zm.Levels;
        string insightId = string.Empty;
        // A positive zoneLoading is matched against level indices; 0 or less falls back to the
        // active zone's ID. When nothing matches, insightId stays empty.
        foreach(ZoneManager.SceneEntry level in levels)
        {
            if(zoneLoading > 0)
            {
                if( level.m_index == zoneLoading)
                {
                    insightId = level.m_insightId;
                    break;
                }
            }
            else
            {
                if(zm.ActiveZoneObject != null && level.m_id == zm.ActiveZoneObject.ZoneID)
                {
                    insightId = level.m_insightId;
                    break;
                }
            }
        }

        SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
        // Called with the empty id when no level matched.
        slm.InsightUnlocked(insightId, true);
    }

    /// <summary>
    /// Writes the unviewed-insight count text and the watch prompt, then picks the glyph the same
    /// way ShowInsightIcon does.
    /// </summary>
    public void UpdateInsightsViewed()
    {
        SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
        int count = slm.GetUnviewedInsightCount();

        MIVIRO.Localization loc = Game.Acquire<MIVIRO.Localization>();
        string newText = string.Empty;
        // Example: a count of 0 gives empty text, 1 gives 1 plus the singular string, and 3 gives
        // 3 plus the plural string.
        if(count > 0)
        {
            newText = count + " " + (count == 1 ? loc.GetString("UI.NewInsight") : loc.GetString("UI.NewInsights"));
        }
        m_insightNewText.text = newText;
        m_insightLoadingText.text = PlatformUtils.PlatformizeString( loc.GetString("UI.Watch"), false );

        m_insightNewGlyphText.text = PlatformUtils.PlatformizeString("xb1-SPECIAL",false);

        InputDevice device = InputSystem.MasterInputDevice;

        bool keyboard = device != null && device is MouseAndKeyboardInputDevice ? true : false;

        m_insightNewGlyphBkgd.gameObject.SetActive(keyboard);

        if( keyboard )
        {
            KeyCode key = device.FindPrimaryKeyCode( InputAction.Action.Insight );
            m_insightNewGlyphText.text = KeyCodeUtils.GetKeyFriendlyName( key, true );
        }
    }

    /// <summary>
    /// Fills the loading screen for the target level. Levels without an insight, and demo builds,
    /// get quote and attribution; other levels get quote, caption and the insight's thumbnail.
    /// </summary>
    void SetLoadingQuote(int levelToLoad)
    {
        SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
        if(slm == null)
        {
            Logging.LogError("SaveLoadManager cannot be loaded");
            return;
        }
        slm.InsightUnlocked("2");
        UpdateInsightsViewed();

        m_insightIconLoading.alpha = 0.0f;

        ZoneManager.SceneEntry level = null;
        List<ZoneManager.SceneEntry> sceneList = ZoneManager.Instance.Levels;
        // Only a positive levelToLoad can match, so 0 logs the error below and leaves the layout
        // as it was.
        foreach(ZoneManager.SceneEntry se in sceneList)
        {
            if(levelToLoad > 0)
            {
                if(se.m_index == levelToLoad)
                {
                    level = se;
                    break;
                }
            }
        }

        if(level == null)
        {
            Logging.LogError("Could not find quote for level: " + levelToLoad);
            return;
        }

        if(string.IsNullOrEmpty(level.m_insightId) || Build.DemoBuild)
        {
            m_loadingInsight.alpha = 0.0f;
            m_loadingNoInsight.alpha = 1.0f;
            LocalizeUpperCase lul = m_loadingQuoteNoInsight.GetComponent<LocalizeUpperCase>();
            lul.Localize(level.m_loadingKey, string.Empty);
            LocalizeUpperCase luc = m_loadingAttr.GetComponent<LocalizeUpperCase>();
            luc.Localize(level.m_attrKey, string.Empty);
        }
        else
        {
            m_loadingInsight.alpha = 1.0f;
            m_loadingNoInsight.alpha = 0.0f;
            LocalizeUpperCase lul = m_loadingQuoteInsight.GetComponent<LocalizeUpperCase>();
            lul.Localize(level.m_loadingKey, string.Empty);
            LocalizeUpperCase luc = m_loadingCaption.GetComponent<LocalizeUpperCase>();
            luc.Localize(level.m_attrKey, string.Empty);

            Insight.InsightEntry insight = slm.GetInsight(level.m_insightId);
            if(insight == null)
            {
                Logging.LogError("Could not find Insight " + level.m_insightId + " for Loading screen");
            }
            else
            {
                // The path is Thumbnails/ plus the thumbnail name plus _Unlocked_Thumbnail, the
                // same key ShowInsightIcon builds.
                string key = "Thumbnails/" + insight.m_thumbnail + "_Unlocked_Thumbnail";
                Texture tex = Resources.Load(key) as Texture;
                m_loadingImage.mainTexture = tex;
            }
        }
    }

    /// <summary>
    /// Anchors w to the transform upTree levels above it and stretches it to fill that rect.
    /// Callers then override single relative anchors as needed.
    /// </summary>
    static public void AnchorToParent(UIWidget w, int upTree = 1)
    {
        Transform t = w.transform;
        for(int i = 0; i < upTree; ++i)
        {
            t = t.parent;
        }
        w.SetAnchor(t);
        w.leftAnchor.relative = 0.0f;
        w.rightAnchor.relative = 1.0f;
        w.bottomAnchor.relative = 0.0f;
        w.topAnchor.relative = 1.0f;
    }

    /// <summary>
    /// Clones the video prefab under m_root, stretches it over its parent and hands the playback
    /// component to the insight to start the movie.
    /// </summary>
    public void PlayVideo(Insight insight)
    {
        GameObject video = NGUITools.AddChild(m_root.gameObject, m_inightVideo.gameObject);

        UIWidget uiWidget = video.GetComponent<UIWidget>();
        AnchorToParent(uiWidget, 1);

        m_currVideo = video.GetComponent<VideoPlayback>();

        insight.StartMovie(m_currVideo);
    }

    /// <summary>
    /// Skipped in capture mode or when tooltip widgets are missing. Keyboards get key glyphs;
    /// gamepads get none.
    /// </summary>
    public void ShowTooltip(string tooltip, InputDevice device, string buttonC = "", string buttonL = "", string buttonR = "", bool and = true)
    {
        if( GameObjectSingleton<GamestateManager>.Instance.CaptureMode )
        {
            Logging.Log( "Not showing tooltip due to CaptureMode being turned on: " + tooltip );
            return;
        }

        if (m_tooltip == null)
        {
            Logging.LogError("Tooltip object was null");
            return;
        }
        
        if (m_tooltipTextMouseKey == null || m_tooltipTextGamepad == null)
        {
            Logging.LogError("Tooltip label not found");
            return;
        }

        bool keyboard = device != null && device is MouseAndKeyboardInputDevice ? true : false;

        // Keyboard cases: a centre key alone, a left and right pair joined by a symbol in the
        // centre label, or no glyph at all.
        if (keyboard)
        {
            if (buttonC.Length > 0)
            {
                m_tooltipBtnL.gameObject.SetActive(false);
                m_tooltipBtnR.gameObject.SetActive(false);
                m_tooltipBtnC.gameObject.SetActive(true);

                m_tooltipBtnLText.gameObject.SetActive(false);
                m_tooltipBtnRText.gameObject.SetActive(false);
                m_tooltipBtnCText.gameObject.SetActive(true);
                m_tooltipBtnCText.text = buttonC;
            }
            else if (buttonL.Length > 0 && buttonR.Length > 0)
            {
                m_tooltipBtnL.gameObject.SetActive(true);
                m_tooltipBtnR.gameObject.SetActive(true);
                m_tooltipBtnC.gameObject.SetActive(false);

                m_tooltipBtnLText.gameObject.SetActive(true);
                m_tooltipBtnRText.gameObject.SetActive(true);
                m_tooltipBtnCText.gameObject.SetActive(true);

                m_tooltipBtnLText.text = buttonL;
                m_tooltipBtnRText.text = buttonR;
                // Example: buttonL Q and buttonR E show Q & E when and is true, and Q / E when it
                // is false.
                m_tooltipBtnCText.text = and ? "&" : "/";
            }
            else
            {
                m_tooltipBtnL.gameObject.SetActive(false);
                m_tooltipBtnR.gameObject.SetActive(false);
                m_tooltipBtnC.gameObject.SetActive(false);

                m_tooltipBtnLText.gameObject.SetActive(false);
                m_tooltipBtnRText.gameObject.SetActive(false);
                m_tooltipBtnCText.gameObject.SetActive(false);
            }
        }
        else
        {
            m_tooltipBtnL.gameObject.SetActive(false);
            m_tooltipBtnR.gameObject.SetActive(false);
            m_tooltipBtnC.gameObject.SetActive(false);

            m_tooltipBtnLText.gameObject.SetActive(false);
            m_tooltipBtnRText.gameObject.SetActive(false);
            m_tooltipBtnCText.gameObject.SetActive(false);
        }

        // Both labels get the text, but only the one for the current device kind is active.
        m_tooltipTextMouseKey.text = tooltip;
        m_tooltipTextMouseKey.gameObject.SetActive( keyboard );
        m_tooltipTextGamepad.text  = tooltip;
        m_tooltipTextGamepad.gameObject.SetActive( !keyboard );

        m_tooltip.PlayForward();
        m_tooltipIsDisplaying = true;
    }

    public void HideTooltip()
    {
        if (m_tooltip == null)
        {
            Logging.LogError("Tooltip object was null");
            return;
        }
        m_tooltip.PlayReverse();
        m_tooltipIsDisplaying = false; 
    }

    /// <summary>
    /// Game audio is paused or resumed with a fade time of 0.0.
    /// </summary>
    static private void SetGameAudioPaused(bool pause)
    {
        if (pause)
        {
            AudioController.PauseCategory("Master/Game", 0.0f);
        }
        else
        {
            AudioController.UnpauseCategory("Master/Game", 0.0f);
        }
    }

    /// <summary>
    /// When pause is true, menu audio is stopped with a fade time of 0.0.
    /// </summary>
    static private void SetMenuAudioPaused(bool pause)
    {
        if (pause)
        {
            AudioController.StopCategory("Master/Menu", 0.0f);
        }
        else
        {
            
        }
    }

    /// <summary>
    /// Blacks out the screen and strips the tooltip, subtitles and loading screen. The tooltip
    /// alpha is saved for ShowInsightComponents, which must follow this call or its restore uses
    /// the field's starting value of 0.
    /// </summary>
    public void HideInsightComponents()
    {
        m_simpleBlack.alpha = 1.0f;
        m_insightComponentsHidden = true;

        // Hide tooltips
        m_tooltipAlpha = m_tooltip.GetComponent<UIWidget>().alpha;
        m_tooltip.GetComponent<UIWidget>().alpha = 0.0f;

        // Hide subtitles
        m_subtitle.text = string.Empty;
        DialogManager dm = Game.Acquire<DialogManager>();
        if (dm.SubtitleLabel != null)
        {
            dm.SubtitleLabel.text = string.Empty;
        }

        m_loadingScreen.alpha = 0.0f;
    }

    /// <summary>
    /// Fades the black overlay with its tween and restores the tooltip alpha. It clears subtitles
    /// again, brings the loading screen back only during a load wait, and refreshes the new-insight
    /// count.
    /// </summary>
    public void ShowInsightComponents()
    {
        m_insightComponentsHidden = false;
        m_simpleBlack.GetComponent<TweenAlpha>().ResetToBeginning();
        m_simpleBlack.GetComponent<TweenAlpha>().PlayForward();

        // Restore tooltips
        m_tooltip.GetComponent<UIWidget>().alpha = m_tooltipAlpha;

        // Restore subtitles
        m_subtitle.text = string.Empty;
        DialogManager dm = Game.Acquire<DialogManager>();
        if (dm.SubtitleLabel != null)
        {
            dm.SubtitleLabel.text = string.Empty;
        }

        if (m_loadingPaused)
        {
            m_loadingScreen.alpha = 1.0f;
        }

        UpdateInsightsViewed();
    }

    /// <summary>
    /// Static helper that reads fonts from the UIManager found through Game. A label without
    /// FontSettings gets the large bitmap font.
    /// </summary>
    static public void SetFont(UILabel l)
    {
        UIManager uiManager = Game.AcquireComponent<UIManager>();
        FontSettings fs     = l.GetComponent<FontSettings>();

        if(fs == null)
        {
            l.bitmapFont = uiManager.m_fontUILarge;
            return;
        }        
        
        // Bitmap labels use the large, small or subtitle font by type. TrueType labels use the
        // subtitle font or the UI font, with spacingX set to 1.
        if(!fs.m_truetype)
        {
            l.trueTypeFont = null;
            if(fs.m_type == FontSettings.FontType.Large)
            {
                l.bitmapFont = uiManager.m_fontUILarge;
            }
            else if(fs.m_type == FontSettings.FontType.UISmall)
            {
                l.bitmapFont = uiManager.m_fontUISmall;
            }
            else
            {
                l.bitmapFont = uiManager.m_fontSubtitle;
            }
        }
        else
        {
            // Clearing the other kind of font makes the label use only the chosen one.
            l.bitmapFont = null;
            l.spacingX = 1;

            if(fs.m_type == FontSettings.FontType.Subtitle)
            {
                l.trueTypeFont = uiManager.m_fontTtfSubtitle;
            }
            else
            {
                l.trueTypeFont = uiManager.m_fontTtfUI;
            }
        }
    }
    
    public bool InsightsShowing
    {
        get
        {
            return m_insightComponentsHidden;
        }
    }

    /// <summary>
    /// Pausing is blocked while insight components are hidden, the co-op popup is up, an error
    /// dialog is showing, the call to action is up, or the profile overlay is visible.
    /// </summary>
    public bool UICanPause
    {
        get
        {
            return !m_insightComponentsHidden && !m_coopPopupIsShowing && !ErrorHandler.IsShowing && !m_insightCallToActionShowing && !m_isProfileLoadShowing;
        }
    }

    /// <summary>
    /// Localizes the prompt labels, fades the prompt in and starts the timer that LateUpdate uses
    /// to hide it after m_cinematicFadeout seconds.
    /// </summary>
    public void ShowCinematicSkip()
    {
        UILabel[] labels = m_cinematicSkip.GetComponentsInChildren<UILabel>();
        foreach (UILabel l in labels)
        {
            PlatformUtils.PlatformLocalize(l, false);
        }

        m_cinematicSkip.PlayForward();
        m_cinematicTimer.StartTiming();
    }

    public void HideCinematicSkip()
    {
        m_cinematicSkip.PlayReverse();
        m_cinematicTimer.StopTiming();
    }

    /// <summary>
    /// True while the fade-out timer runs and no pause or insight menu covers the prompt.
    /// </summary>
    public bool IsShowingCinematicSkip()
    {
        return m_cinematicTimer.IsTiming() && !m_pauseMenuShowing && !m_insightsShowing;
    }

    /// <summary>
    /// During a load it returns false and flags the load as canceled; LateUpdate then launches the
    /// pending scene without a press, and OnZoneReady loads scene index 1. With no load in progress
    /// it returns true.
    /// </summary>
    public bool ForceUserToMainMenu()
    {
        // if loading the game, prevent the user from exiting and redirect to main menu instead
        if(ZoneManager.Instance.UpcomingScene > 0 || m_loadingPaused)
        {
            m_loadRequestCanceled = true;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Repeated calls do nothing while the overlay is shown. Player input stays ignored until
    /// UpdateProfileLoadingScreen hides it.
    /// </summary>
    public void ShowProfileLoadingScreen()
    {
        if (m_isProfileLoadShowing)
        {
            return;
        }

        m_profileLoading.GetComponent<TweenAlpha>().PlayForward();

        m_profileDotsTimer.StartTiming();

        m_isProfileLoadShowing = true;

        InputSystem.SetPlayerInputIgnoredPaused(true);
    }

    /// <summary>
    /// Called by LateUpdate while the overlay is up. Nothing happens until HideProfileLoadingScreen
    /// starts the hide timer; after m_hideProfileLoadingTime (1 s) it fades out and returns input
    /// unless the game is paused.
    /// </summary>
    public void UpdateProfileLoadingScreen()
    {
        if (!m_hideProfileLoadingTimer.IsTiming())
        {
            return;
        }

        if (m_hideProfileLoadingTimer.HasElapsed(m_hideProfileLoadingTime))
        {
            m_hideProfileLoadingTimer.StopTiming();

            m_profileLoading.GetComponent<TweenAlpha>().PlayReverse();

            m_profileDotsTimer.StopTiming();

            m_isProfileLoadShowing = false;

            if (!GameObjectSingleton<GamestateManager>.Instance.IsGamePaused())
            {
                InputSystem.SetPlayerInputIgnoredPaused(false);
            }
        }
    }

    /// <summary>
    /// Only starts the hide delay; UpdateProfileLoadingScreen does the actual hiding.
    /// </summary>
    public void HideProfileLoadingScreen()
    {
        m_hideProfileLoadingTimer.StartTiming();
    }

    public bool IsAccessingProfile
    {
        get
        {
            return m_isProfileLoadShowing;
        }
    }

    public void RefreshCurrentMenu()
    {
        MenuPanel.RefreshCurrentMenu();
    }

    public bool UseAltControlMapping()
    {
        return m_useAltControls.Integer > 0;
    }

    /// <summary>
    /// A language change re-localizes every label. Framerate notices push an error dialog, and a
    /// performance notice sets m_performanceWarning.
    /// </summary>
    public void OnSystemNotification(uint notification, uint subnotification, EventArgs args)
    {
        if (notification == (uint)SystemNotifier.TitleNotification.Language)
        {
            MIVIRO.Localization loc = Game.Acquire<MIVIRO.Localization>();

            // Passing true includes inactive labels, so hidden panels are re-localized as well.
            UILabel[] list = GetComponentsInChildren<UILabel>(true);
            for (int i = 0; i < list.Length; ++i)
            {
                FontSettings fs = list[i].GetComponent<FontSettings>();
                UILocalize ul = list[i].GetComponent<UILocalize>();

                PlatformUtils.PlatformLocalize(list[i], false);
            }
        }
        else if (notification == (uint)SystemNotifier.TitleNotification.InadequateFramerate)
        {
            InadequateFramerateArgs inadequateFramerateArgs = args as InadequateFramerateArgs;
            // A drop on the title screen records the measured rate for the dialog; other drops
            // push the general framerate error.
            if (inadequateFramerateArgs.m_title == true)
            {
                ErrorHandler.Instance.TitleScreenFramerate = inadequateFramerateArgs.m_rate;
                ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.InadequateTitleFramerate);
            }
            else
            {
                ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.InadequateFramerate);
            }
        }
        else if(notification == (uint)SystemNotifier.TitleNotification.PerformanceWarning)
        {
            m_performanceWarning = true;
        }
    }

    #region Event handlers

    /// <summary>
    /// Shows the loading screen for the target zone and stops dialog.
    /// </summary>
    void OnSceneLoadCommence(GameEvent gameEvent, GameObject sender, GameEventArgs args)
    {
        ZoneEventArgs zoneArgs = (ZoneEventArgs)args;
        ToggleLoadScreen(true, zoneArgs.ZoneID);

        DialogManager dm = Game.Acquire<DialogManager>();
        dm.Stop();

        // StopAllCoroutines cancels any ducking fade left from an earlier load stage before new
        // fades start for both categories.
        StopAllCoroutines();
        StartCoroutine(MIVIRO.AudioControllerUtility.FadeDuckingRoutine("Master/Game", 1.0f, 1.0f));
        StartCoroutine(MIVIRO.AudioControllerUtility.FadeDuckingRoutine("Master/Title", 1.0f, 1.0f));
    }

    void OnSceneLoadProgress(GameEvent gameEvent, GameObject sender, GameEventArgs args)
    {
        // No Visible Changes to UI
    }

    /// <summary>
    /// Switches the loading screen to its confirmation wait, then runs the game-validity check.
    /// </summary>
    void OnSceneLoadComplete(GameEvent gameEvent, GameObject sender, GameEventArgs args)
    {
        ZoneEventArgs zoneArgs = (ZoneEventArgs)args;
        PauseLoading(zoneArgs.ZoneID);

        // check to see if the game is valid
        Game.CheckValidGame();
    }

    /// <summary>
    /// Ends the load wait: restores normal time, removes credits, hides the loading screen, and
    /// starts the ducking fades with 0.0.
    /// </summary>
    void OnZoneReady(GameEvent gameEvent, GameObject sender, GameEventArgs args)
    {
        m_loadingPaused = false;
        Time.timeScale = 1.0f;

        HideCredits();

        ToggleLoadScreen(false);

        StopAllCoroutines();
        StartCoroutine(MIVIRO.AudioControllerUtility.FadeDuckingRoutine("Master/Game", 0.0f, 1.0f));
        StartCoroutine(MIVIRO.AudioControllerUtility.FadeDuckingRoutine("Master/Title", 0.0f, 1.0f));

        // A canceled load still reaches this point; the flag is cleared, then scene index 1 is
        // loaded.
        if(m_loadRequestCanceled)
        {
            m_loadRequestCanceled = false;
            Application.LoadLevel(1);
        }
    }
    #endregion
}
