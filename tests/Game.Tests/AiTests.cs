/*
 * Exercises enemy and companion AI in a simulated engine. Each test builds its game objects by
 * hand after TestHost.Boot. It then advances simulated time with EngineHost.Run in TestHost.Frame
 * steps and asserts on the resulting AI state. The spawner test checks timing and the child cap.
 * The wolf tests check how perception distance and facing pick a target and a state. The companion
 * test checks that the non-played character follows the played one once she moves away.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class AiTests
{
	/// <summary>
	/// xUnit builds a new instance for every fact, so this Reset clears the host's global state
	/// before each test, ahead of the Boot each test calls.
	/// </summary>
	public AiTests()
	{
		TestHost.Reset();
	}

	[Fact]
	public void AnEnemySpawnerSpawnsAnAIThatKnowsItsSpawner()
	{
		TestHost.Boot();
		// The prefab carries a MouseAI so that the spawned child has a component whose
		// ParentSpawner can be checked.
		GameObject mousePrefab = EngineHost.CreatePrefab("Mouse");
		mousePrefab.AddComponent<MouseAI>();

		EnemySpawner spawner = new GameObject("Spawner").AddComponent<EnemySpawner>();
		spawner.m_spawnerType = SpawnerType.Indirect;
		spawner.m_alwaysActive = true;
		// With an interval of 0.5 s and no variance, the asserts pin the first spawn: none after
		// 0.3 s, one after 0.3 + 0.5 = 0.8 s.
		spawner.m_spawnSpeed = 0.5f;
		spawner.m_spawnSpeedVariance = 0f;
		// The cap of one is what the last assert relies on: 2 more seconds hold several 0.5 s
		// intervals, yet the count stays at one.
		spawner.m_maxActiveChildren = 1;
		spawner.m_objectsToSpawn.Add(new ObjectSpawner.SpawnedObject { TheObject = mousePrefab });
		// The spawned mouse is expected at exactly this position and parented to the spawner.
		spawner.transform.position = new Vector3(4f, 1f, 0f);

		EngineHost.Run(0.3f, TestHost.Frame);
		Assert.False(spawner.HasLivingChildren);

		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.Single(spawner.LivingChildren);
		GameObject mouse = spawner.LivingChildren[0];
		Assert.Equal(spawner.transform, mouse.transform.parent);
		Assert.Equal(new Vector3(4f, 1f, 0f), mouse.transform.position);
		Assert.Same(spawner, mouse.GetComponent<MouseAI>().ParentSpawner);
		// Spawning, or the spawner itself, registers with the EnemySpawnerManager singleton.
		Assert.Contains(spawner, EnemySpawnerManager.Instance.SpawnerList);

		// never more than m_maxActiveChildren at once
		EngineHost.Run(2f, TestHost.Frame);
		Assert.Single(spawner.LivingChildren);
	}

	// a wolf at the origin facing right, that sees 5 units ahead and senses 1 unit around it
	static WolfAI PlaceWolf()
	{
		GameObject wolfObj = new GameObject("Wolf");
		wolfObj.layer = LayerMask.NameToLayer("Enemies");
		// LookRotation(Vector3.right) turns the wolf's forward axis to +X, so targets at positive
		// x are in front of it.
		wolfObj.transform.rotation = Quaternion.LookRotation(Vector3.right);
		wolfObj.AddComponent<ActorController>();
		wolfObj.AddComponent<WolfAnimController>();
		WolfAI wolf = wolfObj.AddComponent<WolfAI>();
		wolf.m_attackBone = new GameObject("Mouth").transform;
		wolf.m_attackBone.parent = wolfObj.transform;
		// 5 units of sight ahead and 1 unit of all-round sensing; the tests place targets against
		// these two radii.
		wolf.m_detectionDistance = 5f;
		wolf.m_blindDetectionDistance = 1f;
		return wolf;
	}

	[Fact]
	public void AWolfNoticesATargetInFrontAndPursuesItWhenItComesClose()
	{
		TestHost.Boot();
		GameObject fox = new GameObject("Fox");
		fox.transform.position = new Vector3(3f, 0f, 0f);
		// The wolf only picks targets registered as players, so the fox is set as the Companion.
		GamestateManager.Instance.SetPlayer(ActorType.Companion, fox);

		WolfAI wolf = PlaceWolf();

		EngineHost.Run(0.5f, TestHost.Frame);
		// The fox at x=3 is in front and inside 5 units but outside the 1-unit radius, so the wolf
		// observes rather than chases.
		Assert.True(wolf.IsInState((int)PredatorAIStateID.ALERTED_OBSERVE));
		Assert.Same(fox, wolf.GetCurrentTarget());

		// the fox walks right up to it: the wolf runs at it
		fox.transform.position = new Vector3(0.6f, 0f, 0f);
		// At x=0.6 the fox is inside the 1-unit radius, and after 0.2 s the wolf is chasing with a
		// positive desired speed.
		EngineHost.Run(0.2f, TestHost.Frame);
		Assert.True(wolf.IsInState((int)PredatorAIStateID.PURSUING_CHASE));
		Assert.True(wolf.GetDesiredSpeed() > 0f);
	}

	// the wolf watches the girl in front of it; the fox is far behind it
	[Fact]
	public void AWolfWatchingTheGirlDoesNotCelebrateWhenTheFoxBehindItRagdolls()
	{
		TestHost.Boot();
		GameObject girl = new GameObject("Girl");
		girl.transform.position = new Vector3(3f, 0f, 0f);
		girl.AddComponent<AttachmentNodes>();
		girl.AddComponent<Inventory>();
		GamestateManager.Instance.SetPlayer(ActorType.Girl, girl);
		GameObject fox = new GameObject("Fox");
		// The fox needs the Player layer, an ActorController and a FoxAnimController with a
		// ragdoll prefab so that Ragdoll() can produce a ragdoll.
		fox.layer = LayerMask.NameToLayer("Player");
		fox.AddComponent<ActorController>();
		FoxAnimController foxAnim = fox.AddComponent<FoxAnimController>();
		foxAnim.m_ragdollPrefab = EngineHost.CreatePrefab("FoxRagdoll");
		// At x=-8 the fox is behind the wolf and beyond both radii, so only the girl at x=3 can be
		// its target.
		fox.transform.position = new Vector3(-8f, 0f, 0f);
		GamestateManager.Instance.SetPlayer(ActorType.Companion, fox);

		WolfAI wolf = PlaceWolf();

		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.True(wolf.IsInState((int)PredatorAIStateID.ALERTED_OBSERVE));
		Assert.Same(girl, wolf.GetCurrentTarget());

		// the fox falls limp: the wolf keeps its eyes on the girl
		Assert.NotNull(foxAnim.Ragdoll());
		EngineHost.Run(0.2f, TestHost.Frame);
		// After the fox ragdolls, the wolf neither enters VICTORY nor switches target.
		Assert.False(wolf.IsInState((int)PredatorAIStateID.VICTORY));
		Assert.Same(girl, wolf.GetCurrentTarget());
	}

	[Fact]
	public void TheCompanionAIFollowsTheActivePlayer()
	{
		TestHost.Boot();
		GameObject girl = new GameObject("Girl");
		girl.layer = LayerMask.NameToLayer("Player");	// the characters' capsules ignore each other
		girl.AddComponent<AttachmentNodes>();
		girl.AddComponent<Inventory>();
		girl.AddComponent<ActorController>();
		girl.AddComponent<GirlAnimController>();
		girl.AddComponent<GirlCompanionAI>();

		GameObject fox = new GameObject("Fox");
		fox.layer = LayerMask.NameToLayer("Player");
		// The fox starts 4 units left of the girl, a distance at which it is asserted not yet to
		// want to follow.
		fox.transform.position = new Vector3(-4f, 0f, 0f);
		fox.AddComponent<ActorController>();
		fox.AddComponent<FoxAnimController>();
		CompanionAI foxAI = fox.AddComponent<CompanionAI>();

		GamestateManager.Instance.SetPlayer(ActorType.Girl, girl);
		GamestateManager.Instance.SetPlayer(ActorType.Companion, fox);
		PlayerManager.SetupPlayerControlProxies(ActorType.Girl);	// the girl is played, the fox follows
		EngineHost.Run(0.5f, TestHost.Frame);
		// After SetupPlayerControlProxies the fox's AI is on, in its follow state, with the played
		// girl as its partner.
		Assert.True(foxAI.AIEnabled);
		Assert.True(foxAI.IsInFollowState());
		Assert.Same(girl, foxAI.Partner);

		// the player walks the girl off to the right: the fox sets off after her
		Assert.False(foxAI.ShouldFollowPartner);
		// Moving the girl to x=6 while keeping her height puts the fox 10 units away, and after
		// 0.5 s it wants to follow and moves.
		girl.transform.position = new Vector3(6f, girl.transform.position.y, 0f);
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.True(foxAI.ShouldFollowPartner);
		Assert.True(foxAI.GetDesiredSpeed() > 0f);
	}
}
