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
		GirlAnimController girlAnim = girl.AddComponent<GirlAnimController>();
		girl.AddComponent<AttachmentNodes>();
		girl.AddComponent<Inventory>();
		ActorInteraction interaction = girl.AddComponent<ActorInteraction>();
		LiftCarryBehavior carry = girl.AddComponent<LiftCarryBehavior>();
		carry.m_carryNode = new GameObject("CarryNode").transform;
		carry.m_carryNode.parent = girl.transform;
		carry.m_carryNode.localPosition = new Vector3(0f, 1f, 0f);
		GamestateManager.Instance.SetPlayer(ActorType.Girl, girl);

		GameObject rock = new GameObject("Rock");
		rock.transform.position = new Vector3(0.6f, 0.2f, 0f);
		rock.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		rock.AddComponent<Rigidbody>();
		GameObject handle = new GameObject("LiftCarry");
		handle.transform.parent = rock.transform;
		handle.transform.localPosition = Vector3.zero;
		BoxCollider volume = handle.AddComponent<BoxCollider>();
		volume.size = new Vector3(1.5f, 1f, 1f);
		volume.isTrigger = true;
		InteractionTrigger trigger = handle.AddComponent<InteractionTrigger>();
		trigger.m_interactionType = InteractionType.LiftCarry;
		trigger.m_playerAnimParameter = trigger.m_objectAnimParameter = "";   // as the scene serializes them
		EngineHost.Step(TestHost.Frame);
		anim.Play("Main.Idle");
		EngineHost.Step(TestHost.Frame);

		interaction.ForceInteraction(rock);
		Assert.True(anim.GetBool("PickUp"));
		anim.Play("Carry.PickUp");
		EngineHost.Step(TestHost.Frame);
		anim.SetFloat("ShouldCarry", 1f);
		EngineHost.Run(0.5f, TestHost.Frame);
		anim.Play("Carry.CarryIdle");
		EngineHost.Run(1f, TestHost.Frame);

		Assert.True(girlAnim.IsCarrying);
		Assert.True(Vector3.Distance(rock.transform.position, carry.m_carryNode.position + girl.transform.forward * carry.m_carryOffset) < 0.05f);
	}
}
