using UnityEngine;
using Xunit;

// A chapter's zone holding the girl's and the fox's PlayerSpawner, each with its character prefab, as a level holds them.
public class SpawnTests
{
	public SpawnTests()
	{
		TestHost.Reset();
	}

	[Fact]
	public void TheLevelSpawnsTheGirlAndTheFoxAndSpawnsThemAgainAfterADeath()
	{
		TestHost.Boot();
		Zone zone = BootScene.BuildZone(2);
		PlayerSpawner girlSpawner = BootScene.Spawner(zone, ActorType.Girl, BootScene.PlayerPrefab<GirlAnimController>("Girl"), new Vector3(2f, 0f, 0f));
		// The fox's spawner sits 1 m behind the girl's.
		PlayerSpawner foxSpawner = BootScene.Spawner(zone, ActorType.Companion, BootScene.PlayerPrefab<FoxAnimController>("Fox"), new Vector3(1f, 0f, 0f));
		int spawned = 0;
		GameEventManager.Instance.Subscribe(delegate(GameEvent evt, GameObject instigator, GameEventArgs args) { spawned++; }, GameEvent.PlayersSpawned);
		EngineHost.Run(0.5f, TestHost.Frame);

		GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
		Assert.NotNull(girl);
		Assert.NotNull(PlayerManager.GetPlayer(ActorType.Companion));
		// PlayersSpawned fires once per player, so the girl and the fox give 2.
		Assert.Equal(2, spawned);
		// A spawner that has spawned cannot spawn again.
		Assert.False(girlSpawner.CanSpawn);
		Assert.False(foxSpawner.CanSpawn);

		// the girl dies: the game respawns both players at their spawners and gives the health back
		GamestateManager.Instance.SetGamestate(GamestateManager.Gamestate.Playing);
		DamageDef death = new DamageDef("Death");
		death.Damagetype = DamageType.Spirit;
		// MAX_DAMAGE takes all of the shared health in one hit.
		girl.GetComponent<PlayerHealth>().GiveDamage(zone.gameObject, death, DamageDef.MAX_DAMAGE);
		PlayerHealthManager health = Game.AcquireComponent<PlayerHealthManager>();
		Assert.Equal(0f, health.CurrentHealth);
		// The game goes to Dying within a second, then back to Playing within 5 s.
		TestHost.RunUntil(() => GamestateManager.Instance.GetGamestate() == GamestateManager.Gamestate.Dying, 1f);
		TestHost.RunUntil(() => GamestateManager.Instance.GetGamestate() == GamestateManager.Gamestate.Playing, 5f);

		Assert.True(health.CurrentHealth > 0f);
		Assert.NotNull(PlayerManager.GetPlayer(ActorType.Girl));
		// A respawn makes a new girl object rather than moving the old one.
		Assert.NotSame(girl, PlayerManager.GetPlayer(ActorType.Girl));
	}
}
