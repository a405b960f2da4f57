using UnityEngine;
using Xunit;

// A chapter's level as the example builds it (BootScene.BuildLevel): its triggers work once the players are in, and its camera follows them.
public class LevelTests
{
	public LevelTests()
	{
		TestHost.Reset();
	}

	[Fact]
	public void AnInsightTriggerInTheLevelUnlocksItsInsightWhenTheGirlEntersIt()
	{
		TestHost.Boot();
		Zone zone = BootScene.BuildLevel(12);
		InsightTrigger trigger = TestHost.MakeTrigger<InsightTrigger>(new Vector3(6f, 1f, 0f), new Vector3(2f, 2f, 2f));
		trigger.transform.parent = zone.transform;
		trigger.m_insightId = "4";
		EngineHost.Run(1f, TestHost.Frame);

		PlayerManager.GetPlayer(ActorType.Girl).transform.position = new Vector3(6f, 0f, 0f);
		EngineHost.Run(0.5f, TestHost.Frame);

		Assert.Contains("4", Game.AcquireComponent<SaveLoadManager>().GetUnlockedInsightIds());
	}

	[Fact]
	public void TheCameraFollowsThePlayersAlongTheLevel()
	{
		TestHost.Boot();
		BootScene.BuildLevel(12);
		EngineHost.Run(1f, TestHost.Frame);

		PlayerManager.GetPlayer(ActorType.Girl).transform.position = new Vector3(20f, 0f, 0f);
		PlayerManager.GetPlayer(ActorType.Companion).transform.position = new Vector3(19f, 0f, 0f);
		EngineHost.Run(3f, TestHost.Frame);

		Assert.InRange(Camera.main.transform.position.x, 18f, 21f);
	}

	// a lantern hanging at y=5 that follows the girl along the level, its height locked
	[Fact]
	public void AnObjectFollowingTheGirlWithItsHeightLockedKeepsItsHeight()
	{
		TestHost.Boot();
		BootScene.BuildLevel(12);
		GameObject lantern = new GameObject("Lantern");
		lantern.transform.position = new Vector3(0f, 5f, 0f);
		ObjectFollower follower = lantern.AddComponent<ObjectFollower>();
		follower.m_lockY = true;
		EngineHost.Run(1f, TestHost.Frame);

		PlayerManager.GetPlayer(ActorType.Girl).transform.position = new Vector3(20f, 0f, 0f);
		EngineHost.Run(0.5f, TestHost.Frame);

		Assert.Equal(20f, lantern.transform.position.x, 2);
		Assert.Equal(5f, lantern.transform.position.y, 2);
	}
}
