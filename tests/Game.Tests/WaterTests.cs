/*
 * Drops a non-kinematic rock from y = 2 into water whose surface is at y = 0, then checks after 8
 * s that it floats near the surface.
 */
using UnityEngine;
using Xunit;

public class WaterTests
{
	public WaterTests()
	{
		TestHost.Reset();
	}

	[Fact]
	public void ARockDroppedInTheWaterFloatsAtItsSurface()
	{
		TestHost.Boot();
		SwimTrigger water = TestHost.MakeTrigger<SwimTrigger>(new Vector3(0f, -3f, 0f), new Vector3(10f, 6f, 4f));
		// This replaces the Anything mask from MakeTrigger, so only buoyant objects engage the
		// water.
		water.m_exclusiveToActorType = (ActorType)(1 << (int)ActorType.BuoyantObjects);
		water.m_waterSurface = new GameObject("WaterLevel").transform;
		water.m_waterSurface.position = Vector3.zero;

		GameObject rock = TestHost.MakeActor("Rock", new Vector3(0f, 2f, 0f));
		rock.rigidbody.isKinematic = false;
		BuoyantRock buoyant = rock.AddComponent<BuoyantRock>();
		EngineHost.Run(8f, TestHost.Frame);

		Assert.Equal(0f, buoyant.WaterLevel);
		Assert.InRange(rock.transform.position.y, -0.5f, 0.1f);
		Assert.False(buoyant.IsSubmerged);
	}
}
