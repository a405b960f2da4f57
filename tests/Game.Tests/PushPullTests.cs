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
		GameObject girl = TestHost.MakeInteractingGirl();
		Animator anim = girl.GetComponent<Animator>();
		ActorInteraction interaction = girl.GetComponent<ActorInteraction>();
		PushPullBehavior push = girl.AddComponent<PushPullBehavior>();
		// One transform serves as both the forward and the backward node, 0.8 up and 0.4 ahead of
		// the girl.
		push.m_pushNodeFwd = push.m_pushNodeBkwd = new GameObject("PushNode").transform;
		push.m_pushNodeFwd.parent = girl.transform;
		push.m_pushNodeFwd.localPosition = new Vector3(0f, 0.8f, 0.4f);

		// a crate of 1 m beside the girl, its corners at the four edges of its face
		GameObject crate = new GameObject("Crate");
		crate.transform.position = new Vector3(1f, 0.5f, 0f);
		BoxCollider box = crate.AddComponent<BoxCollider>();
		crate.AddComponent<Rigidbody>();
		InteractionTrigger trigger = TestHost.MakeInteraction(crate, InteractionType.PushPull, new Vector3(2f, 1f, 1f));
		trigger.m_pushPullBox = box;
		for (int i = 0; i < 4; i++)
		{
			trigger.m_pushPullCorners[i] = new GameObject("Corner" + i).transform;
			trigger.m_pushPullCorners[i].parent = crate.transform;
			// Corners 0 to 3 sit at (-0.5,-0.5), (0.5,-0.5), (-0.5,0.5) and (0.5,0.5). In the
			// world they span x 0.5 to 1.5 and y 0 to 1.
			trigger.m_pushPullCorners[i].localPosition = new Vector3(i % 2 == 0 ? -0.5f : 0.5f, i < 2 ? -0.5f : 0.5f, 0f);
		}
		// One step starts the components. The second lets the Idle state take hold before the
		// interaction is forced.
		EngineHost.Step(TestHost.Frame);
		anim.Play("Main.Idle");
		EngineHost.Step(TestHost.Frame);

		string log = TestHost.Log(() => interaction.ForceInteraction(crate));

		// This warning is logged when the push cannot find its far corner.
		Assert.DoesNotContain("Couldn't determine push locator properly", log);
	}
}
