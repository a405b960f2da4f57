/*
 * Builds small physics setups by hand and steps the engine: ice that cracks and breaks under a
 * weight trigger, a boat held at a weight gate, a platform that parents a character, and a girl
 * walking into a wall. SetField writes fields by name, private ones too, and the boat, its trigger
 * and the gate are wired together through it.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldPhysicsTests
{
	public WorldPhysicsTests()
	{
		TestHost.Reset();
	}

	/// <summary>
	/// Walks from the runtime type up through its base types; DeclaredOnly with NonPublic finds a
	/// private field declared on a base. The first match is set. A name that isn't found leaves the
	/// object unchanged and throws nothing.
	/// </summary>
	static void SetField(object target, string name, object value)
	{
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo field = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (field != null)
			{
				field.SetValue(target, value);
				return;
			}
		}
	}

	[Fact]
	public void IceCracksAndThenBreaksUnderAHeavyEnoughActor()
	{
		TestHost.Boot();
		// the ice: an intact model with crack materials, an animated breaking model
		GameObject ice = new GameObject("Ice");
		ice.AddComponent<BoxCollider>();
		ice.AddComponent<Animator>();
		IceBreakBehavior iceBreak = ice.AddComponent<IceBreakBehavior>();
		iceBreak.m_breakAnimationFlag = "Break";
		iceBreak.m_intactModel = new GameObject("Intact");
		iceBreak.m_intactModel.AddComponent<MeshRenderer>();
		MultiMaterialManager cracks = iceBreak.m_intactModel.AddComponent<MultiMaterialManager>();
		// Three crack materials go with the three damage states set on the trigger.
		cracks.m_materialList = new Material[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
		iceBreak.m_animatedModel = new GameObject("Breaking");

		WeightDamageTrigger trigger = TestHost.MakeTrigger<WeightDamageTrigger>(new Vector3(10f, 0f, 0f), new Vector3(4f, 4f, 4f));
		trigger.m_targetObject = ice;
		trigger.m_damageInterval = 1f;
		trigger.m_damageStates = 3;

		GameObject ground = new GameObject("Ground");
		// The ground's top is at y = -1, under the fox placed at y = 0 inside the trigger.
		ground.transform.position = new Vector3(10f, -1.5f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 4f);

		// the fox stands on it with its default weight, 1: between the thresholds, it cracks the ice over time
		TestHost.MakeCharacter<FoxAnimController>("Fox", new Vector3(10f, 0f, 0f));
		EngineHost.Run(2f, TestHost.Frame);
		Assert.True(iceBreak.m_intactModel.activeSelf);
		// After 2 s the intact model shows the second crack material and is still active.
		Assert.Same(cracks.m_materialList[1], iceBreak.m_intactModel.renderer.sharedMaterial);

		// By 4.5 s the ice has broken: the intact model is hidden, the animated one shown, the
		// collider off and the Break flag set.
		EngineHost.Run(2.5f, TestHost.Frame);
		Assert.False(iceBreak.m_intactModel.activeSelf);
		Assert.True(iceBreak.m_animatedModel.activeSelf);
		Assert.False(ice.GetComponent<BoxCollider>().enabled);
		Assert.True(ice.GetComponent<Animator>().GetBool("Break"));
	}

	[Fact]
	public void AWeightGateOpensForABoatLoadedWithARock()
	{
		TestHost.Boot();
		GamestateManager.Instance.m_waterSurfaceSpeeds = new float[] { 0.5f, 1f, 2f };

		// the boat, with the volume that carries what boards it
		GameObject boatObj = TestHost.MakeActor("Boat", new Vector3(10f, 0f, 0f));
		boatObj.GetComponent<BoxCollider>().size = new Vector3(3f, 1f, 1f);
		boatObj.AddComponent<BoatSurfaceCurrentResponder>();
		Boat boat = boatObj.AddComponent<Boat>();
		GameObject deck = new GameObject("Deck");
		deck.transform.parent = boatObj.transform;
		deck.transform.localPosition = new Vector3(0f, 1f, 0f);
		BoxCollider deckBox = deck.AddComponent<BoxCollider>();
		deckBox.size = new Vector3(3f, 1f, 1f);
		deckBox.isTrigger = true;
		BoatTrigger boatTrigger = deck.AddComponent<BoatTrigger>();
		boatTrigger.m_exclusiveToActorType = (ActorType)(1 << (int)ActorType.Anything);
		// The boat and its deck trigger each get a field pointing to the other.
		SetField(boatTrigger, "m_boat", boat);
		SetField(boat, "m_boatTrigger", boatTrigger);

		// the gate the boat waits at
		GameObject gateCollision = new GameObject("GateCollision");
		gateCollision.AddComponent<BoxCollider>();
		WeightGateTrigger gate = TestHost.MakeTrigger<WeightGateTrigger>(new Vector3(10f, 0f, 0f), new Vector3(2f, 2f, 2f));
		SetField(gate, "m_boat", boat);
		SetField(gate, "m_gateCollision", gateCollision.GetComponent<BoxCollider>());
		// The gate needs weight 2; the boat reaches exactly that once the rock is aboard.
		SetField(gate, "m_requiredWeight", 2f);

		// MakeActor makes the rock kinematic, so it stays at y = 5, away from the deck, until it
		// is moved.
		GameObject rock = TestHost.MakeActor("Rock", new Vector3(0f, 5f, 0f));
		BuoyantRock buoyantRock = rock.AddComponent<BuoyantRock>();
		EngineHost.Run(0.2f, TestHost.Frame);
		Assert.True(gateCollision.activeSelf);

		// The deck sits 1 unit above the boat, so (10, 1, 0) is inside the deck volume.
		rock.transform.position = new Vector3(10f, 1f, 0f);
		EngineHost.Run(0.2f, TestHost.Frame);

		Assert.Equal(2f, boat.Weight);
		// The gate opens by deactivating its collision object.
		Assert.False(gateCollision.activeSelf);
	}

	[Fact]
	public void ACharacterThatStepsOnAMovingPlatformIsParentedToIt()
	{
		TestHost.Boot();
		GameObject platform = new GameObject("Platform");
		platform.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 4f);
		// The platform's top is at y = -1.1, inside the carrier volume, which spans y from -1 to
		// 1.
		platform.transform.position = new Vector3(0f, -1.6f, 0f);
		AutoparentCharacter carrier = TestHost.MakeTrigger<AutoparentCharacter>(new Vector3(0f, 0f, 0f), new Vector3(4f, 2f, 4f));
		carrier.transform.parent = platform.transform;
		int parentings = 0;
		// Only events that start a parenting are counted, so a move that re-parents would show up
		// as a second count.
		carrier.AutoparentingOccurred += delegate(AutoparentCharacter trigger, AutoparentEventArgs args) { if (args.m_started) parentings++; };

		FoxAnimController fox = TestHost.MakeCharacter<FoxAnimController>("Fox", new Vector3(0f, 0f, 0f));
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.Same(carrier, fox.ActiveParentingTrigger);
		Assert.Same(platform.transform, fox.transform.parent);
		Assert.Equal(1, parentings);

		for (int i = 0; i < 30; i++)
		{
			platform.transform.position += Vector3.right * 0.05f;
			EngineHost.Step(TestHost.Frame);
		}
		Assert.Same(platform.transform, fox.transform.parent);
		Assert.Equal(1, parentings);
		// 0.05 units every 1/60 s is 3 units per second, and the count stays 1 because moving the
		// platform starts no new parenting.
		Assert.InRange(carrier.LateralVelocity.x, 2.9f, 3.1f);
	}

	[Fact]
	public void AGirlWalkingIntoAWallMovesUpToIt()
	{
		TestHost.Boot();
		GameObject girl = TestHost.MakeInteractingGirl();
		GameObject wall = new GameObject("Wall");
		wall.AddComponent<BoxCollider>().size = new Vector3(1f, 3f, 4f);
		wall.transform.position = new Vector3(2f, 1.5f, 0f);   // its face at x = 1.5
		ActorController controller = girl.GetComponent<ActorController>();
		EngineHost.Run(0.5f, TestHost.Frame);
		// Without a move the girl stays at x = 0.
		Assert.InRange(girl.transform.position.x, -0.01f, 0.01f);

		// a step longer than the gap to the wall: she closes in on it and stops there, not where she stood
		for (int i = 0; i < 30; i++)
		{
			controller.Move(Vector3.right * 1.5f);
			EngineHost.Step(TestHost.Frame);
		}
		// Each frame asks for 1.5 units. She stops at the wall face, 1.5, minus her capsule
		// radius, 0.3, which gives 1.2.
		Assert.InRange(girl.transform.position.x, 1.0f, 1.2f);
	}
}
