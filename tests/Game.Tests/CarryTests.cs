/*
 * Builds a girl who can carry and a rock she can lift. The test then forces the interaction and
 * plays the pick-up and carry-idle states by hand. It also sets the ShouldCarry value to 1, where
 * the clip's curve would. It expects the girl to be carrying, with the rock held at her carry
 * node, pushed forward by the carry offset.
 */
using UnityEngine;
using Xunit;

// The girl lifts a rock and carries it. There are no .controller assets here, so the test plays the states and
// the pick-up clip's curve where the animator would.
public class CarryTests
{
	[Fact]
	public void ThePickUpClipsShouldCarryCurveHasTheGirlHoldTheRock()
	{
		TestHost.Reset();
		TestHost.Boot();
		GameObject girl = TestHost.MakeInteractingGirl();
		Animator anim = girl.GetComponent<Animator>();
		GirlAnimController girlAnim = girl.GetComponent<GirlAnimController>();
		ActorInteraction interaction = girl.GetComponent<ActorInteraction>();
		LiftCarryBehavior carry = girl.AddComponent<LiftCarryBehavior>();
		carry.m_carryNode = new GameObject("CarryNode").transform;
		carry.m_carryNode.parent = girl.transform;
		carry.m_carryNode.localPosition = new Vector3(0f, 1f, 0f);

		GameObject rock = new GameObject("Rock");
		rock.transform.position = new Vector3(0.6f, 0.2f, 0f);
		rock.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		rock.AddComponent<Rigidbody>();
		TestHost.MakeInteraction(rock, InteractionType.LiftCarry, new Vector3(1.5f, 1f, 1f));
		EngineHost.Step(TestHost.Frame);
		anim.Play("Main.Idle");
		EngineHost.Step(TestHost.Frame);

		// Forcing the interaction is expected to raise the PickUp flag on its own; only the state
		// change to Carry.PickUp is then played by the test.
		interaction.ForceInteraction(rock);
		Assert.True(anim.GetBool("PickUp"));
		anim.Play("Carry.PickUp");
		EngineHost.Step(TestHost.Frame);
		anim.SetFloat("ShouldCarry", 1f);
		EngineHost.Run(0.5f, TestHost.Frame);
		anim.Play("Carry.CarryIdle");
		EngineHost.Run(1f, TestHost.Frame);

		Assert.True(girlAnim.IsCarrying);
		// The rock must end within 0.05 units of the node's world position plus the girl's forward
		// direction scaled by m_carryOffset.
		Assert.True(Vector3.Distance(rock.transform.position, carry.m_carryNode.position + girl.transform.forward * carry.m_carryOffset) < 0.05f);
	}
}
