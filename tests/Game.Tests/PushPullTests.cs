using Ash;
using UnityEngine;
using Xunit;

// The girl takes hold of a crate to push it: the crate's four corners, as the level holds them, give the push its near and far corner.
public class PushPullTests
{
	[Fact]
	public void APushFindsTheCratesFarCornerWithoutAWarning()
	{
		TestHost.Reset();
		TestHost.Boot();
		GameObject ground = new GameObject("Ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(50f, 1f, 10f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);

		GameObject girl = new GameObject("Girl");
		girl.layer = LayerMask.NameToLayer("Player");
		girl.transform.rotation = Quaternion.LookRotation(Vector3.right);
		Animator anim = girl.AddComponent<Animator>();
		CapsuleCollider capsule = girl.AddComponent<CapsuleCollider>();
		capsule.height = 1.5f;
		capsule.radius = 0.3f;
		capsule.center = new Vector3(0f, 0.75f, 0f);
		girl.AddComponent<Rigidbody>();
		girl.AddComponent<ActorController>();
		girl.AddComponent<GirlAnimController>();
		girl.AddComponent<AttachmentNodes>();
		girl.AddComponent<Inventory>();
		ActorInteraction interaction = girl.AddComponent<ActorInteraction>();
		PushPullBehavior push = girl.AddComponent<PushPullBehavior>();
		push.m_pushNodeFwd = push.m_pushNodeBkwd = new GameObject("PushNode").transform;
		push.m_pushNodeFwd.parent = girl.transform;
		push.m_pushNodeFwd.localPosition = new Vector3(0f, 0.8f, 0.4f);
		GamestateManager.Instance.SetPlayer(ActorType.Girl, girl);

		// a crate of 1 m beside the girl, its corners at the four edges of its face
		GameObject crate = new GameObject("Crate");
		crate.transform.position = new Vector3(1f, 0.5f, 0f);
		BoxCollider box = crate.AddComponent<BoxCollider>();
		crate.AddComponent<Rigidbody>();
		GameObject handle = new GameObject("PushPull");
		handle.transform.parent = crate.transform;
		handle.transform.localPosition = Vector3.zero;
		BoxCollider volume = handle.AddComponent<BoxCollider>();
		volume.size = new Vector3(2f, 1f, 1f);
		volume.isTrigger = true;
		InteractionTrigger trigger = handle.AddComponent<InteractionTrigger>();
		trigger.m_interactionType = InteractionType.PushPull;
		trigger.m_pushPullBox = box;
		trigger.m_playerAnimParameter = trigger.m_objectAnimParameter = "";   // as the scene serializes them
		for (int i = 0; i < 4; i++)
		{
			trigger.m_pushPullCorners[i] = new GameObject("Corner" + i).transform;
			trigger.m_pushPullCorners[i].parent = crate.transform;
			trigger.m_pushPullCorners[i].localPosition = new Vector3(i % 2 == 0 ? -0.5f : 0.5f, i < 2 ? -0.5f : 0.5f, 0f);
		}
		EngineHost.Step(TestHost.Frame);
		anim.Play("Main.Idle");
		EngineHost.Step(TestHost.Frame);

		string log = TestHost.Log(() => interaction.ForceInteraction(crate));

		Assert.DoesNotContain("Couldn't determine push locator properly", log);
	}
}
