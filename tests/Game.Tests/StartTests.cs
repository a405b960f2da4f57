using System.IO;
using UnityEngine;
using Xunit;

// The start as the example program runs it: the boot scene with its logo screens, each level scene built as it
// loads, and keys typed as a user types them.
public class StartTests
{
	/// <summary>
	/// Each test starts from the boot scene with its logos.
	/// </summary>
	public StartTests()
	{
		TestHost.Reset();
		BootScene.BuildBoot();
	}

	/// <summary>
	/// The menu has an instance and is the one in front.
	/// </summary>
	static bool Showing(MenuPanel prefab)
	{
		return TestHost.Current(prefab) != null && TestHost.Showing() == TestHost.Current(prefab);
	}

	// until the menu shows and has faded in (it takes input from then on)
	static void WaitFor(MenuPanel prefab)
	{
		TestHost.RunUntil(() => Showing(prefab), 2f);
		EngineHost.Run(0.5f, TestHost.Frame);
	}

	// A key skips the logos; the next makes the keyboard the player's device and starts.
	static GamestateManager ToTitle()
	{
		GamestateManager gm = GamestateManager.Instance;
		// The keys must come once the logos run. Sent any earlier, they would be missed.
		TestHost.RunUntil(() => gm.GetGamestate() == GamestateManager.Gamestate.Loading, 2f);
		TestHost.TapKey(KeyCode.Return);
		TestHost.TapKey(KeyCode.Return);
		WaitFor(BootScene.TitleMenu);
		return gm;
	}

	// New Game, then a key at "press to continue"
	static GamestateManager ToFirstChapter()
	{
		GamestateManager gm = ToTitle();
		TestHost.TapKey(KeyCode.Return);
		TestHost.RunUntil(() => ZoneManager.Instance.IsLoadingScene && Time.timeScale < 0.001f, 5f);
		TestHost.TapKey(KeyCode.Return);
		// Levels[0] is the first chapter.
		TestHost.RunUntil(() => ZoneManager.Instance.ActiveZone == ZoneManager.Instance.Levels[0].m_id && gm.IsGamePlaying() && Time.timeScale == 1f, 5f);
		return gm;
	}

	[Fact]
	public void TheBootShowsTheLogosThenTheTitleMenu()
	{
		GamestateManager gm = GamestateManager.Instance;
		// The first frame is still Initializing. Loading follows within a second.
		EngineHost.Step(TestHost.Frame);
		Assert.Equal(GamestateManager.Gamestate.Initializing, gm.GetGamestate());
		EngineHost.Run(1f, TestHost.Frame);
		Assert.Equal(GamestateManager.Gamestate.Loading, gm.GetGamestate());

		// the logos run their curves out, then the game asks for a device
		EngineHost.Run(5f, TestHost.Frame);
		Assert.Equal(GamestateManager.Gamestate.Starting, gm.GetGamestate());
		// The logo screens are destroyed once their curves run out.
		Assert.False(Object.FindObjectOfType<LogoScreens>());
		// With the logos already over, a single key picks the device.
		TestHost.TapKey(KeyCode.Return);
		WaitFor(BootScene.TitleMenu);

		Assert.Equal(GamestateManager.Gamestate.Paused, gm.GetGamestate());
		Assert.IsType<MouseAndKeyboardInputDevice>(InputSystem.MasterInputDevice);
		Assert.Equal(new[] { "New Game", "Chapters", "Cultural Insights", "Options", "Credits", "Quit" }, TestHost.Texts(TestHost.Current(BootScene.TitleMenu)));
	}

	[Fact]
	public void NewGameLoadsTheFirstChapterAndPlays()
	{
		ToTitle();
		TestHost.TapKey(KeyCode.Return);
		TestHost.RunUntil(() => ZoneManager.Instance.IsLoadingScene && Time.timeScale < 0.001f, 5f);
		UIManager ui = Game.AcquireComponent<UIManager>();
		Assert.Equal("Press [Space] to continue", ui.m_loadingText.text);
		Assert.True(ui.m_loadingText.finalAlpha > 0f);

		// Return also continues, though the prompt names Space.
		TestHost.TapKey(KeyCode.Return);
		ZoneManager.SceneEntry first = ZoneManager.Instance.Levels[0];
		TestHost.RunUntil(() => ZoneManager.Instance.ActiveZone == first.m_id && !ui.IsLoading, 5f);
		EngineHost.Run(1f, TestHost.Frame);

		Assert.True(GamestateManager.Instance.IsGamePlaying());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(first.m_index, ZoneManager.Instance.CurrentScene);
		Assert.False(ZoneManager.Instance.InDefaultZone);
		Assert.Equal(0f, ui.m_loadingScreen.alpha);
	}

	[Fact]
	public void EscapePausesAndResumes()
	{
		GamestateManager gm = ToFirstChapter();

		TestHost.TapKey(KeyCode.Escape);
		WaitFor(BootScene.PauseMenu);
		Assert.True(gm.IsGamePaused());
		Assert.True(Time.timeScale < 0.001f);
		Assert.Equal(new[] { "Resume", "Restart Checkpoint", "Game Mode", "Options", "Quit to Main Menu" }, TestHost.Texts(TestHost.Current(BootScene.PauseMenu)));

		// The game resumes at once. The menu takes up to 2 s to leave.
		TestHost.TapKey(KeyCode.Escape);
		Assert.True(gm.IsGamePlaying());
		Assert.Equal(1f, Time.timeScale);
		TestHost.RunUntil(() => TestHost.Showing() == null, 2f);
	}

	[Fact]
	public void QuitToTheMainMenuLoadsTheTitleSceneAndTheBootObjectsSurvive()
	{
		GamestateManager gm = ToFirstChapter();
		Game game = Game.Instance;
		TestHost.TapKey(KeyCode.Escape);
		WaitFor(BootScene.PauseMenu);
		// Four steps down from Resume reach Quit to Main Menu.
		for (int i = 0; i < 4; i++)
			TestHost.TapKey(KeyCode.DownArrow);
		TestHost.TapKey(KeyCode.Return);
		WaitFor(BootScene.ConfirmMenu);
		TestHost.TapKey(KeyCode.Return);
		// Scene 1 with zone 0 is the title scene.
		TestHost.RunUntil(() => Application.loadedLevel == 1 && ZoneManager.Instance.ActiveZone == 0, 2f);

		// The boot objects are the same instances after the scene change.
		Assert.Same(game, Game.Instance);
		Assert.Same(gm, GamestateManager.Instance);
		Assert.True(ZoneManager.Instance.InDefaultZone);
		// The title asks for a key again before its menu shows.
		TestHost.TapKey(KeyCode.Return);
		WaitFor(BootScene.TitleMenu);
	}

	[Fact]
	public void QuitFromTheTitleMenuEndsTheGameAndTheProfileIsWritten()
	{
		ToTitle();
		string profile = FilePaths.EncryptedProfilePath;
		// No profile exists until the game quits.
		Assert.False(File.Exists(profile));
		// Five steps down from New Game reach Quit.
		for (int i = 0; i < 5; i++)
			TestHost.TapKey(KeyCode.DownArrow);
		TestHost.TapKey(KeyCode.Return);
		WaitFor(BootScene.ConfirmMenu);
		TestHost.TapKey(KeyCode.Return);
		TestHost.RunUntil(() => EngineHost.QuitRequested, 5f);

		// the player closes: the scene goes away and the game saves as it goes
		EngineHost.Reset();
		Assert.True(File.Exists(profile));
	}
}
