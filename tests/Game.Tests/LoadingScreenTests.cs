using UnityEngine;
using Xunit;

// The loading screen of a chapter, reached from the title as the example program reaches it.
public class LoadingScreenTests
{
	public LoadingScreenTests()
	{
		TestHost.Reset();
		BootScene.BuildBoot();
	}

	[Fact]
	public void EscapeOnTheLoadingScreenOpensTheInsightsAndTheGameGoesOn()
	{
		GamestateManager gm = GamestateManager.Instance;
		TestHost.RunUntil(() => gm.GetGamestate() == GamestateManager.Gamestate.Loading, 2f);
		// The first Return skips the logos. The second makes the keyboard the player's device.
		TestHost.TapKey(KeyCode.Return);
		TestHost.TapKey(KeyCode.Return);
		TestHost.RunUntil(() => TestHost.Showing() == TestHost.Current(BootScene.TitleMenu) && TestHost.Showing() != null, 2f);
		EngineHost.Run(0.5f, TestHost.Frame);
		TestHost.TapKey(KeyCode.Return);   // New Game
		// Time stands still while the loading screen waits for a key.
		TestHost.RunUntil(() => ZoneManager.Instance.IsLoadingScene && Time.timeScale < 0.001f, 5f);

		// a level loading is not the title's zone: Escape is the loading screen's, not the title's quit
		Assert.False(ZoneManager.Instance.InDefaultZone);
		GamestateManager.Gamestate state = gm.GetGamestate();
		TestHost.TapKey(KeyCode.Escape);
		EngineHost.Run(0.5f, TestHost.Frame);
		// Escape changes what is showing, not the game state.
		Assert.Equal(state, gm.GetGamestate());
		Assert.Same(TestHost.Current(BootScene.InsightMenu), TestHost.Showing());
		// Whatever Space does here, the program must not have asked to quit.
		TestHost.TapKey(KeyCode.Space);
		EngineHost.Run(1f, TestHost.Frame);
		Assert.False(EngineHost.QuitRequested);
	}
}
