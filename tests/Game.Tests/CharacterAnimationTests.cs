/*
 * Drives the player and bear animation controllers through a booted game, one behaviour per test.
 * Each test builds its own ground, characters and triggers. It then plays animator states by hand
 * and steps the engine one frame at a time. After each step it checks the controller's flags,
 * parameters and events. Keyboard keys held through EngineHost stand in for the stick and buttons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The player characters as the game builds them: an Animator, the capsule (collider, kinematic rigidbody and
// ActorController) and the animation controller. There are no .controller assets here, so the test plays the
// animator's states itself where the controller's transitions would (the state hashes are the game's).
public class CharacterAnimationTests
{
	public CharacterAnimationTests()
	{
		TestHost.Reset();
	}

	// The boot scene (Game with its GamestateManager and UIManager), the keyboard joined as player one, in game.
	static void BootAndPlay()
	{
		// The game goes to Starting before the Return tap and to Playing after it, so the keyboard
		// joins as player one before play begins.
		TestHost.Boot();
		GamestateManager.Instance.SetGamestate(GamestateManager.Gamestate.Starting);
		TestHost.TapKey(KeyCode.Return);
		GamestateManager.Instance.SetGamestate(GamestateManager.Gamestate.Playing);
	}

	/// <summary>
	/// The 50 by 10 box is one unit tall and centred at y = -0.5, so its top face is at y = 0,
	/// where the characters stand.
	/// </summary>
	static void MakeGround()
	{
		GameObject ground = new GameObject("Ground");
		BoxCollider box = ground.AddComponent<BoxCollider>();
		box.size = new Vector3(50f, 1f, 10f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
	}

	/// <summary>
	/// The capsule is 1.5 tall with its centre at 0.75, so its bottom sits at the object's
	/// position, the feet. The rotation faces +x, the left-to-right direction of play.
	/// </summary>
	static T MakeCharacter<T>(string name, Vector3 position) where T : CharacterAnimBase
	{
		GameObject go = new GameObject(name);
		go.tag = "CanTrigger";
		go.layer = LayerMask.NameToLayer("Player");
		go.transform.position = position;
		go.transform.rotation = Quaternion.LookRotation(Vector3.right);
		go.AddComponent<Animator>();
		CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
		capsule.height = 1.5f;
		capsule.radius = 0.3f;
		capsule.center = new Vector3(0f, 0.75f, 0f);
		go.AddComponent<Rigidbody>();
		go.AddComponent<ActorController>();
		return go.AddComponent<T>();
	}

	[Fact]
	public void TheFoxAndTheGirlRunTheStatesOfTheStatesTheAnimatorPlays()
	{
		BootAndPlay();
		CharacterAnimBase fox = MakeCharacter<FoxAnimController>("Fox", new Vector3(-3f, 0f, 0f));
		CharacterAnimBase girl = MakeCharacter<GirlAnimController>("Girl", new Vector3(3f, 0f, 0f));
		EngineHost.Step(TestHost.Frame);

		// The fox and the girl share the base idle and motion states, so the same checks and event
		// order are run for each.
		foreach (CharacterAnimBase character in new CharacterAnimBase[] { fox, girl })
		{
			Animator anim = character.GetComponent<Animator>();
			List<string> changes = new List<string>();
			// Each change is recorded as its change type followed by the state hash, so the
			// expected list below can be built from the base class's hashes.
			character.AnimStateChanged += delegate(BasicAnimation a, AnimStateArgs args) { changes.Add(args.m_changeType + " " + args.m_animHash); };

			// ForceIdle is set before the idle state plays, so the assertion after the step shows
			// the state's enter transition clearing it.
			anim.SetBool("ForceIdle", true);
			anim.Play("Main.Idle");
			EngineHost.Step(TestHost.Frame);
			Assert.True(character.IsInIdleState());
			Assert.False(anim.GetBool("ForceIdle"));   // CharacterIdleState.OnEnterTransition
			Assert.True(character.IsInteractible);     // CharacterIdleState.OnEnter

			anim.Play("Main.Motion");
			EngineHost.Step(TestHost.Frame);
			Assert.True(character.IsInMotionState());
			Assert.Equal(SlipperyDriftType.InMotion, character.SlipperyMotionType);   // idle OnExit, then motion OnEnter

			int idle = CharacterAnimBase.m_idleState;
			int motion = CharacterAnimBase.m_motionState;
			// The expected order shows that idle's exit transition comes before motion's enter
			// transition. Idle's Exit also comes before motion's Enter, so each state's callbacks
			// are interleaved with the next state's.
			Assert.Equal(new List<string> {
				"EnterTransition " + idle, "Enter " + idle,
				"ExitTransition " + idle, "EnterTransition " + motion, "Exit " + idle, "Enter " + motion }, changes);
		}

		// each controller has its own states: the fox curls up, the girl picks things up
		Animator foxAnim = fox.GetComponent<Animator>();
		foxAnim.SetBool(FoxAnimController.PARAM_CURL_UP, true);
		foxAnim.Play("Specialized.CurlUp");
		Animator girlAnim = girl.GetComponent<Animator>();
		girlAnim.SetBool("PickUp", true);
		girlAnim.Play("Carry.PickUp");
		EngineHost.Step(TestHost.Frame);
		Assert.False(foxAnim.GetBool(FoxAnimController.PARAM_CURL_UP));   // FoxCurlUpState
		Assert.False(girlAnim.GetBool("PickUp"));                         // GirlPickUpState
	}

	[Fact]
	public void PressingRightDrivesTheGirlsSpeedAndThePathKeepsHerOnIt()
	{
		BootAndPlay();
		MakeGround();
		GameObject curveObj = new GameObject("Path");
		BezierCurve curve = curveObj.AddComponent<BezierCurve>();
		// The four control points are spaced 20/3 apart at z = 1. Point 0 is at x = -10 and point
		// 3 at -10 + 3 × 20/3 = 10, so the path runs from -10 to 10, one unit in front of the
		// girl's start at z = 0.
		for (int i = 0; i < 4; i++)
		{
			GameObject point = new GameObject("Point" + i);
			point.transform.position = new Vector3(-10f + i * 20f / 3f, 0f, 1f);
			curve.curvePoints.Add(point.transform);
		}
		curve.startPoint = curve.curvePoints[0].position;
		curve.endPoint = curve.curvePoints[3].position;
		PathGuide guide = curveObj.AddComponent<PathGuide>();
		guide.SetSpline(curve);

		GirlAnimController girl = MakeCharacter<GirlAnimController>("Girl", Vector3.zero);
		PathController path = girl.gameObject.AddComponent<PathController>();
		path.pathGuide = guide;
		path.controller = girl.GetComponent<ActorController>();
		Animator anim = girl.GetComponent<Animator>();
		EngineHost.Step(TestHost.Frame);
		anim.Play("Main.Idle");

		// D is held as right for three seconds. The test expects a full desired speed, the
		// animator's speed parameter above 0.9, and the girl drawn from z = 0 onto the path at z ≈
		// 1.
		EngineHost.SetKey(KeyCode.D, true);
		EngineHost.Run(3f, TestHost.Frame);

		Assert.Equal(1f, girl.DesiredSpeed);
		Assert.True(girl.CurrentSpeed > 0.9f);
		Assert.True(anim.GetFloat(CharacterAnimBase.PARAM_SPEED) > 0.9f);
		Assert.True(girl.IsForwardDirection);
		Assert.InRange(girl.transform.position.z, 0.9f, 1.05f);   // followed onto the path

		// the stick the other way: the idle state asks the animator for a turn
		EngineHost.SetKey(KeyCode.D, false);
		// Pressing left after right, from the idle state, is expected to raise the turn flag and
		// flip the facing direction within one frame.
		EngineHost.SetKey(KeyCode.A, true);
		EngineHost.Step(TestHost.Frame);
		Assert.True(anim.GetBool(CharacterAnimBase.PARAM_TURN));
		Assert.False(girl.IsForwardDirection);
	}

	[Fact]
	public void AJumpRisesFallsAndRaisesTheLandingEvent()
	{
		BootAndPlay();
		MakeGround();
		GirlAnimController girl = MakeCharacter<GirlAnimController>("Girl", Vector3.zero);
		Animator anim = girl.GetComponent<Animator>();
		List<JumpLandArgs> landings = new List<JumpLandArgs>();
		// Only landings whose instigator is the girl are recorded, so a Land event from any other
		// object would not count.
		GameEventManager.Instance.Subscribe(delegate(GameEvent evt, GameObject obj, GameEventArgs args)
		{
			if (obj == girl.gameObject)
				landings.Add(args as JumpLandArgs);
		}, GameEvent.Land);
		EngineHost.Step(TestHost.Frame);
		anim.Play("Main.Idle");
		EngineHost.Run(0.5f, TestHost.Frame);

		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.Step(TestHost.Frame);
		Assert.True(anim.GetBool(CharacterAnimBase.PARAM_JUMP));   // GirlIdleState: jump requested

		float highest = 0f;
		// The loop plays the transitions an animator controller would: start on the jump flag,
		// fall once the vertical velocity turns negative, land on the land flag. It stops at the
		// first landing or after 240 frames.
		for (int i = 0; i < 240 && landings.Count == 0; i++)
		{
			// the controller's transitions: Jump -> JumpStart, falling -> JumpFall, Land -> JumpLand
			if (girl.IsInIdleState() && anim.GetBool(CharacterAnimBase.PARAM_JUMP))
				anim.Play("Jumping.JumpStart");
			else if (girl.IsInJumpStartState() && girl.CharController.DesiredVerticalVelocity < 0f)
				anim.Play("Jumping.JumpFall");
			else if (girl.IsInJumpFallState() && anim.GetBool(CharacterAnimBase.PARAM_LAND))
				anim.Play("Jumping.JumpLand");
			EngineHost.Step(TestHost.Frame);
			highest = Mathf.Max(highest, girl.transform.position.y);
		}
		EngineHost.SetKey(KeyCode.Space, false);

		// A peak above 0.2, exactly one normal landing, and the girl back within 0.05 of the
		// ground top at y = 0 show a full rise, fall and land.
		Assert.True(highest > 0.2f);
		Assert.Single(landings);
		Assert.Equal(JumpLandEventType.Normal, landings[0].m_landType);
		Assert.False(girl.IsJumping);
		Assert.InRange(girl.transform.position.y, -0.05f, 0.05f);
	}

	[Fact]
	public void ALedgeTriggerLetsTheGirlHangAndHerDangleEventsFire()
	{
		BootAndPlay();
		MakeGround();
		// The box is centred at (0.5, 1.2) and is 1 wide and 1 tall, so it spans x 0 to 1 and y
		// 0.7 to 1.7. The girl at x = -3 stays outside it until she is moved.
		LedgeTrigger ledge = TestHost.MakeTrigger<LedgeTrigger>(new Vector3(0.5f, 1.2f, 0f), new Vector3(1f, 1f, 2f));
		ledge.m_requiredDirection = GameDirection.LeftToRight;
		ledge.m_hangPosition = new GameObject("HangPos").transform;
		ledge.m_hangPosition.position = new Vector3(0.6f, 1.2f, 0f);

		GirlAnimController girl = MakeCharacter<GirlAnimController>("Girl", new Vector3(-3f, 0f, 0f));
		Animator anim = girl.GetComponent<Animator>();
		List<LedgeDangleEventType> dangles = new List<LedgeDangleEventType>();
		girl.StartedDangling += delegate(CharacterAnimBase animCtrl, LedgeDangleArgs args)
		{
			Assert.Same(ledge.gameObject, args.m_ledge);
			dangles.Add(args.m_dangleType);
		};
		EngineHost.Step(TestHost.Frame);
		anim.Play("Main.Idle");
		EngineHost.Step(TestHost.Frame);
		Assert.False(anim.GetBool(CharacterAnimBase.PARAM_HANG));

		// At x = 0.2 the girl's capsule, which reaches y = 1.5, overlaps the ledge box. Two steps
		// are taken before the ledge and hang flag are checked.
		girl.transform.position = new Vector3(0.2f, 0f, 0f);   // under the ledge
		EngineHost.Step(TestHost.Frame);
		EngineHost.Step(TestHost.Frame);
		Assert.Same(ledge, girl.ActiveLedgeTrigger);
		Assert.True(anim.GetBool(CharacterAnimBase.PARAM_HANG));

		// Playing LedgeHang is expected to clear the hang flag, and playing LedgeDangle then to
		// raise Initiate followed by Start, each carrying the ledge object.
		anim.Play("Hang.LedgeHang");
		EngineHost.Step(TestHost.Frame);
		Assert.True(girl.IsDangling);
		Assert.False(anim.GetBool(CharacterAnimBase.PARAM_HANG));   // CharacterLedgeHangState took the flag

		anim.Play("Hang.LedgeDangle");
		EngineHost.Step(TestHost.Frame);
		Assert.Equal(new List<LedgeDangleEventType> { LedgeDangleEventType.Initiate, LedgeDangleEventType.Start }, dangles);
	}

	[Fact]
	public void EnteringWaterStartsSwimmingAndTheStickMovesTheSwimmer()
	{
		BootAndPlay();
		// The water box spans x -10 to 10 and y -3 to 1, with its surface marker at y = 1, the
		// box's top. The girl starts at x = -20, outside it.
		SwimTrigger water = TestHost.MakeTrigger<SwimTrigger>(new Vector3(0f, -1f, 0f), new Vector3(20f, 4f, 4f));
		water.m_waterSurface = new GameObject("WaterLevel").transform;
		water.m_waterSurface.position = new Vector3(0f, 1f, 0f);

		GirlAnimController girl = MakeCharacter<GirlAnimController>("Girl", new Vector3(-20f, 0f, 0f));
		girl.m_canSwim = true;
		girl.m_treadBone = new GameObject("TreadBone").transform;   // the shoulders, kept at the water line
		girl.m_treadBone.parent = girl.transform;
		girl.m_treadBone.localPosition = new Vector3(0f, 1.2f, 0f);
		Animator anim = girl.GetComponent<Animator>();
		List<bool> transitions = new List<bool>();
		girl.SwimTransitionOccurred += delegate(CharacterAnimBase animCtrl, SwimTransitionArgs args) { transitions.Add(args.m_isSwimming); };
		EngineHost.Step(TestHost.Frame);
		anim.Play("Main.Idle");
		EngineHost.Step(TestHost.Frame);

		// Moving the girl to the origin puts her inside the water. After two frames, exactly one
		// transition into swimming and the tread flag are expected.
		girl.transform.position = new Vector3(0f, 0f, 0f);   // in the water
		EngineHost.Step(TestHost.Frame);
		EngineHost.Step(TestHost.Frame);
		Assert.Equal(new List<bool> { true }, transitions);
		Assert.Same(water, girl.ActiveSwimTrigger);
		Assert.True(anim.GetBool(CharacterAnimBase.PARAM_TREAD));

		anim.Play("Swimming.TreadWater");
		EngineHost.Step(TestHost.Frame);
		Assert.True(girl.IsSwimming);

		float startX = girl.transform.position.x;
		// Holding right for one second must move the swimmer more than 0.1 units along x from
		// where she trod water.
		EngineHost.SetKey(KeyCode.D, true);
		EngineHost.Run(1f, TestHost.Frame);
		Assert.True(girl.transform.position.x > startX + 0.1f);
	}

	[Fact]
	public void TheToggleButtonHandsTheControlsFromTheGirlToTheFox()
	{
		BootAndPlay();
		MakeGround();
		GirlAnimController girl = MakeCharacter<GirlAnimController>("Girl", Vector3.zero);
		// The girl's GirlCompanionAI and the fox's CompanionAI are the input sources each one gets
		// while it is not the active player.
		girl.gameObject.AddComponent<GirlCompanionAI>();
		girl.gameObject.AddComponent<AttachmentNodes>();
		girl.gameObject.AddComponent<Inventory>();
		girl.gameObject.AddComponent<Player>();
		FoxAnimController fox = MakeCharacter<FoxAnimController>("Fox", new Vector3(-2f, 0f, 0f));
		fox.m_lookBone = fox.transform;
		fox.gameObject.AddComponent<CompanionAI>();
		fox.gameObject.AddComponent<Player>();
		GamestateManager.Instance.SetPlayer(ActorType.Girl, girl.gameObject);
		GamestateManager.Instance.SetPlayer(ActorType.Companion, fox.gameObject);
		EngineHost.Step(TestHost.Frame);
		girl.GetComponent<Animator>().Play("Main.Idle");
		fox.GetComponent<Animator>().Play("Main.Idle");
		EngineHost.Run(0.2f, TestHost.Frame);

		Assert.Same(girl.gameObject, GamestateManager.Instance.GetActivePlayer());
		Assert.IsType<PlayerAnimInputProxy>(girl.InputProxy);
		Assert.True(fox.InputProxy.IsAI());

		// After the toggle, the fox takes the player input proxy and the girl's proxy becomes her
		// own GirlCompanionAI. Holding right then drives only the fox's desired speed.
		TestHost.TapKey(KeyCode.Q);   // Toggle
		EngineHost.Run(0.2f, TestHost.Frame);

		Assert.Same(fox.gameObject, GamestateManager.Instance.GetActivePlayer());
		Assert.IsType<PlayerAnimInputProxy>(fox.InputProxy);
		Assert.Same(girl.GetComponent<GirlCompanionAI>(), girl.InputProxy);

		EngineHost.SetKey(KeyCode.D, true);
		EngineHost.Run(0.2f, TestHost.Frame);
		Assert.Equal(1f, fox.DesiredSpeed);
		Assert.NotEqual(1f, girl.DesiredSpeed);
	}

	[Fact]
	public void ACurveEventOfTheAnimationReachesTheStateThatIsPlaying()
	{
		BootAndPlay();
		MakeGround();
		BearAnimController bear = MakeCharacter<BearAnimController>("Bear", Vector3.zero);
		Animator anim = bear.GetComponent<Animator>();
		List<string> events = new List<string>();
		bear.AnimEventFired += delegate(BasicAnimation animCtrl, AnimEventArgs args) { events.Add(args.m_param); };
		EngineHost.Step(TestHost.Frame);
		anim.Play("CombatStanding.RoarTurnR");
		EngineHost.Step(TestHost.Frame);
		Quaternion before = bear.transform.rotation;
		Assert.False(bear.DoingBearTurn);

		// the roar-turn clip's curve crosses one half where the bear starts to spin
		anim.SetFloat(BearAnimController.EVENT_COMBAT_TURN, 1f);
		EngineHost.Run(0.5f, TestHost.Frame);

		Assert.Equal(new List<string> { BearAnimController.EVENT_COMBAT_TURN }, events);
		Assert.True(bear.DoingBearTurn);
		Assert.True(Quaternion.Angle(before, bear.transform.rotation) > 10f);
	}
}
