/*
 * Puts box triggers from MakeTrigger at x = 10, away from the actors, and runs frames first. It
 * then moves an actor into the volume and checks the reaction: a death, a checkpoint recorded only
 * once both players are in, and the end of the game.
 */
using UnityEngine;
using Xunit;

public class TriggerTests
{
	public TriggerTests()
	{
		TestHost.Reset();
	}

	[Fact]
	public void ADeathTriggerKillsTheActorThatEntersIt()
	{
		TestHost.MakeTrigger<DeathTrigger>(new Vector3(10f, 0f, 0f), new Vector3(2f, 2f, 2f));
		GameObject actor = TestHost.MakeActor("Girl", Vector3.zero);
		Health health = actor.AddComponent<Health>();
		// These frames show that the trigger does nothing while the actor is outside it.
		EngineHost.Run(0.2f, TestHost.Frame);
		Assert.False(health.IsDead);

		actor.transform.position = new Vector3(10f, 0f, 0f);
		EngineHost.Run(0.2f, TestHost.Frame);

		Assert.True(health.IsDead);
	}

	[Fact]
	public void ACheckpointTriggerRecordsTheCheckpointOnceBothPlayersAreIn()
	{
		TestHost.Boot();
		GameObject girl, fox;
		TestHost.MakePlayers(out girl, out fox, Vector3.zero);
		Zone zone = BootScene.BuildZone(2);
		CheckpointTrigger trigger = TestHost.MakeTrigger<CheckpointTrigger>(new Vector3(10f, 0f, 0f), new Vector3(2f, 2f, 2f));
		// The trigger becomes a child of the zone before the zone is activated.
		trigger.transform.parent = zone.transform;
		Checkpoint checkpoint = trigger.GetComponent<Checkpoint>();
		checkpoint.m_index = 2;
		// Empty arrays leave the checkpoint nothing to finalize, delete or update.
		checkpoint.m_finalizeObjects = new RestoreSupport[0];
		checkpoint.m_markAsDeleteOnRespawn = new UniqueObject[0];
		checkpoint.m_updatedCES = new CauseAndEffectSystem[0];
		zone.gameObject.SetActive(true);
		SaveLoadManager saveLoad = Game.AcquireComponent<SaveLoadManager>();
		EngineHost.Run(0.2f, TestHost.Frame);

		girl.transform.position = new Vector3(10f, 0f, 0f);
		EngineHost.Run(0.2f, TestHost.Frame);
		// The girl alone is not enough, so no checkpoint is recorded yet.
		Assert.Null(saveLoad.m_checkpoint);

		fox.transform.position = new Vector3(10f, 0f, 0f);
		EngineHost.Run(0.2f, TestHost.Frame);
		Assert.Same(checkpoint, saveLoad.m_checkpoint);
		Assert.True(trigger.m_isActive);
	}

	[Fact]
	public void AnEndOfLevelTriggerEndsTheGame()
	{
		TestHost.Boot();
		GamestateManager.Instance.SetGamestate(GamestateManager.Gamestate.Playing);
		TestHost.MakeTrigger<EndOfLevelTrigger>(new Vector3(10f, 0f, 0f), new Vector3(2f, 2f, 2f));
		GameObject girl = TestHost.MakeActor("Girl", Vector3.zero);
		EngineHost.Run(0.2f, TestHost.Frame);
		Assert.Equal(GamestateManager.Gamestate.Playing, GamestateManager.Instance.GetGamestate());

		girl.transform.position = new Vector3(10f, 0f, 0f);
		// The run lasts the ending duration plus 0.2 s, so the state has time to reach Ended.
		EngineHost.Run(GamestateManager.Instance.m_endingDuration + 0.2f, TestHost.Frame);

		Assert.Equal(GamestateManager.Gamestate.Ended, GamestateManager.Instance.GetGamestate());
	}
}
