using UnityEngine;
using Xunit;

// The pause menu's PauseMenu: its co-op list lets a second controller join as player 2, and drops player 2 after its confirm.
public class PauseMenuTests
{
	static void Pause()
	{
		TestHost.TapKey(KeyCode.Escape);
		TestHost.RunUntil(() => TestHost.Current(BootScene.PauseMenu) != null && TestHost.Showing() == TestHost.Current(BootScene.PauseMenu), 2f);
		EngineHost.Run(0.5f, TestHost.Frame);
		TestHost.Select("Game Mode");
	}

	[Fact]
	public void ASecondControllerJoinsFromTheCoopListAndIsDroppedAfterItsConfirm()
	{
		TestHost.StartToTitle();
		GamestateManager gm = GamestateManager.Instance;
		TestHost.TapKey(KeyCode.Return);
		TestHost.RunUntil(() => ZoneManager.Instance.IsLoadingScene && Time.timeScale < 0.001f, 5f);
		TestHost.TapKey(KeyCode.Return);
		TestHost.RunUntil(() => gm.IsGamePlaying() && Time.timeScale == 1f, 5f);

		EngineHost.SetJoystickNames("Controller 1 (XBOX 360 For Windows)");
		Pause();
		TestHost.Tap("UI_RIGHT");
		TestHost.Tap("UI_ENTER");
		Assert.Same(TestHost.Current(BootScene.ConfirmMenu), TestHost.Showing());
		TestHost.TapKey(KeyCode.Joystick1Button0);
		TestHost.RunUntil(() => gm.IsGamePlaying(), 2f);
		TestHost.TapKey(KeyCode.Joystick1Button0); // player 2 takes the fox
		Assert.True(PlayerManager.IsTwoPlayer);

		Pause();
		TestHost.Tap("UI_LEFT");
		TestHost.Tap("UI_ENTER");
		TestHost.Choose("Yes");
		Assert.False(PlayerManager.IsTwoPlayer);
		Assert.Equal(1, SessionManager.Instance.GetUserCount());
		Assert.True(gm.IsGamePlaying());
	}
}
