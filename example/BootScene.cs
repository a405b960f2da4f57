/*
 * Builds in code the objects that the boot scene and the level scenes hold, so the game's scripts
 * can run with blank art. SetPaths points Application at the Assets folder, which it finds by
 * walking up from the program and working folders. BuildBoot hooks BuildLevel to
 * EngineHost.LevelLoading, then builds the Game with its manager prefabs, the title zone and the
 * logo screens. Private fields are filled through reflection by name, so renaming one fails only
 * at run time. The menu panels are kept in static fields, and the order of building matters: item
 * prefabs before panels, ConfirmMenu before any confirmed option, and child menus before the menus
 * that push them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The boot scene, as Unity's player would load it from the project's scene and prefabs (which are not here):
/// the Game object with its prefabs (GamestateManager, UIManager with ErrorHandler and the NGUI widgets and menu
/// prefabs of their fields, SaveLoadManager, PlayerHealthManager), and the level zones. Art is left blank.
/// </summary>
public static class BootScene
{
	// The menu prefabs, for whoever needs to find their instances.
	public static MenuPanel TitleMenu, PauseMenu, OptionsMenu, AudioMenu, VideoMenu, LanguageMenu, ChapterMenu, InsightMenu, CreditsMenu, ConfirmMenu;
	/// <summary>
	/// BuildMenus fills all of these menu fields while BuildUIManager runs; they are null until
	/// then.
	/// </summary>
	public static MenuPanel ControlsMenu, BindingsMenu, RumbleMenu, JoinConfirmMenu;

	/// <summary>The game's Assets folder: the 001_Assets/src/Assets above the program or the working folder.</summary>
	public static string FindAssets()
	{
		// The program's base folder is tried first, then the working folder. From each one the
		// search climbs parent by parent up to the root, and the first Assets folder found wins.
		// For example, a program in X/bin/Debug finds X/001_Assets/src/Assets if it exists under
		// X.
		foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "001_Assets", "src", "Assets");
				if (Directory.Exists(p))
					return p;
			}
		// Reached only when neither chain of parents holds the folder.
		throw new DirectoryNotFoundException("001_Assets/src/Assets");
	}

	/// <summary>Points the engine at the game's assets and at the folder where the player keeps its files.</summary>
	public static void SetPaths(string persistentDataPath)
	{
		// FindAssets throws before persistentDataPath is touched, so a failed search leaves both
		// paths as they were.
		Application.dataPath = FindAssets();
		Application.persistentDataPath = persistentDataPath;
		// Directory.CreateDirectory does nothing when the folder already exists, so repeated boots
		// are fine.
		Directory.CreateDirectory(persistentDataPath);
	}

	/// <summary>The boot scene (build index 0) as the player loads it: the Game, the title's zone and the logos; each
	/// level scene brings its zone as it loads.</summary>
	public static void BuildBoot()
	{
		// Subscribed before anything is built, so every later level load builds its zone; the
		// scene name is ignored and only the build index counts.
		EngineHost.LevelLoading += (index, name) => BuildLevel(index);
		BuildGame();
		BuildTitle();
		BuildLogoScreens();
	}

	/// <summary>Creates the Game object with its prefabs: its Awake boots the agents and instantiates the prefabs.</summary>
	public static Game BuildGame()
	{
		// Each manager prefab gets its component here but is not instantiated. Game receives them
		// in m_prefabs and, per its summary, instantiates them in its Awake.
		GameObject gamestate = EngineHost.CreatePrefab("GamestateManager");
		gamestate.AddComponent<GamestateManager>();
		GameObject saveLoad = EngineHost.CreatePrefab("SaveLoadManager");
		saveLoad.AddComponent<SaveLoadManager>();
		GameObject health = EngineHost.CreatePrefab("PlayerHealthManager");
		health.AddComponent<PlayerHealthManager>();
		GameObject ui = BuildUIManager();
		GameObject audio = BuildAudioController();

		GameObject gamePrefab = EngineHost.CreatePrefab("Game");
		Game game = gamePrefab.AddComponent<Game>();
		// m_prefabs is non-public. If it is renamed, GetField returns null and SetValue throws a
		// NullReferenceException.
		typeof(Game).GetField("m_prefabs", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(game, new GameObject[] { audio, gamestate, ui, saveLoad, health });
		// gamePrefab stays a template. The Game returned is the component on the instantiated
		// copy, which is renamed to "Game".
		GameObject instance = (GameObject)UnityEngine.Object.Instantiate(gamePrefab);
		instance.name = "Game";
		return instance.GetComponent<Game>();
	}

	/// <summary>The AudioController prefab: the items the game's code plays by name, each in the category whose volume it
	/// follows (the menu sounds in Master/Menu/Sound, the insight unlocked in Master/Game/Sound).</summary>
	static GameObject BuildAudioController()
	{
		GameObject prefab = EngineHost.CreatePrefab("AudioController");
		// Each item is grouped under the category whose volume it follows; the names are the ones
		// the game plays by.
		AudioCategory menu = new AudioCategory("Master/Menu/Sound");
		AudioCategory game = new AudioCategory("Master/Game/Sound");
		menu.AudioItems = new AudioItem[] { new AudioItem("SFX_Menu_Slider"), new AudioItem("SFX_Menu_Flip"), new AudioItem("SFX_Menu_Highlight"),
			new AudioItem("SFX_Menu_Accept"), new AudioItem("SFX_Menu_Cancel") };
		game.AudioItems = new AudioItem[] { new AudioItem("Sfx_Insight_Unlocked") };
		prefab.AddComponent<AudioController>().AudioCategories = new AudioCategory[] { menu, game };
		return prefab;
	}

	/// <summary>The boot scene's logo screens: two logos fading in and out over a faded background (blank textures).</summary>
	public static LogoScreens BuildLogoScreens()
	{
		GameObject go = new GameObject("LogoScreens");
		// The object stays inactive while its fields are set, so the Awake and OnEnable that Unity
		// defers on inactive objects see them filled once SetActive(true) runs.
		go.SetActive(false);
		LogoScreens logos = go.AddComponent<LogoScreens>();
		// The whole sequence fades over 5 seconds (keys at 0, 1, 4 and 5); each logo fades over
		// 2.5 seconds (keys at 0, 0.5, 2 and 2.5).
		logos.m_curve = Fades(5f);
		List<LogoScreens.LogoScreen> screens = new List<LogoScreens.LogoScreen>();
		foreach (string name in new string[] { "PublisherLogo", "DeveloperLogo" })
		{
			LogoScreens.LogoScreen screen = new LogoScreens.LogoScreen();
			screen.m_background = new Texture2D(1, 1);
			screen.m_logo = new Texture2D(1, 1);
			screen.m_logo.name = name;
			screen.m_curve = Fades(2.5f);
			screens.Add(screen);
		}
		// Both fields are private. SetValue throws an ArgumentException if m_logoScreens cannot
		// hold a List of LogoScreen.
		typeof(LogoScreens).GetField("m_logoScreens", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(logos, screens);
		typeof(LogoScreens).GetField("m_backgroundTexture", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(logos, new Texture2D(1, 1));
		go.SetActive(true);
		return logos;
	}

	// an alpha curve: fades in over the first fifth, holds, fades out over the last fifth
	static AnimationCurve Fades(float duration)
	{
		// For a duration of 5 the keys are 0 at 0, 1 at 1, 1 at 4 and 0 at 5.
		return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(duration * 0.2f, 1f), new Keyframe(duration * 0.8f, 1f), new Keyframe(duration, 0f));
	}

	/// <summary>A level scene as it loads (for EngineHost.LevelLoading): the title scene (build index 1) holds the default
	/// zone 0, a chapter's scene the zone that the game's level list gives for its build index; other scenes load empty.</summary>
	public static Zone BuildLevel(int buildIndex)
	{
		// Build index 1 is the title scene. It gets only zone 0, with no ground and no spawners.
		if (buildIndex == 1)
			return BuildTitle();
		// The first Levels entry whose m_index equals the build index wins, and its m_id becomes
		// the zone id.
		foreach (ZoneManager.SceneEntry level in ZoneManager.Instance.Levels)
			if (level.m_index == buildIndex)
			{
				Zone zone = BuildZone(level.m_id);
				GameObject ground = new GameObject("Ground");
				ground.transform.parent = zone.transform;
				// The box is centred at y = -0.5 and is 1 tall, so its top face lies at y = 0,
				// where the spawners stand. It spans 100 units along x and 10 along z.
				ground.transform.position = new Vector3(0f, -0.5f, 0f);
				ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 10f);
				// The girl spawns at x = 2 and the fox at x = 1, both standing on the ground's top
				// face.
				Spawner(zone, ActorType.Girl, PlayerPrefab<GirlAnimController>("Girl"), new Vector3(2f, 0f, 0f));
				Spawner(zone, ActorType.Companion, PlayerPrefab<FoxAnimController>("Fox"), new Vector3(1f, 0f, 0f));
				return zone;
			}
		// A build index that is neither the title nor listed in Levels builds nothing.
		return null;
	}

	/// <summary>A player prefab: the character on its motor, its animation controller, its path, the player with its health, the deadzone the camera follows (the girl with her attachment nodes and inventory).</summary>
	public static GameObject PlayerPrefab<T>(string name) where T : CharacterAnimBase
	{
		GameObject prefab = EngineHost.CreatePrefab(name);
		prefab.tag = "CanTrigger";
		prefab.layer = LayerMask.NameToLayer("Player");
		prefab.AddComponent<Animator>();
		prefab.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<ActorController>();
		prefab.AddComponent<T>();
		prefab.AddComponent<PathController>();
		prefab.AddComponent<Player>();
		prefab.AddComponent<Deadzone>();
		// The test compares the exact type, so a subclass of GirlAnimController gets no
		// AttachmentNodes or Inventory.
		if (typeof(T) == typeof(GirlAnimController))
		{
			prefab.AddComponent<AttachmentNodes>();
			prefab.AddComponent<Inventory>();
		}
		return prefab;
	}

	/// <summary>A player's spawner in a level's zone, with the prefab it spawns.</summary>
	public static PlayerSpawner Spawner(Zone zone, ActorType type, GameObject prefab, Vector3 position)
	{
		// The name comes from the enum's name, for example "GirlSpawner".
		GameObject go = new GameObject(type + "Spawner");
		go.transform.parent = zone.transform;
		go.transform.position = position;
		PlayerSpawner spawner = go.AddComponent<PlayerSpawner>();
		spawner.m_actorType = type;
		spawner.m_playerPrefab = prefab;
		return spawner;
	}

	/// <summary>The title at boot: the boot scene holds the title's default zone 0, as the title scene does when the game returns to it.</summary>
	public static Zone BuildTitle()
	{
		return BuildZone(0);
	}

	/// <summary>A level's zone with its camera rig, enabled once built (as a level scene holds it); the next frame readies it.</summary>
	public static Zone BuildZone(int zoneId)
	{
		GameObject zoneObject = new GameObject("Zone" + zoneId);
		// The zone is built while inactive for the same deferred Awake reason as the logos; its
		// private m_zoneCamera is set before SetActive(true).
		zoneObject.SetActive(false);
		GameObject cameraObject = new GameObject("ZoneCamera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.parent = zoneObject.transform;
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<DynamicCamera>();
		cameraObject.AddComponent<CameraTransitionController>();
		cameraObject.AddComponent<LockedCamera>();
		DeathCamera deathCamera = cameraObject.AddComponent<DeathCamera>();
		// Both death-camera curves rise linearly from 0 to 1 over one unit of time.
		deathCamera.m_panCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		deathCamera.m_zoomCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		GameObject aspectObject = new GameObject("AspectRatio");
		aspectObject.transform.parent = cameraObject.transform;
		AspectRatio aspect = aspectObject.AddComponent<AspectRatio>();
		// The orthographic camera sits on its own child object, apart from the zone's main camera;
		// the four letterbox bars are parented under it.
		aspect.m_orthoCamera = aspectObject.AddComponent<Camera>();
		aspect.m_orthoCamera.orthographic = true;
		aspect.m_top = new GameObject("LetterboxTop");
		aspect.m_bottom = new GameObject("LetterboxBottom");
		aspect.m_left = new GameObject("LetterboxLeft");
		aspect.m_right = new GameObject("LetterboxRight");
		foreach (GameObject bar in new GameObject[] { aspect.m_top, aspect.m_bottom, aspect.m_left, aspect.m_right })
			bar.transform.parent = aspectObject.transform;
		ZoneCamera zoneCamera = cameraObject.AddComponent<ZoneCamera>();
		Zone zone = zoneObject.AddComponent<Zone>();
		zone.ZoneID = zoneId;
		// m_zoneCamera is private. A rename makes GetField return null and this line throw.
		typeof(Zone).GetField("m_zoneCamera", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(zone, zoneCamera);
		zoneObject.SetActive(true);
		return zone;
	}

	// ----- the UIManager prefab -----

	static GameObject Node(string name, GameObject parent)
	{
		GameObject go = EngineHost.CreatePrefab(name);
		// A null parent leaves the node at the root of the hierarchy.
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	static UIWidget Widget(string name, GameObject parent)
	{
		return Node(name, parent).AddComponent<UIWidget>();
	}

	static UILabel Label(string name, GameObject parent, string key = null)
	{
		UILabel label = Node(name, parent).AddComponent<UILabel>();
		// A null key adds no UILocalize, while string.Empty still adds one with an empty key.
		if (key != null)
			label.gameObject.AddComponent<UILocalize>().key = key;
		return label;
	}

	static UITexture Texture(string name, GameObject parent)
	{
		return Node(name, parent).AddComponent<UITexture>();
	}

	static TweenAlpha Fade(GameObject go, float from, float to)
	{
		// Each tween starts disabled with a 0.25-second duration, so nothing fades until it is
		// enabled.
		TweenAlpha t = go.AddComponent<TweenAlpha>();
		t.from = from;
		t.to = to;
		t.duration = 0.25f;
		t.enabled = false;
		return t;
	}

	static T Faded<T>(T w, float from = 0f, float to = 1f) where T : UIWidget
	{
		// The widget's alpha starts at the tween's from value, so a Faded widget is invisible by
		// default (0 to 1).
		w.alpha = from;
		Fade(w.gameObject, from, to);
		return w;
	}

	static LocalizeUpperCase Upper(UILabel label)
	{
		LocalizeUpperCase l = label.gameObject.AddComponent<LocalizeUpperCase>();
		// The key and prefix are left empty; only the loading quotes also get m_uppercase set to
		// true.
		l.m_localizationKey = string.Empty;
		l.m_prefix = string.Empty;
		return l;
	}

	public static GameObject BuildUIManager()
	{
		GameObject root = Node("UIManager", null);
		UIManager ui = root.AddComponent<UIManager>();
		ErrorHandler errors = root.AddComponent<ErrorHandler>();
		// The hierarchy runs UIManager, then UI Root, then Camera, and every screen widget hangs
		// under that camera.
		GameObject cam = Node("Camera", Node("UI Root", root));
		cam.AddComponent<Camera>();
		cam.AddComponent<UICamera>();

		UIWidget menus = Widget("Root", cam);
		// The menu root is sized to the screen as it is at build time.
		menus.width = Screen.width;
		menus.height = Screen.height;
		ui.m_root = menus.transform;
		// The background fades from 0 up to UIManager.StandardDimValue, and UIManager keeps its
		// tween rather than the widget.
		ui.m_background = Faded(Widget("Background", cam), 0f, UIManager.StandardDimValue).GetComponent<TweenAlpha>();
		ui.m_creditsContainer = Node("Credits", cam);
		ui.m_simpleBlack = Faded(Texture("SimpleBlack", cam));
		ui.m_watermark = Label("Watermark", cam);
		ui.m_subtitle = Label("Subtitle", cam, string.Empty);

		// loading screen
		ui.m_loadingScreen = Faded(Widget("LoadingScreen", cam));
		GameObject loading = ui.m_loadingScreen.gameObject;
		ui.m_loadingText = Faded(Label("LoadingText", loading, "UI.Loading"));
		ui.m_loadingInsight = Faded(Widget("LoadingInsight", loading));
		// The no-insight variant gets no fade of its own; it shows through the loading screen's
		// alpha.
		ui.m_loadingNoInsight = Widget("LoadingNoInsight", loading);
		ui.m_loadingQuoteNoInsight = Label("Quote", ui.m_loadingNoInsight.gameObject);
		Upper(ui.m_loadingQuoteNoInsight).m_uppercase = true;
		ui.m_loadingAttr = Label("Attribution", ui.m_loadingNoInsight.gameObject);
		Upper(ui.m_loadingAttr);
		ui.m_loadingQuoteInsight = Label("Quote", ui.m_loadingInsight.gameObject);
		Upper(ui.m_loadingQuoteInsight).m_uppercase = true;
		ui.m_loadingCaption = Label("Caption", ui.m_loadingInsight.gameObject);
		Upper(ui.m_loadingCaption);
		ui.m_loadingImage = Texture("Image", ui.m_loadingInsight.gameObject);
		ui.m_insightIconLoading = Faded(Widget("InsightIconLoading", loading));
		Label("Text", ui.m_insightIconLoading.gameObject);

		// insight icon, call to action and counters
		ui.m_insightIcon = Faded(Widget("InsightIcon", cam));
		Label("Text", ui.m_insightIcon.gameObject);
		ui.m_insightIconTitle = Label("Title", ui.m_insightIcon.gameObject);
		ui.m_insightIconGlyphText = Label("GlyphText", ui.m_insightIcon.gameObject);
		ui.m_insightIconGlyphBkgd = Texture("GlyphBkgd", ui.m_insightIcon.gameObject);
		ui.m_insightTooltip = Faded(Widget("InsightTooltip", cam)).GetComponent<TweenAlpha>();
		ui.m_insightTexture = Texture("Texture", ui.m_insightTooltip.gameObject);
		ui.m_insightAction = Label("Action", ui.m_insightTooltip.gameObject, "UI.Watch");
		ui.m_insightLoadingText = Label("InsightLoadingText", loading);
		// the count of new insights shows with the insight icon of the loading screen
		ui.m_insightNewText = Label("InsightNewText", ui.m_insightIconLoading.gameObject);
		ui.m_insightNewGlyphText = Label("InsightNewGlyphText", ui.m_insightIconLoading.gameObject);
		ui.m_insightNewGlyphBkgd = Texture("InsightNewGlyphBkgd", ui.m_insightIconLoading.gameObject);
		// The video player is built with no parent and only linked from UIManager.
		ui.m_inightVideo = BuildVideoPlayback();

		// tooltip
		UIWidget tooltip = Faded(Widget("Tooltip", cam));
		ui.m_tooltip = tooltip.GetComponent<TweenAlpha>();
		ui.m_tooltipTextMouseKey = Label("TextMouseKey", tooltip.gameObject);
		ui.m_tooltipTextGamepad = Label("TextGamepad", tooltip.gameObject);
		ui.m_tooltipBtnCText = Label("BtnCText", tooltip.gameObject);
		ui.m_tooltipBtnLText = Label("BtnLText", tooltip.gameObject);
		ui.m_tooltipBtnRText = Label("BtnRText", tooltip.gameObject);
		ui.m_tooltipBtnC = Texture("BtnC", tooltip.gameObject);
		ui.m_tooltipBtnL = Texture("BtnL", tooltip.gameObject);
		ui.m_tooltipBtnR = Texture("BtnR", tooltip.gameObject);

		// popups and prompts
		UIWidget coop = Faded(Widget("CoopPopup", cam));
		ui.m_coopPopup = coop.GetComponent<TweenAlpha>();
		Label("Title", coop.gameObject, "UI.CoopPopup.Title");
		ui.m_coopGlyphBkgd = Texture("GlyphBkgd", coop.gameObject);
		ui.m_coopGlyphText = Label("GlyphText", coop.gameObject);
		UIWidget skip = Faded(Widget("CinematicSkip", cam));
		ui.m_cinematicSkip = skip.GetComponent<TweenAlpha>();
		Label("Text", skip.gameObject, "UI.CinematicSkip");
		ui.m_showDeviceInit = Faded(Widget("DeviceInit", cam));
		Label("Text", ui.m_showDeviceInit.gameObject, "UI.InputInit");
		ui.m_profileLoading = Faded(Widget("ProfileLoading", cam));
		Label("Text", ui.m_profileLoading.gameObject, "Console.AccessingProfile");
		ui.m_savingIcon = Faded(Texture("SavingIcon", cam));
		ui.m_players = Widget("Players", cam);
		ui.m_playerSignIn = Label("SignIn", ui.m_players.gameObject);
		ui.m_player1Name = Label("Player1", ui.m_players.gameObject);
		// A linear curve that maps the slider's 0 to 1 onto a sensitivity of 0 to 1.
		ui.m_sliderToMouseSensitivity = AnimationCurve.Linear(0f, 0f, 1f, 1f);

		// menus
		BuildMenus(ui);
		ui.m_confirmPrefab = ConfirmMenu.gameObject;
		ui.m_confirmText = "UI.Confirm.UnsavedChanges";
		ui.m_confirmText2 = "UI.Confirm.UnsavedChanges.Description";

		// error dialogs
		errors.m_errorRootNode = Widget("Errors", cam);
		errors.m_errorDialogPrefab = BuildErrorDialog();
		List<ErrorHandler.ErrorDialogDef> defs = new List<ErrorHandler.ErrorDialogDef>();
		// One definition is made for each value of ErrorDialogType, in the enum's order. For
		// CorruptSave the keys are "UI.Error.CorruptSave.Title" and
		// "UI.Error.CorruptSave.Description".
		foreach (ErrorHandler.ErrorDialogType type in Enum.GetValues(typeof(ErrorHandler.ErrorDialogType)))
		{
			ErrorHandler.ErrorDialogDef def = new ErrorHandler.ErrorDialogDef();
			def.m_type = type;
			def.m_title = "UI.Error." + type + ".Title";
			def.m_subtitle = "UI.Error." + type + ".Description";
			// The defaults are confirm as Resume labelled "UI.Continue" and a cancel with empty
			// text and the action Nothing; three types override them below.
			def.m_confirmAction = MenuPanel.MenuOptionAction.Resume;
			def.m_confirm = "UI.Continue";
			def.m_cancelAction = MenuPanel.MenuOptionAction.Nothing;
			def.m_cancel = string.Empty;
			// the actions the game's ErrorHandler takes from these dialogs
			if (type == ErrorHandler.ErrorDialogType.PromptForKeyBinding)
			{
				def.m_confirmAction = MenuPanel.MenuOptionAction.Nothing;
				def.m_cancelAction = MenuPanel.MenuOptionAction.CancelRebind;
				def.m_cancel = "UI.Cancel";
			}
			else if (type == ErrorHandler.ErrorDialogType.CorruptSave)
			{
				def.m_confirmAction = MenuPanel.MenuOptionAction.DeleteCorruptedData;
				def.m_confirm = "UI.Error.CorruptSave.Delete";
			}
			else if (type == ErrorHandler.ErrorDialogType.SignInforHelp)
				def.m_confirmAction = MenuPanel.MenuOptionAction.ProfileSignIn;
			defs.Add(def);
		}
		errors.m_errors = defs.ToArray();
		return root;
	}

	static VideoPlayback BuildVideoPlayback()
	{
		UIWidget screen = Faded(Widget("InsightMovie", null));
		// The scale tween starts disabled, like the fades.
		screen.gameObject.AddComponent<TweenScale>().enabled = false;
		VideoPlayback playback = screen.gameObject.AddComponent<VideoPlayback>();
		playback.m_controls = Node("Controls", screen.gameObject);
		Label("Close", playback.m_controls, "UI.InsightMovie.Controls");
		return playback;
	}

	static GameObject BuildErrorDialog()
	{
		// The dialog prefab has no parent; all six labels go through Upper.
		UIWidget dialog = Faded(Widget("ErrorDialog", null));
		ErrorDialog ed = dialog.gameObject.AddComponent<ErrorDialog>();
		ed.m_title = Upper(Label("Title", dialog.gameObject));
		ed.m_subtitle = Upper(Label("Subtitle", dialog.gameObject));
		ed.m_extraTitle = Upper(Label("ExtraTitle", dialog.gameObject));
		ed.m_extraSubtitle = Upper(Label("ExtraSubtitle", dialog.gameObject));
		ed.m_confirm = Upper(Label("Confirm", dialog.gameObject));
		ed.m_cancel = Upper(Label("Cancel", dialog.gameObject));
		return dialog.gameObject;
	}

	// ----- the menu prefabs -----

	static MenuButton s_button;
	static MenuSlider s_slider;
	static MenuList s_list;

	static MenuPanel.MenuOption Option(MenuPanel.MenuOptionAction type, string key, MenuPanel push = null)
	{
		// Every text field other than the key is set to empty, and push stays null unless a menu
		// is given.
		MenuPanel.MenuOption o = new MenuPanel.MenuOption();
		o.m_type = type;
		o.m_name = string.Empty;
		o.m_nameKey = key;
		o.m_subtitle = string.Empty;
		o.m_confirmText = string.Empty;
		o.m_confirmText2 = string.Empty;
		o.m_pushMenu = push;
		return o;
	}

	static MenuPanel.MenuOption Styled(MenuPanel.MenuOption o, MenuPanel.MenuOptionStyle style, MenuList.MenuListAction list = MenuList.MenuListAction.OnOff)
	{
		// When no list type is given it is OnOff, which matters only for the List style.
		o.m_style = style;
		o.m_listType = list;
		return o;
	}

	static MenuPanel.MenuOption Confirmed(MenuPanel.MenuOption o, string text, string text2 = "")
	{
		// Reads ConfirmMenu, so this works only after ConfirmMenu has been built.
		o.m_confirmPrefab = ConfirmMenu.gameObject;
		o.m_confirmText = text;
		o.m_confirmText2 = text2;
		return o;
	}

	// an option with no text of its own: its label shows its action's name
	static MenuPanel.MenuOption Named(MenuPanel.MenuOptionAction type)
	{
		MenuPanel.MenuOption o = Option(type, string.Empty);
		// The label is the enum's name, for example "ShowHelp".
		o.m_name = type.ToString();
		return o;
	}

	static MenuPanel Panel(string name, string titleKey, params MenuPanel.MenuOption[] options)
	{
		// The title key goes both to m_titleKey and to the UILocalize on the Title label. The
		// options array is stored as it was passed.
		UIWidget w = Faded(Widget(name, null));
		MenuPanel p = w.gameObject.AddComponent<MenuPanel>();
		p.m_title = string.Empty;
		p.m_titleKey = titleKey;
		p.m_subtitle = string.Empty;
		p.m_menuTitlePrefab = Label("Title", w.gameObject, titleKey);
		p.m_menuSubtitlePrefab = Label("Subtitle", w.gameObject, string.Empty);
		p.m_menu = Node("Grid", w.gameObject).AddComponent<UIGrid>();
		// Options are stacked vertically in the grid.
		p.m_menu.arrangement = UIGrid.Arrangement.Vertical;
		p.m_menuButtonPrefab = s_button;
		p.m_menuSliderPrefab = s_slider;
		p.m_menuListPrefab = s_list;
		p.m_menuOptions = options;
		p.singleLabels = new List<BELVONIALocalizeSingleLabel>();
		return p;
	}

	static void BuildMenuItems()
	{
		// button
		UIWidget b = Widget("MenuButton", null);
		s_button = b.gameObject.AddComponent<MenuButton>();
		s_button.m_button = b.gameObject.AddComponent<UIButton>();
		s_button.m_label = Label("Label", b.gameObject, string.Empty);
		s_button.m_date = Label("Date", b.gameObject);
		s_button.m_thumbnailFrameGlow = Texture("Glow", b.gameObject);
		Fade(s_button.m_thumbnailFrameGlow.gameObject, 0f, 1f);
		s_button.m_textureName = string.Empty;

		// slider
		UIWidget s = Widget("MenuSlider", null);
		s_slider = s.gameObject.AddComponent<MenuSlider>();
		s_slider.m_slider = s.gameObject.AddComponent<UISlider>();
		// Eleven steps let the slider stop at 0, 0.1, and so on up to 1.
		s_slider.m_slider.numberOfSteps = 11;
		s_slider.m_title = Label("Title", s.gameObject, string.Empty);
		s_slider.m_value = Label("Value", s.gameObject);
		s_slider.m_slider.backgroundWidget = Widget("Background", s.gameObject);
		s_slider.m_slider.foregroundWidget = Widget("Foreground", s.gameObject);
		// A disabled color tween sits on the title, the value and both bars.
		foreach (UIWidget tinted in new UIWidget[] { s_slider.m_title, s_slider.m_value, s_slider.m_slider.backgroundWidget, s_slider.m_slider.foregroundWidget })
			tinted.gameObject.AddComponent<TweenColor>().enabled = false;

		// list, with its selection prefab
		UIWidget sel = Widget("Selection", null);
		// The selection prefab is built first so the list can reference it.
		sel.gameObject.AddComponent<MenuListSelection>();
		Fade(sel.gameObject, 0f, 1f);
		sel.gameObject.AddComponent<TweenPosition>().enabled = false;
		Label("Label", sel.gameObject, string.Empty);
		UIWidget l = Widget("MenuList", null);
		s_list = l.gameObject.AddComponent<MenuList>();
		s_list.m_title = Label("Title", l.gameObject, string.Empty);
		GameObject frame = Node("Frame", l.gameObject);
		// A 300 by 40 clip window, centred on the frame, shows only part of the list's grid.
		frame.AddComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 300f, 40f);
		s_list.m_grid = Node("Grid", frame).AddComponent<UIGrid>();
		s_list.m_selectionPrefab = sel;
		s_list.m_selectionArrows = new UILabel[] { Label("Left", l.gameObject), Label("Right", l.gameObject) };
		s_list.m_selectionOptions = new MenuList.MenuListOption[0];
	}

	static void BuildMenus(UIManager ui)
	{
		BuildMenuItems();
		// This one back option is shared, as the same instance, by the Language, Rumble, Options
		// and Credits panels.
		MenuPanel.MenuOption back = Option(MenuPanel.MenuOptionAction.PopMenu, "UI.Back");

		ConfirmMenu = Panel("ConfirmMenu", "UI.Confirm.Title",
			Option(MenuPanel.MenuOptionAction.Ok, "UI.Yes"),
			Option(MenuPanel.MenuOptionAction.Cancel, "UI.No"));
		// a settings menu asks before leaving with changes: Yes applies them (PopMenu), No drops them (Ok)
		MenuPanel applyConfirm = Panel("ApplyConfirmMenu", "UI.Confirm.UnsavedChanges",
			Option(MenuPanel.MenuOptionAction.PopMenu, "UI.Yes"),
			Option(MenuPanel.MenuOptionAction.Ok, "UI.No"));
		MenuPanel.MenuOption backApplying = Option(MenuPanel.MenuOptionAction.PopMenu, "UI.Back");
		// The apply-back option confirms through applyConfirm with the unsaved-changes texts;
		// every settings panel that ends with it shares it.
		backApplying.m_confirmPrefab = applyConfirm.gameObject;
		backApplying.m_confirmText = "UI.Confirm.UnsavedChanges";
		backApplying.m_confirmText2 = "UI.Confirm.UnsavedChanges.Description";

		AudioMenu = Panel("AudioMenu", "UI.Audio.Title",
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.Audio.Music"), MenuPanel.MenuOptionStyle.Slider),
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.Audio.Effects"), MenuPanel.MenuOptionStyle.Slider),
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.Audio.Voice"), MenuPanel.MenuOptionStyle.Slider),
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.Audio.Insights"), MenuPanel.MenuOptionStyle.Slider),
			Option(MenuPanel.MenuOptionAction.ResetToDefault, "UI.ResetToDefault"),
			backApplying);
		SoundSettings sound = AudioMenu.gameObject.AddComponent<SoundSettings>();
		// These indices match the order of the four sliders above: music 0, effects 1, voice 2,
		// insights 3.
		sound.m_musicSliderIndex = 0;
		sound.m_effectsSliderIndex = 1;
		sound.m_voiceSliderIndex = 2;
		sound.m_insightSliderIndex = 3;

		VideoMenu = Panel("VideoMenu", "UI.VideoSettings.Title",
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.VideoSettings.Resolution"), MenuPanel.MenuOptionStyle.List, MenuList.MenuListAction.ScreenResolution),
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.VideoSettings.Fullscreen"), MenuPanel.MenuOptionStyle.List, MenuList.MenuListAction.OnOff),
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.VideoSettings.GameSubtitles"), MenuPanel.MenuOptionStyle.List, MenuList.MenuListAction.OnOff),
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.VideoSettings.InsightSubtitles"), MenuPanel.MenuOptionStyle.List, MenuList.MenuListAction.OnOff),
			backApplying);
		VideoSettings video = VideoMenu.gameObject.AddComponent<VideoSettings>();
		video.m_videoSettings = VideoMenu;

		LanguageMenu = Panel("LanguageMenu", "UI.Language.Title",
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.Options.Language"), MenuPanel.MenuOptionStyle.List, MenuList.MenuListAction.Languages),
			Option(MenuPanel.MenuOptionAction.ConfirmLanguage, "UI.Confirm"),
			back);
		LanguageMenu.gameObject.AddComponent<LanguageSettings>();

		// the keyboard's bindings, a row for each action KeyBindingsMenu rebinds (in its order), named by the action
		List<MenuPanel.MenuOption> bindings = new List<MenuPanel.MenuOption>();
		foreach (InputAction.Action action in new InputAction.Action[] { InputAction.Action.Up, InputAction.Action.Down, InputAction.Action.Left, InputAction.Action.Right,
			InputAction.Action.Jump, InputAction.Action.Special, InputAction.Action.Interact, InputAction.Action.Toggle, InputAction.Action.Insight })
		{
			// Each row has an empty key and is labelled by its action's name, for example "Jump";
			// the reset and back options follow at indices 9 and 10.
			MenuPanel.MenuOption row = Styled(Option(MenuPanel.MenuOptionAction.RebindKey, string.Empty), MenuPanel.MenuOptionStyle.List, MenuList.MenuListAction.KeyBinding);
			row.m_name = action.ToString();
			bindings.Add(row);
		}
		bindings.Add(Option(MenuPanel.MenuOptionAction.ResetToDefault, "UI.ResetToDefault"));
		bindings.Add(backApplying);
		BindingsMenu = Panel("KeyBindingsMenu", "UI.Controls.KeyBindings", bindings.ToArray());
		// BindingsMenu is built before ControlsMenu, which pushes it.
		BindingsMenu.gameObject.AddComponent<KeyBindingsMenu>().m_keyBindingsMenu = BindingsMenu;

		// the controls: each player's device, the key bindings and the rumble
		MenuPanel.MenuOption player2Controls = Option(MenuPanel.MenuOptionAction.ReinitializeControl, "UI.Error.PromptForPlayer2Control.Title");
		player2Controls.m_disabledIfNoPlayer2 = true;
		ControlsMenu = Panel("ControlsMenu", "UI.Controls.Title",
			Option(MenuPanel.MenuOptionAction.ReinitializeControl, "UI.Error.PromptForPlayer1Control.Title"),
			player2Controls,
			Option(MenuPanel.MenuOptionAction.PushMenu, "UI.Controls.KeyBindings", BindingsMenu),
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.Controls.Rumble"), MenuPanel.MenuOptionStyle.List, MenuList.MenuListAction.OnOff),
			backApplying);
		InputSettings input = ControlsMenu.gameObject.AddComponent<InputSettings>();
		input.m_inputSettingsMenu = ControlsMenu;
		// The indices follow ControlsMenu's options: player 1 is 0, player 2 is 1, bindings is 2
		// and rumble is 3; m_player2AdvancedIndex also points at player 2.
		input.m_player1ControlsIndex = 0;
		input.m_player2ControlsIndex = 1;
		input.m_player2AdvancedIndex = 1;
		input.m_bindingsIndex = 2;
		input.m_rumbleIndex = 3;

		RumbleMenu = Panel("RumbleMenu", "UI.Controls.Rumble",
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.Controls.Rumble"), MenuPanel.MenuOptionStyle.List, MenuList.MenuListAction.OnOff),
			back);
		RumbleMenu.gameObject.AddComponent<RumbleSettings>().m_settingsMenu = RumbleMenu;

		// the progress: the counters label themselves; the other options have no text but their action's name
		MenuPanel.MenuOption loadSave = Named(MenuPanel.MenuOptionAction.LoadSavedGame);
		loadSave.m_levelIndex = 1;
		// Every menu that OptionsMenu pushes is built above it. The three counter options carry
		// empty keys.
		OptionsMenu = Panel("OptionsMenu", "UI.Options.Title",
			Option(MenuPanel.MenuOptionAction.PushMenu, "UI.Options.Audio", AudioMenu),
			Option(MenuPanel.MenuOptionAction.PushMenu, "UI.Options.Video", VideoMenu),
			Option(MenuPanel.MenuOptionAction.PushMenu, "UI.Options.Controls", ControlsMenu),
			Option(MenuPanel.MenuOptionAction.PushMenu, "UI.Controls.Rumble", RumbleMenu),
			Option(MenuPanel.MenuOptionAction.PushMenu, "UI.Options.Language", LanguageMenu),
			Option(MenuPanel.MenuOptionAction.AchievementChapters, string.Empty),
			Option(MenuPanel.MenuOptionAction.AchievementInsights, string.Empty),
			Option(MenuPanel.MenuOptionAction.TotalPlaytime, string.Empty),
			Named(MenuPanel.MenuOptionAction.ShowAchievements),
			Named(MenuPanel.MenuOptionAction.ShowHelp),
			loadSave,
			Named(MenuPanel.MenuOptionAction.ClearSaves),
			Named(MenuPanel.MenuOptionAction.ResetInsights),
			Named(MenuPanel.MenuOptionAction.UnlockInsights),
			Named(MenuPanel.MenuOptionAction.ResetChapters),
			Named(MenuPanel.MenuOptionAction.UnlockChapters),
			back);

		MenuPanel.MenuOption chapters = Styled(Option(MenuPanel.MenuOptionAction.LoadChapters, "UI.ChapterSelect"), MenuPanel.MenuOptionStyle.ScrollList);
		ChapterMenu = Panel("ChapterMenu", "UI.ChapterSelect", chapters);

		MenuPanel.MenuOption insights = Styled(Option(MenuPanel.MenuOptionAction.Insight, "UI.CulturalInsights"), MenuPanel.MenuOptionStyle.ScrollList);
		InsightMenu = Panel("InsightMenu", "UI.CulturalInsights", insights);

		CreditsMenu = Panel("CreditsMenu", "UI.Credits", back);
		CreditsMenu credits = CreditsMenu.gameObject.AddComponent<CreditsMenu>();
		// Resources.Load returns null when Text/Credits is missing, leaving the credits text
		// unset.
		credits.m_credits = Resources.Load<TextAsset>("Text/Credits");
		credits.m_creditsLabel = Label("CreditsText", CreditsMenu.gameObject);
		credits.m_creditsLabel.height = 2000;
		credits.m_creditsLabel.gameObject.AddComponent<TweenPosition>().enabled = false;

		MenuPanel.MenuOption newGame = Option(MenuPanel.MenuOptionAction.NewGame, "UI.MainMenu.NewGame");
		newGame.m_levelIndex = 12;
		MenuPanel.MenuOption resume = Option(MenuPanel.MenuOptionAction.ResumeLastSave, "UI.MainMenu.Continue");
		// Continue is enabled only when a savegame exists.
		resume.m_enableIfSavegameExists = true;
		MenuPanel.MenuOption creditsOption = Option(MenuPanel.MenuOptionAction.PushMenu, "UI.MainMenu.Credits", CreditsMenu);
		creditsOption.m_isCredits = true;
		TitleMenu = Panel("TitleMenu", "UI.MainMenu.Title",
			newGame,
			resume,
			Option(MenuPanel.MenuOptionAction.PushMenu, "UI.MainMenu.Chapters", ChapterMenu),
			Option(MenuPanel.MenuOptionAction.PushMenu, "UI.MainMenu.Insights", InsightMenu),
			Option(MenuPanel.MenuOptionAction.PushMenu, "UI.MainMenu.Options", OptionsMenu),
			creditsOption,
			Confirmed(Option(MenuPanel.MenuOptionAction.QuitAndExit, "UI.MainMenu.Quit"), "UI.Confirm.Quit"));
		TitleMenu.gameObject.AddComponent<MainMenu>();

		PauseMenu = Panel("PauseMenu", "UI.PauseMenu.Title",
			Option(MenuPanel.MenuOptionAction.Resume, "UI.PauseMenu.Resume"),
			Option(MenuPanel.MenuOptionAction.ResetFromCheckpoint, "UI.PauseMenu.RestartCheckpoint"),
			Styled(Option(MenuPanel.MenuOptionAction.Nothing, "UI.Options.GameMode"), MenuPanel.MenuOptionStyle.List, MenuList.MenuListAction.PlayerMode),
			Option(MenuPanel.MenuOptionAction.PushMenu, "UI.PauseMenu.Options", OptionsMenu),
			Confirmed(Option(MenuPanel.MenuOptionAction.QuitToMenu, "UI.PauseMenu.QuitToMenu"), "UI.Confirm.QuitToMenu", "UI.Confirm.Progress"));
		// the co-op list: a second player joins or is dropped, each after its confirm
		global::PauseMenu pause = PauseMenu.gameObject.AddComponent<global::PauseMenu>();
		// The global:: qualifier above is needed because the static PauseMenu field hides the
		// PauseMenu type inside this class. m_coopIndex 2 points at the game-mode list, the third
		// option.
		pause.m_pauseMenu = PauseMenu;
		pause.m_coopIndex = 2;
		// the join waits for the second controller's button (PauseMenu.Update), with a way back
		JoinConfirmMenu = Panel("JoinConfirmMenu", "UI.Confirm.Title", Option(MenuPanel.MenuOptionAction.Cancel, "UI.Back"));
		// The prompt's key is the one used for player 2's control error.
		Label("Prompt", JoinConfirmMenu.gameObject, "UI.Error.PromptForPlayer2Control.Description");
		pause.m_confirmPlayer2 = JoinConfirmMenu;
		// Dropping the second player reuses the shared ConfirmMenu.
		pause.m_confirmDropPlayer2 = ConfirmMenu;
		MenuPanel player2 = Panel("Player2Menu", "UI.Player2Menu.Title",
			Option(MenuPanel.MenuOptionAction.Resume, "UI.PauseMenu.Resume"));

		// The demo title and pause menus reuse the normal ones; the Player2 panel is referenced
		// only here.
		ui.m_defaultTitleMenuPrefab = TitleMenu;
		ui.m_defaultDemoTitleMenuPrefab = TitleMenu;
		ui.m_defaultPauseMenuPrefab = PauseMenu;
		ui.m_defaultDemoPauseMenuPrefab = PauseMenu;
		ui.m_defaultPlayer2MenuPrefab = player2;
		ui.m_insightMenu = InsightMenu;
		ui.m_creditsMenuPrefab = CreditsMenu;
	}
}
