using UnityEngine;
using Xunit;

// A camera ramp of a level: the girl walks through it with the fox beside her.
public class CameraRampTests
{
	[Fact]
	public void TheRampKeepsFollowingTheGirlWhenTheFoxLeavesItFirst()
	{
		TestHost.Reset();
		TestHost.Boot();
		GameObject cameraObject = new GameObject("ZoneCamera");
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<ZoneCamera>();
		DynamicCamera dynamicCamera = cameraObject.AddComponent<DynamicCamera>();
		// a ramp over x 0..8 that pulls the camera back from 1 to 4 units
		CameraRampTrigger ramp = TestHost.MakeTrigger<CameraRampTrigger>(new Vector3(4f, 0f, 0f), new Vector3(8f, 4f, 4f));
		ramp.m_axis = TriggerBase.Axis.X;
		ramp.m_cameraOffsetPositionZ = AnimationCurve.Linear(0f, -1f, 1f, -4f);
		GameObject girl, fox;
		TestHost.MakePlayers(out girl, out fox, new Vector3(1f, 0f, 0f));
		EngineHost.Run(1f, TestHost.Frame);

		// the fox goes back out, then the girl walks out past the ramp's end
		fox.transform.position = new Vector3(-3f, 0f, 0f);
		EngineHost.Run(0.5f, TestHost.Frame);
		for (float x = 1f; x < 10f; x += 0.1f)
		{
			girl.transform.position = new Vector3(x, 0f, 0f);
			EngineHost.Step(TestHost.Frame);
		}
		EngineHost.Run(6f, TestHost.Frame);

		Assert.InRange(dynamicCamera.m_offset.m_offsetPosition.z, -4.01f, -3.99f);
	}
}
