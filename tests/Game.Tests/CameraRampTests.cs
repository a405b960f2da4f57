using UnityEngine;
using Xunit;

// A camera ramp of a level: the girl walks through it with the fox beside her.
public class CameraRampTests
{
	// a ramp over x 0..8 that pulls the camera back from 1 to 4 units, the girl and the fox at its start
	static DynamicCamera BuildRamp(out GameObject girl, out GameObject fox)
	{
		TestHost.Reset();
		TestHost.Boot();
		GameObject cameraObject = new GameObject("ZoneCamera");
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<ZoneCamera>();
		DynamicCamera dynamicCamera = cameraObject.AddComponent<DynamicCamera>();
		CameraRampTrigger ramp = TestHost.MakeTrigger<CameraRampTrigger>(new Vector3(4f, 0f, 0f), new Vector3(8f, 4f, 4f));
		ramp.m_axis = TriggerBase.Axis.X;
		ramp.m_cameraOffsetPositionZ = AnimationCurve.Linear(0f, -1f, 1f, -4f);
		TestHost.MakePlayers(out girl, out fox, new Vector3(1f, 0f, 0f));
		EngineHost.Run(1f, TestHost.Frame);
		return dynamicCamera;
	}

	static void Walk(GameObject actor, float from, float to)
	{
		for (float x = from; x < to; x += 0.1f)
		{
			actor.transform.position = new Vector3(x, 0f, 0f);
			EngineHost.Step(TestHost.Frame);
		}
	}

	[Fact]
	public void TheRampKeepsFollowingTheGirlWhenTheFoxLeavesItFirst()
	{
		GameObject girl, fox;
		DynamicCamera dynamicCamera = BuildRamp(out girl, out fox);

		// the fox goes back out, then the girl walks out past the ramp's end
		fox.transform.position = new Vector3(-3f, 0f, 0f);
		EngineHost.Run(0.5f, TestHost.Frame);
		Walk(girl, 1f, 10f);
		EngineHost.Run(6f, TestHost.Frame);

		Assert.InRange(dynamicCamera.m_offset.m_offsetPosition.z, -4.01f, -3.99f);
	}

	// a next ramp (x 12..20) that follows the active player only: the fox alone in it leaves the camera where the girl left it
	[Fact]
	public void TheFoxAloneInARampForTheActivePlayerLeavesTheCameraAsTheGirlLeftIt()
	{
		GameObject girl, fox;
		DynamicCamera dynamicCamera = BuildRamp(out girl, out fox);
		CameraRampTrigger next = TestHost.MakeTrigger<CameraRampTrigger>(new Vector3(16f, 0f, 0f), new Vector3(8f, 4f, 4f));
		next.m_axis = TriggerBase.Axis.X;
		next.m_cameraOffsetPositionZ = AnimationCurve.Linear(0f, -4f, 1f, -2f);

		Walk(girl, 1f, 10f);
		EngineHost.Run(6f, TestHost.Frame);
		Walk(fox, 1f, 14f);
		EngineHost.Run(6f, TestHost.Frame);

		Assert.InRange(dynamicCamera.m_offset.m_offsetPosition.z, -4.01f, -3.99f);
	}

	// the ramp the other way round: the girl walks out past its end, where the reversed ramp starts
	[Fact]
	public void AReversedRampLeftPastItsEndLeavesTheCameraAtTheRampsStart()
	{
		GameObject girl, fox;
		DynamicCamera dynamicCamera = BuildRamp(out girl, out fox);
		Object.FindObjectOfType<CameraRampTrigger>().m_reverseDirection = true;

		Walk(girl, 1f, 10f);
		EngineHost.Run(6f, TestHost.Frame);

		Assert.InRange(dynamicCamera.m_offset.m_offsetPosition.z, -1.01f, -0.99f);
	}

	// the ramp also narrows the depth of field: focal size 0.5 to 0.1, aperture f/4 to f/16
	[Fact]
	public void TheRampBringsTheCamerasDepthOfFieldToItsEndValues()
	{
		GameObject girl, fox;
		DynamicCamera dynamicCamera = BuildRamp(out girl, out fox);
		DepthOfField34 dof = dynamicCamera.gameObject.AddComponent<DepthOfField34>();
		CameraRampTrigger ramp = Object.FindObjectOfType<CameraRampTrigger>();
		ramp.m_focalSizeCurve = AnimationCurve.Linear(0f, 0.5f, 1f, 0.1f);
		ramp.m_apertureCurve = AnimationCurve.Linear(0f, 4f, 1f, 16f);

		Walk(girl, 1f, 10f);
		EngineHost.Run(6f, TestHost.Frame);

		Assert.InRange(dof.focalSize, 0.09f, 0.11f);
		Assert.InRange(DepthOfField34.SmoothnessToAperture(dof.smoothness), 15.9f, 16.1f);
	}
}
