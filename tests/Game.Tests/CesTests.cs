/*
 * Builds cause-and-effect scripts in code and checks that they run. The helpers create events,
 * conditions, actions and publishers. Each one gets its task built from its type, then is
 * registered on the system. Elements are chained by adding one element's m_cesID to another's
 * PrerequisiteList, so an element waits until the element it names is complete. Start steps one
 * frame before switching the system on. Each test then runs simulated time and checks the
 * IsActivated and IsComplete flags, the VariableDatabase values or the scene objects the actions
 * change.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class CesTests
{
	/// <summary>
	/// xUnit makes a new instance for each fact, so every test starts from a reset host.
	/// </summary>
	public CesTests()
	{
		TestHost.Reset();
	}

	// a level script updated every frame, started on the next frame
	static CauseAndEffectSystem NewSystem()
	{
		CauseAndEffectSystem ces = new GameObject("CES").AddComponent<CauseAndEffectSystem>();
		ces.m_priority = CESPriority.High;
		return ces;
	}

	static CES2Event AddEvent(CauseAndEffectSystem ces, EventTaskType type)
	{
		CES2Event ev = new CES2Event(type.ToString(), ces);
		// The task type is set before CreateTask, and the helpers then cast Task to the class for
		// that type, such as CES2ActionTaskVariableDB for SetVariableDB.
		ev.m_taskType = type;
		ev.CreateTask();
		ces.AddEvent(ev);
		return ev;
	}

	static CES2Condition AddVariableCondition(CauseAndEffectSystem ces, string key, int value)
	{
		CES2Condition cn = new CES2Condition(key, ces);
		cn.m_taskType = ConditionTaskType.VariableDB;
		cn.CreateTask();
		CES2ConditionTaskVariableDB task = (CES2ConditionTaskVariableDB)cn.Task;
		task.m_varKey = key;
		task.m_varType = VarType.Integer;
		task.m_varIntVal = value;
		// The comparison is set on the condition itself, not its task; with Equals the condition
		// holds when the stored integer equals value.
		cn.m_varCompType = ComparisonType.Equals;
		ces.AddCondition(cn);
		return cn;
	}

	static CES2Action AddAction(CauseAndEffectSystem ces, ActionTaskType type)
	{
		CES2Action ac = new CES2Action(type.ToString(), ces);
		ac.m_taskType = type;
		ac.CreateTask();
		ces.AddAction(ac);
		return ac;
	}

	/// <summary>
	/// intValue also serves float variables; the formula test passes 0 and overrides it through a
	/// subscription.
	/// </summary>
	static CES2Action AddSetVariable(CauseAndEffectSystem ces, string key, VarType type, int intValue)
	{
		CES2Action ac = AddAction(ces, ActionTaskType.SetVariableDB);
		CES2ActionTaskVariableDB task = (CES2ActionTaskVariableDB)ac.Task;
		task.m_varKey = key;
		task.m_varType = type;
		task.m_varIntVal = intValue;
		return ac;
	}

	static CES2Action AddEnable(CauseAndEffectSystem ces, GameObject target)
	{
		CES2Action ac = AddAction(ces, ActionTaskType.EnableObject);
		ac.m_subjectType = CESSubjectType.Actor;
		CES2ActionTaskEnableObject task = (CES2ActionTaskEnableObject)ac.Task;
		task.m_enableObject = target;
		task.m_doEnable = true;
		return ac;
	}

	// a character as the level places it: animator, capsule, body, motor and its animation controller
	static T MakeCharacter<T>(string name) where T : CharacterAnimBase
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Animator>();
		go.AddComponent<CapsuleCollider>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<ActorController>();
		return go.AddComponent<T>();
	}

	static void Start(CauseAndEffectSystem ces)
	{
		// One frame is stepped first so that the objects the test built get an update before the
		// script is switched on.
		EngineHost.Step(TestHost.Frame);
		ces.IsActive = true;
	}

	[Fact]
	public void EnteringATriggerFiresTheEventChecksTheVariableAndRunsTheActions()
	{
		TestHost.Boot();
		VariableDatabase db = Game.Acquire<VariableDatabase>();
		CauseAndEffectSystem ces = NewSystem();

		GameObject zone = new GameObject("Zone");
		zone.AddComponent<BoxCollider>().isTrigger = true;
		CauseAndEffectTrigger trigger = zone.AddComponent<CauseAndEffectTrigger>();
		// The field is a flag mask: this sets the one bit at ActorType.Anything's position.
		trigger.m_exclusiveToActorType = (ActorType)(1 << (int)ActorType.Anything);

		GameObject girl = new GameObject("Girl");
		girl.tag = "CanTrigger";
		girl.AddComponent<BoxCollider>();
		// Unity raises trigger callbacks only when one collider of the pair has a Rigidbody;
		// kinematic keeps gravity from moving the girl away from the positions the test sets.
		girl.AddComponent<Rigidbody>().isKinematic = true;
		// At x=10 the girl is outside the zone's box, which sits at the origin with the default
		// size.
		girl.transform.position = new Vector3(10f, 0f, 0f);

		GameObject bridge = new GameObject("Bridge");
		bridge.SetActive(false);

		CES2Event entered = AddEvent(ces, EventTaskType.Trigger);
		entered.m_subjectType = CESSubjectType.Other;
		CES2EventTaskTrigger enteredTask = (CES2EventTaskTrigger)entered.Task;
		enteredTask.m_trigger = trigger;
		// With subject type Other, the event listens for this given transform entering the given
		// trigger.
		enteredTask.m_otherTriggerSubject = girl.transform;
		enteredTask.m_onTriggerEntry = true;

		CES2Condition lever = AddVariableCondition(ces, "LeverPulled", 1);
		lever.PrerequisiteList.Add(entered.m_cesID);

		// Both actions wait on the condition, not on each other, so both must complete in the same
		// run.
		CES2Action lower = AddEnable(ces, bridge);
		lower.PrerequisiteList.Add(lever.m_cesID);
		CES2Action remember = AddSetVariable(ces, "BridgeLowered", VarType.Integer, 1);
		remember.PrerequisiteList.Add(lever.m_cesID);

		// The variable is set before the script starts, so the only thing holding the chain back
		// is the trigger event, as the next asserts show.
		db.SetInt("LeverPulled", 1, false);
		Start(ces);
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.False(entered.IsComplete);
		Assert.False(bridge.activeSelf);

		girl.transform.position = Vector3.zero;
		EngineHost.Run(0.2f, TestHost.Frame);

		Assert.True(entered.IsComplete);
		Assert.True(lever.IsComplete);
		Assert.True(bridge.activeSelf);
		Assert.Equal(1, db.GetIntValue("BridgeLowered"));
		Assert.True(lower.IsComplete && remember.IsComplete);
	}

	[Fact]
	public void AFacingConditionHoldsOnlyInsideItsCone()
	{
		TestHost.Boot();
		CauseAndEffectSystem ces = NewSystem();
		Transform guard = new GameObject("Guard").transform;
		guard.rotation = Quaternion.LookRotation(Vector3.right);
		Transform girl = new GameObject("Girl").transform;
		girl.position = new Vector3(5f, 0f, 5f);	// 45 degrees off the guard's sight
		GameObject alarm = new GameObject("Alarm");
		alarm.SetActive(false);

		CES2Condition seen = new CES2Condition("Seen", ces);
		seen.m_taskType = ConditionTaskType.Facing;
		seen.CreateTask();
		// With subject type Other, the condition measures the transforms set on the task: the
		// guard as the one facing and the girl as the reference.
		seen.m_subjectType = CESSubjectType.Other;
		CES2ConditionTaskFacing task = (CES2ConditionTaskFacing)seen.Task;
		task.m_otherFacingSubject = guard;
		task.m_facingRefType = CESSubjectType.Other;
		task.m_otherFacingReference = girl;
		task.m_facingAngle = 60f;			// 30 degrees either side
		ces.AddCondition(seen);
		CES2Action raise = AddEnable(ces, alarm);
		raise.PrerequisiteList.Add(seen.m_cesID);

		Start(ces);
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.False(alarm.activeSelf);

		girl.position = new Vector3(5f, 0f, 1f);	// about 11 degrees off
		EngineHost.Run(0.2f, TestHost.Frame);
		Assert.True(alarm.activeSelf);
	}

	[Fact]
	public void APrerequisiteHoldsTheActionBackUntilItIsMet()
	{
		TestHost.Boot();
		VariableDatabase db = Game.Acquire<VariableDatabase>();
		CauseAndEffectSystem ces = NewSystem();
		GameObject gate = new GameObject("Gate");
		gate.SetActive(false);

		CES2Condition keyFound = AddVariableCondition(ces, "Keys", 1);
		CES2Action open = AddEnable(ces, gate);
		open.PrerequisiteList.Add(keyFound.m_cesID);

		Start(ces);
		// With "Keys" never set, a whole second passes and the action is not even activated.
		EngineHost.Run(1f, TestHost.Frame);
		Assert.False(open.IsActivated);
		Assert.False(gate.activeSelf);

		// The variable is changed while the script runs, and 0.1 s is enough for the waiting
		// action to activate and complete.
		db.SetInt("Keys", 1, false);
		EngineHost.Run(0.1f, TestHost.Frame);
		Assert.True(open.IsComplete);
		Assert.True(gate.activeSelf);
	}

	[Fact]
	public void ADialogAnimationWithNoOneToPlayItLetsTheScriptGoOn()
	{
		TestHost.Boot();
		VariableDatabase db = Game.Acquire<VariableDatabase>();
		CauseAndEffectSystem ces = NewSystem();

		CES2Action talk = AddAction(ces, ActionTaskType.PlayerDialogAnimation);
		// No actor is given for the dialog animation; the test expects it to complete anyway so
		// that the follower sets "Talked".
		talk.m_subjectType = CESSubjectType.Other;
		CES2Action after = AddSetVariable(ces, "Talked", VarType.Integer, 1);
		after.PrerequisiteList.Add(talk.m_cesID);

		Start(ces);
		EngineHost.Run(0.5f, TestHost.Frame);

		Assert.True(talk.IsComplete);
		Assert.Equal(1, db.GetIntValue("Talked"));
	}

	[Fact]
	public void APostDelayDefersTheCompletionThatFollowersWaitFor()
	{
		TestHost.Boot();
		VariableDatabase db = Game.Acquire<VariableDatabase>();
		CauseAndEffectSystem ces = NewSystem();

		CES2Action first = AddSetVariable(ces, "Step", VarType.Integer, 1);
		// The post delay leaves the work immediate but postpones IsComplete by 1 s, and followers
		// key off IsComplete.
		first.m_postDelay = 1f;
		CES2Action second = AddSetVariable(ces, "Step", VarType.Integer, 2);
		second.PrerequisiteList.Add(first.m_cesID);

		Start(ces);
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.Equal(1, db.GetIntValue("Step"));		// the work is done at once
		Assert.True(first.IsActivated);
		Assert.False(first.IsComplete);				// its completion waits out the delay
		Assert.False(second.IsActivated);

		// 0.5 + 0.7 = 1.2 s passes the 1 s delay, so first completes and second then overwrites
		// "Step" with 2.
		EngineHost.Run(0.7f, TestHost.Frame);
		Assert.True(first.IsComplete);
		Assert.True(second.IsComplete);
		Assert.Equal(2, db.GetIntValue("Step"));
	}

	[Fact]
	public void ASpawnActionWithNoSpawnerLetsTheActionsThatFollowItRun()
	{
		TestHost.Boot();
		VariableDatabase db = Game.Acquire<VariableDatabase>();
		CauseAndEffectSystem ces = NewSystem();

		CES2Action spawn = AddAction(ces, ActionTaskType.Spawn);		// its spawner left unmapped
		CES2Action after = AddSetVariable(ces, "Spawned", VarType.Integer, 1);
		after.PrerequisiteList.Add(spawn.m_cesID);

		Start(ces);
		EngineHost.Run(0.5f, TestHost.Frame);

		Assert.True(spawn.IsComplete);
		Assert.True(after.IsComplete);
		Assert.Equal(1, db.GetIntValue("Spawned"));
	}

	// a rabbit as the level places it, handed a waypoint system by the script
	[Fact]
	public void AWaypointSystemActionGivesTheAIItsWaypointsAndTheNextActionRuns()
	{
		TestHost.Boot();
		VariableDatabase db = Game.Acquire<VariableDatabase>();
		CauseAndEffectSystem ces = NewSystem();
		// MakeCharacter returns the RabbitAnimController, so the RabbitAI is added to the same
		// GameObject.
		RabbitAI ai = MakeCharacter<RabbitAnimController>("Rabbit").gameObject.AddComponent<RabbitAI>();
		WaypointSystem path = new GameObject("Path").AddComponent<WaypointSystem>();

		CES2Action route = AddAction(ces, ActionTaskType.WaypointSystem);
		CES2ActionTaskWaypointSystem task = (CES2ActionTaskWaypointSystem)route.Task;
		task.m_otherWaypointSubject = ai;
		task.m_waypointSystem = path;
		CES2Action after = AddSetVariable(ces, "Routed", VarType.Integer, 1);
		after.PrerequisiteList.Add(route.m_cesID);

		Start(ces);
		EngineHost.Run(0.5f, TestHost.Frame);

		// m_waypoints is a private field declared on BaseAI, and reflection finds a base class's
		// private fields only through that base type.
		Assert.Same(path, typeof(BaseAI).GetField("m_waypoints", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ai));
		Assert.True(route.IsComplete);
		Assert.Equal(1, db.GetIntValue("Routed"));
	}

	[Fact]
	public void AFormulaPublisherFeedsItsValueToASubscribedAction()
	{
		TestHost.Boot();
		VariableDatabase db = Game.Acquire<VariableDatabase>();
		CauseAndEffectSystem ces = NewSystem();

		CES2Formula sum = new CES2Formula("Sum", ces);
		ces.AddFormula(sum);
		// Two constant publishers owned by the formula supply 2 and 3.
		foreach (float value in new float[] { 2f, 3f })
		{
			CES2Publisher input = new CES2Publisher("Input", ces);
			input.m_taskType = PublisherTaskType.Constant;
			input.CreateTask();
			((CES2PublisherTaskConstant)input.Task).m_constant = value;
			input.ParentFormulaID = sum.m_cesID;
			sum.PublisherList.Add(input);
		}

		CES2Publisher output = new CES2Publisher("Total", ces);
		output.m_taskType = PublisherTaskType.Formula;
		output.CreateTask();
		((CES2PublisherTaskFormula)output.Task).m_formulaType = PublisherFormulaType.Add;
		output.ParentFormulaID = sum.m_cesID;
		// The Add formula subscribes to both constants, and its result is scaled by 10: (2 + 3) ×
		// 10 = 50, the value the assert reads back.
		output.SubscriptionList.Add(sum.PublisherList[0].m_cesID);
		output.SubscriptionList.Add(sum.PublisherList[1].m_cesID);
		output.m_valueScale = 10f;
		ces.AddPublisher(output);

		CES2Action store = AddSetVariable(ces, "Total", VarType.Float, 0);
		// The pairing overrides the action's "Value" input with the output publisher, so the
		// stored float is 50, not the 0 given above.
		store.AddSubscriptionPairing(new SubscriptionPairing("Value", output.m_cesID, PublisherUpdateMethod.Override));

		Start(ces);
		EngineHost.Run(0.1f, TestHost.Frame);

		Assert.True(store.IsComplete);
		Assert.Equal(50f, db.GetFloatValue("Total"));
	}

	// the girl as the game builds her; the animator's landing state raises the landing
	[Fact]
	public void TheGirlLandingBeforeTheLandingEventIsReachedDoesNotFireIt()
	{
		TestHost.Boot();
		VariableDatabase db = Game.Acquire<VariableDatabase>();
		CauseAndEffectSystem ces = NewSystem();
		GirlAnimController girl = MakeCharacter<GirlAnimController>("Girl");
		Animator anim = girl.GetComponent<Animator>();

		CES2Condition onLedge = AddVariableCondition(ces, "OnLedge", 1);
		CES2Event landed = AddEvent(ces, EventTaskType.Landing);
		((CES2EventTaskLanding)landed.Task).m_otherLandingSubject = girl;
		// The landing event waits on "OnLedge", so a landing before that condition holds must not
		// count.
		landed.PrerequisiteList.Add(onLedge.m_cesID);
		CES2Action after = AddSetVariable(ces, "Landed", VarType.Integer, 1);
		after.PrerequisiteList.Add(landed.m_cesID);

		Start(ces);
		EngineHost.Run(0.5f, TestHost.Frame);
		// The girl lands while "OnLedge" is still unset, and the asserts show this landing is
		// neither fired nor remembered.
		anim.Play("Jumping.JumpLand");
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.False(landed.IsComplete);
		Assert.Equal(0, db.GetIntValue("Landed"));

		db.SetInt("OnLedge", 1, false);
		// Going back to Idle first lets the next JumpLand be entered anew, giving a fresh landing
		// once the event is reachable.
		anim.Play("Main.Idle");
		EngineHost.Run(0.5f, TestHost.Frame);
		anim.Play("Jumping.JumpLand");
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.True(landed.IsComplete);
		Assert.Equal(1, db.GetIntValue("Landed"));
	}
}
