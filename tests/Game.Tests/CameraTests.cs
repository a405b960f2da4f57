using UnityEngine;
using Xunit;

public class CameraTests
{
	public CameraTests()
	{
		TestHost.Reset();
	}

	// The level's follow camera, registered as the active camera
	static DynamicCamera MakeFollowCamera()
	{
		GameObject cameraObject = new GameObject("ZoneCamera");
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<ZoneCamera>();
		return cameraObject.AddComponent<DynamicCamera>();
	}

	static void MakeGround()
	{
		GameObject ground = new GameObject("Ground");
		// A 1-unit-high box centred at y -1.6 has its top at -1.1, below the players at y 0.
		ground.transform.position = new Vector3(0f, -1.6f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 4f);
	}

	// The girl (active) and the fox, standing on the ground, each with the deadzone the camera frames
	static void MakePlayers(float girlX, float foxX, out GameObject girl, out GameObject fox)
	{
		GirlAnimController girlAnim = TestHost.MakeCharacter<GirlAnimController>("Girl", new Vector3(girlX, 0f, 0f));
		girl = girlAnim.gameObject;
		girl.AddComponent<AttachmentNodes>();
		girl.AddComponent<Inventory>();
		girl.AddComponent<Deadzone>();
		fox = TestHost.MakeCharacter<FoxAnimController>("Fox", new Vector3(foxX, 0f, 0f)).gameObject;
		fox.AddComponent<Deadzone>();
		GamestateManager.Instance.SetPlayer(ActorType.Girl, girl);
		GamestateManager.Instance.SetPlayer(ActorType.Companion, fox);
	}

	static bool InView(Camera camera, GameObject obj)
	{
		Vector3 p = camera.WorldToViewportPoint(obj.transform.position);
		// z > 0 puts the point in front of the camera. x and y must lie strictly inside the 0..1
		// viewport.
		return p.z > 0f && p.x > 0f && p.x < 1f && p.y > 0f && p.y < 1f;
	}

	// A level with the girl and the fox standing apart: the follow camera centres on them and keeps both in
	// view; returns how far back it stands
	static float FramePlayers(float girlX, float foxX)
	{
		// The host is reset here because TheFollowCameraFramesBothPlayers calls this twice.
		TestHost.Reset();
		TestHost.Boot();
		Camera camera = MakeFollowCamera().camera;
		MakeGround();
		GameObject girl, fox;
		MakePlayers(girlX, foxX, out girl, out fox);
		EngineHost.Run(4f, TestHost.Frame);

		// The camera must be within half a unit of the midpoint. For example, 2 and 4 give
		// 2.5..3.5.
		Assert.InRange(camera.transform.position.x, (girlX + foxX) / 2f - 0.5f, (girlX + foxX) / 2f + 0.5f);
		Assert.True(InView(camera, girl));
		Assert.True(InView(camera, fox));
		// Negating z gives how far back the camera stands.
		return -camera.transform.position.z;
	}

	[Fact]
	public void TheFollowCameraFramesBothPlayers()
	{
		float nearDistance = FramePlayers(2f, 4f);
		// The players are ten units apart here, against two above.
		float farDistance = FramePlayers(-6f, 4f);

		// players further apart: the camera stands further back
		Assert.True(farDistance > nearDistance + 1f);
	}

	[Fact]
	public void ACameraRampTriggerRaisesTheCameraAsThePlayerGoesThroughIt()
	{
		TestHost.Boot();
		DynamicCamera dynamicCamera = MakeFollowCamera();
		MakeGround();
		// a ramp over x 0..8 that lifts the camera from 0 to 4 units
		CameraRampTrigger ramp = TestHost.MakeTrigger<CameraRampTrigger>(new Vector3(4f, 0f, 0f), new Vector3(8f, 4f, 4f));
		ramp.m_axis = TriggerBase.Axis.X;
		// At x 6 the girl is 0.75 through x 0..8, and 0.75 along a linear 0..4 curve is 3. The
		// range leaves a little slack.
		ramp.m_cameraOffsetPositionY = AnimationCurve.Linear(0f, 0f, 1f, 4f);
		GameObject girl, fox;
		MakePlayers(6f, 6.5f, out girl, out fox);
		EngineHost.Run(6f, TestHost.Frame);

		// the girl stands three quarters through it
		Assert.InRange(dynamicCamera.m_offset.m_offsetPosition.y, 2.9f, 3.05f);
		Assert.InRange(dynamicCamera.transform.position.y - dynamicCamera.LookatDynamic.y, 2.9f, 3.05f);
	}
}
