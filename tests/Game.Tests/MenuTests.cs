/*
 * Checks the boot scene's menus, driven through TestHost's choose and tap helpers. The tests cover
 * the title options, pushing and popping sub-menus, confirm dialogs, the pause menu, a chapter
 * select built as a list, the credits scroll, the loading screen fade, and error dialogs that
 * stack over the menus and block their input. Each test starts from a reset host.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	public MenuTests()
	{
		TestHost.Reset();
	}

	[Fact]
	public void TheTitleMenuShowsItsOptions()
	{
		TestHost.BootToTitle();

		MenuPanel title = TestHost.Current(BootScene.TitleMenu);
		Assert.Equal("Main Menu", title.m_menuTitleInstance.text);
		// Continue is left out while there is no saved game
		Assert.Equal(new[] { "New Game", "Chapters", "Cultural Insights", "Options", "Credits", "Quit" }, TestHost.Texts(title));
		// While the title is showing, the game counts as paused.
		Assert.True(Game.AcquireComponent<GamestateManager>().IsGamePaused());
	}

	[Fact]
	public void AMenuOptionPushesASubMenuPopsBackAndAsksToConfirm()
	{
		TestHost.BootToTitle();

		TestHost.Choose("Options");
		// Only the first five options are compared. The title is made inactive while the sub-menu
		// is on top.
		Assert.Equal(new[] { "Audio", "Video", "Controls", "Vibration", "Language" }, TestHost.Texts(TestHost.Showing()).GetRange(0, 5));
		Assert.False(TestHost.Current(BootScene.TitleMenu).gameObject.activeInHierarchy);

		// CANCEL pops the sub-menu: the title is showing again and no Options menu instance is
		// left.
		TestHost.Tap("CANCEL");
		Assert.Equal(TestHost.Current(BootScene.TitleMenu), TestHost.Showing());
		Assert.Null(TestHost.Current(BootScene.OptionsMenu));

		TestHost.Choose("Quit");
		Assert.Equal(new[] { "Yes", "No" }, TestHost.Texts(TestHost.Current(BootScene.ConfirmMenu)));
		// No closes the confirm without quitting. The second try answers Yes, and the quit has up
		// to 10 s to be requested.
		TestHost.Choose("No");
		Assert.Null(TestHost.Current(BootScene.ConfirmMenu));
		Assert.False(EngineHost.QuitRequested);

		TestHost.Choose("Quit");
		TestHost.Choose("Yes");
		TestHost.RunUntil(() => EngineHost.QuitRequested, 10f);
	}

	[Fact]
	public void ThePauseMenuPausesAndResumes()
	{
		TestHost.BootAndLoadProfile();
		GamestateManager gm = Game.AcquireComponent<GamestateManager>();
		UIManager ui = Game.AcquireComponent<UIManager>();
		gm.SetGamestate(GamestateManager.Gamestate.Playing);
		Zone level = new GameObject("Chapter01").AddComponent<Zone>();
		level.ZoneID = 2;
		// A level zone with ID 2 is registered and the state is set to Playing before pausing.
		ZoneManager.Instance.RegisterZone(level);
		ui.ShowInputInitalization(false);
		EngineHost.Run(0.5f, TestHost.Frame);

		// what the Pause button does
		ui.DisplayPauseMenu = true;
		ui.CheckPauseMenu(true);
		// The test waits up to 2 s for the pause menu to be on top; pausing must bring the time
		// scale close to zero.
		TestHost.RunUntil(() => TestHost.Current(BootScene.PauseMenu) != null && TestHost.Showing() == TestHost.Current(BootScene.PauseMenu), 2f);
		Assert.True(gm.IsGamePaused());
		Assert.True(Time.timeScale < 0.001f);
		Assert.Equal(new[] { "Resume", "Restart Checkpoint", "Game Mode", "Options", "Quit to Main Menu" }, TestHost.Texts(TestHost.Showing()));

		// Resume brings back Playing, a time scale of 1, and no menu on screen.
		TestHost.Choose("Resume");
		Assert.Equal(GamestateManager.Gamestate.Playing, gm.GetGamestate());
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(TestHost.Showing());
	}

	[Fact]
	public void AChapterChosenFromAChapterListLoads()
	{
		TestHost.BootToTitle();
		// the chapter select holding its chapters in a list control
		MenuPanel.MenuOption chapters = new MenuPanel.MenuOption();
		chapters.m_type = MenuPanel.MenuOptionAction.Nothing;
		chapters.m_style = MenuPanel.MenuOptionStyle.List;
		chapters.m_listType = MenuList.MenuListAction.Chapters;
		// Every text field of the list option is set to an empty string; it is the only option the
		// chapter menu gets.
		chapters.m_name = chapters.m_nameKey = chapters.m_subtitle = chapters.m_confirmText = chapters.m_confirmText2 = string.Empty;
		BootScene.ChapterMenu.m_menuOptions = new[] { chapters };

		TestHost.Choose("Chapters");
		// On opening, the selection lands on the list control, so UI_ENTER picks a chapter from it
		// and starts a scene load.
		Assert.NotNull(UICamera.selectedObject.GetComponent<MenuList>());
		TestHost.Tap("UI_ENTER");

		TestHost.RunUntil(() => ZoneManager.Instance.IsLoadingScene, 5f);
	}

	[Fact]
	public void CreditsRollAndPop()
	{
		TestHost.BootToTitle();

		TestHost.Choose("Credits");
		CreditsMenu credits = TestHost.Current(BootScene.CreditsMenu).GetComponent<CreditsMenu>();
		Assert.StartsWith("CREDITS", credits.m_creditsLabel.text);
		float start = credits.m_creditsLabel.transform.localPosition.y;
		EngineHost.Run(5f, TestHost.Frame);
		// Five seconds of frames must lift the credits label by more than 100 units.
		Assert.True(credits.m_creditsLabel.transform.localPosition.y > start + 100f);

		// 60 s for a 1080 pixel high screen
		TestHost.RunUntil(() => TestHost.Current(BootScene.CreditsMenu) == null, 60f);
		// After the credits menu pops itself, half a second more lets the title come back on top.
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.Equal(TestHost.Current(BootScene.TitleMenu), TestHost.Showing());
	}

	[Fact]
	public void TheLoadingScreenShowsForAZoneLoadAndHidesOnZoneReady()
	{
		TestHost.BootToTitle();
		UIManager ui = Game.AcquireComponent<UIManager>();

		// SceneLoadCommence for zone 13 fades the loading screen in to full alpha within 1 s.
		GameEventManager.Instance.FireEvent(GameEvent.SceneLoadCommence, null, new ZoneEventArgs(false, 13));
		EngineHost.Run(1f, TestHost.Frame);
		Assert.True(ui.LoadScreenDisplayed);
		Assert.True(ui.m_loadingScreen.alpha > 0.99f);
		Assert.StartsWith("Loading", ui.m_loadingText.text);
		Assert.Equal("EVERY JOURNEY IS TOLD AS A STORY.", ui.m_loadingQuoteNoInsight.text);

		// ZoneReady fades it out again within 1 s, and the screen no longer counts as displayed.
		GameEventManager.Instance.FireEvent(GameEvent.ZoneReady, null, new ZoneEventArgs(true, 2));
		EngineHost.Run(1f, TestHost.Frame);
		Assert.False(ui.LoadScreenDisplayed);
		Assert.True(ui.m_loadingScreen.alpha < 0.01f);
	}

	[Fact]
	public void AnErrorDialogBlocksTheMenusUntilAnswered()
	{
		TestHost.BootToTitle();
		// The selection is recorded before the error so it can be compared afterwards.
		GameObject selected = UICamera.selectedObject;

		ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.NoFreeSpace);
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.True(ErrorHandler.IsShowing);
		ErrorDialog dialog = Object.FindObjectOfType<ErrorDialog>();
		Assert.Equal("Not enough space", dialog.m_title.GetComponent<UILabel>().text);
		TestHost.Tap("UI_DOWN");
		// UI_DOWN while the dialog is up leaves the selection unchanged, so the menus are blocked.
		Assert.Equal(selected, UICamera.selectedObject);

		TestHost.Tap("UI_ENTER");
		Assert.False(ErrorHandler.IsShowing);
		Assert.False(MenuPanel.m_blockInputDueToError);
		Assert.Null(Object.FindObjectOfType<ErrorDialog>());
		TestHost.Tap("UI_DOWN");
		// Once the dialog is answered, the block flag is cleared and UI_DOWN moves the selection
		// again.
		Assert.NotEqual(selected, UICamera.selectedObject);
	}

	[Fact]
	public void AControllerDialogAnsweredOnTopOfAnotherErrorLeavesThatErrorShowing()
	{
		TestHost.BootToTitle();

		ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.NoFreeSpace);
		EngineHost.Run(0.5f, TestHost.Frame);
		ErrorHandler.Instance.PushError(ErrorHandler.ErrorDialogType.ControllerDisconnect);
		EngineHost.Run(0.5f, TestHost.Frame);
		// The second error stacks a second dialog on top of the first.
		Assert.Equal(2, Object.FindObjectsOfType<ErrorDialog>().Length);

		// one confirm answers the controller dialog only
		TestHost.Tap("UI_ENTER");
		Assert.True(ErrorHandler.IsShowing);
		ErrorDialog[] dialogs = Object.FindObjectsOfType<ErrorDialog>();
		Assert.Single(dialogs);
		// The dialog still showing is the NoFreeSpace one; a second confirm clears it.
		Assert.Equal(ErrorHandler.ErrorDialogType.NoFreeSpace, dialogs[0].m_dialogDef.m_type);

		TestHost.Tap("UI_ENTER");
		Assert.False(ErrorHandler.IsShowing);
		Assert.Empty(Object.FindObjectsOfType<ErrorDialog>());
	}
}
