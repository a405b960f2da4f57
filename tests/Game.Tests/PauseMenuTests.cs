/*
 * Checks the pause menu in a running game. NewGame goes from the title through the loading screen
 * into play with time running. Pause opens the menu with Escape, waits for it to be on top and
 * lets it settle. The tests cover Restart Checkpoint respawning the girl at her spawn point, and
 * the Game Mode option joining and dropping a second controller without errors in the log.
 */
using UnityEngine;
using Xunit;

// The pause menu: Restart Checkpoint; its PauseMenu's co-op list lets a second controller join as player 2, and drops player 2 after its confirm.
public class PauseMenuTests
{
	static void Pause()
	{
		TestHost.TapKey(KeyCode.Escape);
		TestHost.RunUntil(() => TestHost.Current(BootScene.PauseMenu) != null && TestHost.Showing() == TestHost.Current(BootScene.PauseMenu), 2f);
		EngineHost.Run(0.5f, TestHost.Frame);
	}

	static void NewGame()
	{
		TestHost.StartToTitle();
		TestHost.TapKey(KeyCode.Return);
		// New Game loads a level with time stopped; Return at the loading screen continues into
		// play at full time scale.
		TestHost.RunUntil(() => ZoneManager.Instance.IsLoadingScene && Time.timeScale < 0.001f, 5f);
		TestHost.TapKey(KeyCode.Return);
		TestHost.RunUntil(() => GamestateManager.Instance.IsGamePlaying() && Time.timeScale == 1f, 5f);
	}

	[Fact]
	public void RestartCheckpointSpawnsThePlayersAgainAtTheLevelsSpawners()
	{
		NewGame();
		GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
		Vector3 spawned = girl.transform.position;
		// The spawn position is recorded and the girl is moved 5 m. A restart must make a new girl
		// object within 0.2 m of that spawn.
		girl.transform.position = spawned + new Vector3(5f, 0f, 0f);

		Pause();
		TestHost.Choose("Restart Checkpoint");
		TestHost.RunUntil(() => GamestateManager.Instance.IsGamePlaying() && PlayerManager.GetPlayer(ActorType.Girl) != girl, 5f);
		Assert.True(Vector3.Distance(spawned, PlayerManager.GetPlayer(ActorType.Girl).transform.position) < 0.2f);
	}

	[Fact]
	public void ASecondControllerJoinsFromTheCoopListAndIsDroppedAfterItsConfirm()
	{
		NewGame();
		GamestateManager gm = GamestateManager.Instance;

		EngineHost.SetJoystickNames("Controller 1 (XBOX 360 For Windows)");
		Pause();
		TestHost.Select("Game Mode");
		// UI_RIGHT on Game Mode picks co-op. Confirming shows the join dialog, which waits for the
		// controller's button.
		TestHost.Tap("UI_RIGHT");
		TestHost.Tap("UI_ENTER");
		Assert.Same(TestHost.Current(BootScene.JoinConfirmMenu), TestHost.Showing());
		TestHost.TapKey(KeyCode.Joystick1Button0);
		TestHost.RunUntil(() => gm.IsGamePlaying(), 2f);
		TestHost.TapKey(KeyCode.Joystick1Button0); // player 2 takes the fox
		Assert.True(PlayerManager.IsTwoPlayer);

		Pause();
		TestHost.Select("Game Mode");
		// UI_LEFT goes back to one player. After Yes, one user is left and play goes on.
		TestHost.Tap("UI_LEFT");
		TestHost.Tap("UI_ENTER");
		TestHost.Choose("Yes");
		Assert.False(PlayerManager.IsTwoPlayer);
		Assert.Equal(1, SessionManager.Instance.GetUserCount());
		Assert.True(gm.IsGamePlaying());
	}

	// the join dialog waits for the second controller's button: choosing its option, then the button, logs no exception
	[Fact]
	public void TheCoopJoinDialogsOptionThenTheControllersButtonLogNoException()
	{
		NewGame();
		EngineHost.SetJoystickNames("Controller 1 (XBOX 360 For Windows)");
		Pause();
		TestHost.Select("Game Mode");
		TestHost.Tap("UI_RIGHT");
		TestHost.Tap("UI_ENTER");
		// The log is captured while the dialog's option and the controller button are pressed. It
		// must announce the join and hold no exception.
		string log = TestHost.Log(() =>
		{
			TestHost.Tap("UI_ENTER");
			TestHost.TapKey(KeyCode.Joystick1Button0);
			EngineHost.Run(1f, TestHost.Frame);
		});
		Assert.Contains("PLAYER TWO HAS JOINED", log);
		Assert.DoesNotContain("Exception", log);
	}
}
