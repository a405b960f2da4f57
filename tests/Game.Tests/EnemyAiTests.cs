/*
 * Checks how enemy and prey creatures behave. Each test starts from a reset, booted host with a
 * flat ground box, and the engine runs in fixed frames. MakeCreature gives every creature the same
 * body: an animator, a capsule, a rigidbody and an ActorController, all facing +x. Each test then
 * adds only the AI and animation components it checks. The tests cover the blizzard man's timed
 * switch from the adze to walking, the fox's dash attack biting a target at its mouth bone, and a
 * rabbit dying inside a death trigger.
 */
using UnityEngine;
using Xunit;

// The level's other creatures: the blizzard man at his tools, the fox hunting a rabbit.
public class EnemyAiTests
{
	public EnemyAiTests()
	{
		// xUnit builds a new instance of this class for every test, so every test gets its own
		// reset and boot before its ground is made.
		TestHost.Reset();
		TestHost.Boot();
		GameObject ground = new GameObject("Ground");
		// The box is 50 by 1 by 10 and centred at y = -0.5, so its top face is at y = 0, where
		// creatures are placed.
		ground.AddComponent<BoxCollider>().size = new Vector3(50f, 1f, 10f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
	}

	static GameObject MakeCreature(string name, Vector3 position, string layer = "Enemies")
	{
		GameObject go = new GameObject(name);
		// Creatures go on the "Enemies" layer unless told otherwise; the fox tests pass "Player".
		go.layer = LayerMask.NameToLayer(layer);
		go.transform.position = position;
		// Every creature faces +x, so a bone at local z 0.65 ends up near world x 0.65, right in
		// front of a target at x 0.7.
		go.transform.rotation = Quaternion.LookRotation(Vector3.right);
		go.AddComponent<Animator>();
		CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
		capsule.height = 1f;
		capsule.radius = 0.3f;
		// The capsule is 1 m tall, with its centre 0.5 m up, so it spans y 0 to 1 and the
		// creature's feet sit at its transform on the ground.
		capsule.center = new Vector3(0f, 0.5f, 0f);
		go.AddComponent<Rigidbody>();
		go.AddComponent<ActorController>();
		return go;
	}

	[Fact]
	public void TheBlizzardManWorksWithHisAdzeThenWalksToHisShovel()
	{
		GameObject man = MakeCreature("BlizzardMan", Vector3.zero);
		man.AddComponent<BlizzardManAnimController>();
		BlizzardManAI ai = man.AddComponent<BlizzardManAI>();
		// With a 1 s adze duration, the man is still at the adze after 0.5 s. After a further 1 s
		// (1.5 s in all), that time has run out and he must be traversing.
		ai.m_adzeDuration = 1f;
		ai.m_adzeDestination = new GameObject("Adze").transform;
		ai.m_shovelDestination = new GameObject("Shovel").transform;
		// The shovel is 6 m away along +x, so the traverse has ground to cover and a desired speed
		// above zero.
		ai.m_shovelDestination.position = new Vector3(6f, 0f, 0f);

		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.True(ai.AIEnabled);
		Assert.True(ai.IsInState((int)BlizzardManAIStateID.ADZE));
		EngineHost.Run(1f, TestHost.Frame);
		Assert.True(ai.IsInState((int)BlizzardManAIStateID.TRAVERSE));
		Assert.True(ai.GetDesiredSpeed() > 0f);
	}

	[Fact]
	public void TheFoxsAttackKillsTheRabbitInItsMouth()
	{
		GameObject fox = MakeCreature("Fox", Vector3.zero, "Player");
		FoxAnimController foxAnim = fox.AddComponent<FoxAnimController>();
		Hunting hunting = fox.AddComponent<Hunting>();
		hunting.m_attackBone = new GameObject("Mouth").transform;
		hunting.m_attackBone.parent = fox.transform;
		// The fox faces +x, so this local offset puts the mouth at about (0.65, 0.2, 0) in world
		// space, 0.05 m short of the rabbit at x 0.7.
		hunting.m_attackBone.localPosition = new Vector3(0f, 0.2f, 0.65f);

		GameObject rabbit = MakeCreature("Rabbit", new Vector3(0.7f, 0f, 0f));
		rabbit.AddComponent<RabbitAnimController>();
		RabbitAI rabbitAI = rabbit.AddComponent<RabbitAI>();
		rabbit.AddComponent<Targetable>();
		GameObject meat = new GameObject("Consumable");   // what the girl picks up once it is dead
		meat.transform.parent = rabbit.transform;
		meat.AddComponent<InteractionTrigger>();
		// A short run lets the new components start before the attack; the rabbit must still be
		// alive at this point.
		EngineHost.Run(0.2f, TestHost.Frame);
		Assert.False(rabbitAI.IsDead);

		// the fox's dash attack: its jaws close on the rabbit in front of its mouth
		fox.GetComponent<Animator>().Play("Main.DashAttack");
		EngineHost.Run(0.2f, TestHost.Frame);
		// A caught rabbit is re-parented to the fox's mouth bone, as well as being dead and in its
		// DEAD state.
		Assert.Equal(hunting.m_attackBone, rabbit.transform.parent);
		Assert.True(rabbitAI.IsDead);
		Assert.True(rabbitAI.IsInState((int)PreyAIStateID.DEAD));
	}

	[Fact]
	public void TheFoxBitesATargetOncePerAttackAndHuntsAgainAfterIt()
	{
		GameObject fox = MakeCreature("Fox", Vector3.zero, "Player");
		fox.AddComponent<FoxAnimController>();
		Hunting hunting = fox.AddComponent<Hunting>();
		hunting.m_attackBone = new GameObject("Mouth").transform;
		hunting.m_attackBone.parent = fox.transform;
		hunting.m_attackBone.localPosition = new Vector3(0f, 0.2f, 0.65f);
		int bites = 0;
		// The handler counts every HuntingAttack event fired from here on; the test reads the
		// count as the number of bites.
		GameEventManager.Instance.Subscribe(delegate(GameEvent evt, GameObject instigator, GameEventArgs args) { bites++; }, GameEvent.HuntingAttack);

		// a target that is no prey: a log in front of its mouth
		GameObject log = new GameObject("Log");
		// The log has only a Targetable, with no prey AI, and sits at the same spot in front of
		// the mouth as the rabbit in the other test.
		log.transform.position = new Vector3(0.7f, 0f, 0f);
		log.AddComponent<Targetable>();
		EngineHost.Run(0.2f, TestHost.Frame);
		Animator anim = fox.GetComponent<Animator>();
		anim.Play("Main.DashAttack");
		// Half a second of dash attack runs many frames, yet exactly one bite must be counted for
		// this one attack.
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.Equal(1, bites);
		// Going back to Idle ends the attack, so the next DashAttack counts as a new one.
		anim.Play("Main.Idle");
		EngineHost.Run(0.2f, TestHost.Frame);

		// the log is gone from its mouth and a rabbit is there: the next attack catches it
		log.transform.position = new Vector3(5f, 0f, 0f);
		// The log is now 5 m away and the rabbit takes its place at x 0.7.
		GameObject rabbit = MakeCreature("Rabbit", new Vector3(0.7f, 0f, 0f));
		rabbit.AddComponent<RabbitAnimController>();
		RabbitAI rabbitAI = rabbit.AddComponent<RabbitAI>();
		rabbit.AddComponent<Targetable>();
		EngineHost.Run(0.2f, TestHost.Frame);
		anim.Play("Main.DashAttack");
		EngineHost.Run(0.2f, TestHost.Frame);
		Assert.Equal(hunting.m_attackBone, rabbit.transform.parent);
		Assert.True(rabbitAI.IsDead);
	}

	[Fact]
	public void ARabbitThatRunsIntoADeathTriggerDies()
	{
		// A 2 m cube death trigger centred at x 10, away from where the rabbit starts.
		TestHost.MakeTrigger<DeathTrigger>(new Vector3(10f, 0f, 0f), new Vector3(2f, 2f, 2f));
		GameObject rabbit = MakeCreature("Rabbit", Vector3.zero);
		// The rabbit carries the CanTrigger tag and a Health component before it is moved into the
		// trigger.
		rabbit.tag = "CanTrigger";
		rabbit.AddComponent<RabbitAnimController>();
		RabbitAI rabbitAI = rabbit.AddComponent<RabbitAI>();
		rabbit.AddComponent<Targetable>();
		Health health = rabbit.AddComponent<Health>();
		GameObject meat = new GameObject("Consumable");
		meat.transform.parent = rabbit.transform;
		meat.AddComponent<InteractionTrigger>();
		EngineHost.Run(0.2f, TestHost.Frame);
		Assert.False(rabbitAI.IsDead);

		// The rabbit is teleported to the trigger's centre; 0.2 s of frames follow before the
		// checks.
		rabbit.transform.position = new Vector3(10f, 0f, 0f);
		EngineHost.Run(0.2f, TestHost.Frame);
		// Death shows in three places: Health reports dead, RabbitAI reports dead, and the AI is
		// in its DEAD state.
		Assert.True(health.IsDead);
		Assert.True(rabbitAI.IsDead);
		Assert.True(rabbitAI.IsInState((int)PreyAIStateID.DEAD));
	}
}
