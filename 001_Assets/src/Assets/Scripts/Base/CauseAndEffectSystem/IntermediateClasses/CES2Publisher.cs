/*
 * Produces a float on demand: PublishValue takes the task's raw value and passes it through a
 * fixed chain of arithmetic set by this node's fields. CreateTask builds the task from m_taskType,
 * and CopyTask clones it from another task. Init activates the node itself and initializes the
 * task unless TaskIsInitialized, which CESPublisherTask.Init sets, is already true. Update runs
 * the base update and then the task's DoUpdate unless the node is disabled. Only the Formula task
 * type allows subscription.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
[Serializable]
public class CES2Publisher : CES2Object {
	/// <summary>
	/// Serialized; starts at -1 until ParentFormulaID is assigned.
	/// </summary>
	[SerializeField] int m_parentFormulaID = -1;

	public PublisherTaskType m_taskType;

	/// <summary>
	/// Applied only when greater than 1; zero and negative exponents leave the value unchanged.
	/// </summary>
	public int m_exponentValue = 1;
	public bool m_absValue;
	public bool m_invertValue;
	public bool m_negateValue;
	/// <summary>
	/// Scale is applied before m_valueAdded.
	/// </summary>
	public float m_valueScale = 1.0f;
	public float m_valueAdded = 0.0f;
	public PublisherTrigFunction m_trig = PublisherTrigFunction.None;
	/// <summary>
	/// m_minValue and m_maxValue bound the value only when clamping is on, and they also define the
	/// 0 to 1 range used for the curve.
	/// </summary>
	public bool m_doClamping = false;
	public float m_minValue = 0.0f;
	public float m_maxValue = 1.0f;
	public bool m_evaluateCurve = false;
	/// <summary>
	/// Applied after the trig step, so the result is reduced to its sign before any clamping.
	/// </summary>
	public bool m_onlySign = false;
	/// <summary>
	/// Evaluated only when clamping and curve evaluation are both on and the bounds differ.
	/// </summary>
	public AnimationCurve m_curve;

	[SerializeField]private CESPublisherTask m_currentTask;

	public CES2Publisher() {}
	public CES2Publisher(string name, CauseAndEffectSystem system) : base(name, system) {
		CreateTask();
	}
	/// <summary>
	/// Static, so it is shared by every publisher.
	/// </summary>
	public static Color s_subscriptionColor = new Color(0.1f, 0.5f, 0.25f);

	public override CESObjectType GetCESType() { return CESObjectType.Publisher; }
	public override bool CanDoPreTimer() { return false; }
	public override bool CanDoPostTimer() { return false; }
	public override bool CanSubscribe() { return (m_taskType == PublisherTaskType.Formula); }
	public override Color GetDefaultColor() {
		return new Color(0.05f, 0.6f, 0.3f);
	}
	public override CESTask GetTask() { return m_currentTask; }
	public override void GatherReferences(ref List<CESReferenceObject> referenceList) {
		if (Task != null) Task.AddReferences( this, ref referenceList );
	}
	public override string GetTaskIconPath() {
		return Task.GetTaskIconPath();
	}
	/// <summary>
	/// The flag is cleared, then checked again after base.Init, so if anything during base.Init
	/// sets TaskIsInitialized, the task is not initialized a second time.
	/// </summary>
	public override void Init() {
		TaskIsInitialized = false;
		base.Init();
		if (Task != null && !TaskIsInitialized)
			Task.Init(this);
		// Publishers activate themselves here and need no separate activation step.
		IsActivated = true;
	}

	/// <summary>
	/// The disabled check follows base.Update, so the base update still runs for a disabled
	/// publisher.
	/// </summary>
	public override void Update () {
		base.Update ();
		if (m_disabled)
			return;
		if (Task != null) {
			Task.DoUpdate();
		}
	}
	
	public override void Term () {
		if (Task != null) {
			Task.Term();
		}
	}

	/// <summary>
	/// Returns 0 with no task or while disabled, without applying the arithmetic below.
	/// </summary>
	public virtual float PublishValue() {
		if (Task == null || m_disabled)
			return 0.0f;

		DebugTools.BeginProfile("CES2Publisher.Publish Value");
		//call task to get
		float theValue = Task.PublishValue();
		DebugTools.EndProfile();

		return DoArithmeticOnPublishedValue(theValue);
	}

	/// <summary>
	/// Worked example: a raw value of -4 with every step on becomes 4 after abs, 0.25 after invert
	/// and -0.25 after negate. Exponent 2 gives 0.0625, scale 2 gives 0.125 and add 1 gives 1.125.
	/// With no trig, clamping to [0, 1] gives 1, and curve time 1 is then evaluated.
	/// </summary>
	protected float DoArithmeticOnPublishedValue(float theValue) {
		if (m_absValue) {
			theValue = Mathf.Abs(theValue);
		}
		// Values within 0.001 of zero are not inverted and pass through unchanged; for example,
		// 0.0005 stays 0.0005.
		if (m_invertValue && Mathf.Abs(theValue) > 0.001f) {
			theValue = 1.0f / theValue;
		}
		if (m_negateValue) {
			theValue = -theValue;
		}
		if (m_exponentValue > 1) {
			theValue = Mathf.Pow(theValue, m_exponentValue);
		}
		theValue = theValue * m_valueScale;
		theValue = theValue + m_valueAdded;
		switch (m_trig) {
		case PublisherTrigFunction.Sine:
			theValue = Mathf.Sin(theValue);
			break;
		case PublisherTrigFunction.Cosine:
			theValue = Mathf.Cos(theValue);
			break;
		case PublisherTrigFunction.Tangent:
			// These exact-equality tests pass only the two listed floats through unchanged; any
			// other input, however close, goes through Tan.
			if (theValue != (Mathf.PI*0.5f) && theValue != (Mathf.PI*1.5f)) {
				theValue = Mathf.Tan(theValue);
			}
			break;
		case PublisherTrigFunction.InverseSine:
			// Asin and Acos return NaN for inputs outside [-1, 1].
			theValue = Mathf.Asin(theValue);
			break;
		case PublisherTrigFunction.InverseCosine:
			theValue = Mathf.Acos(theValue);
			break;
		case PublisherTrigFunction.InverseTangent:
			theValue = Mathf.Atan(theValue);
			break;
		default: break;
		}
		if (m_onlySign) {
			// Mathf.Sign returns 1 for zero, so the result is always 1 or -1.
			theValue = Mathf.Sign(theValue);
		}
		if (m_doClamping) {
			theValue = Mathf.Clamp(theValue, m_minValue, m_maxValue);
			if (m_evaluateCurve && m_minValue != m_maxValue) {
				// Normalizes the clamped value to 0 to 1; for example, with bounds 0 and 10, a
				// value of 2.5 gives curve time 0.25.
				float curveTime = (theValue - m_minValue) / (m_maxValue - m_minValue);
				theValue = m_curve.Evaluate(curveTime);
			}
		}
		return theValue;
	}

	// This is for use with formula output publishers that take on some of the
	// Formula's arithmetic operations.
	public int ParentFormulaID { get { return m_parentFormulaID; } set { m_parentFormulaID = value; } }

	/// <summary>
	/// Correct only while the PublisherTaskType values run 0, 1, 2 and so on; an out-of-range value
	/// throws IndexOutOfRangeException.
	/// </summary>
	public static string GetTaskTypeName(PublisherTaskType type) {
		string[] list = global::System.Enum.GetNames( typeof(PublisherTaskType) );
		return list[(int)type];
	}

	/// <summary>
	/// Set true by CESPublisherTask.Init and cleared at the start of Init here.
	/// </summary>
	public bool TaskIsInitialized { get; set; }

	public CESPublisherTask Task {
		get {
			return m_currentTask;
		}
		set {
			m_currentTask = value;
		}
	}

	/// <summary>
	/// Clones the source task's GameObject, hides and deactivates the clone, and makes the clone's
	/// publisher task this node's task with this node as its parent.
	/// </summary>
	public void CopyTask(CESPublisherTask srcTask) {
		GameObject taskGO = UnityEngine.Object.Instantiate(srcTask.gameObject) as GameObject;
		taskGO.hideFlags = HideFlags.HideInHierarchy;
		taskGO.SetActive(false);
		m_currentTask = taskGO.GetComponent(typeof(CESPublisherTask)) as CESPublisherTask;
		m_currentTask.SetParent(this);
	}

	/// <summary>
	/// Reuses the current task's GameObject and replaces only its component; otherwise it creates a
	/// hidden, inactive GameObject under the system's task container.
	/// </summary>
	public void CreateTask() {
		GameObject taskGO = null;
		if (m_currentTask == null) {
			taskGO = new GameObject("PublisherTask");
			this.System.SetTaskParentContainer(taskGO);
			taskGO.transform.hideFlags = HideFlags.HideInHierarchy;
			taskGO.SetActive(false);
		} else {
			taskGO = m_currentTask.gameObject;
			UnityEngine.Object.DestroyImmediate(m_currentTask);
		}
		if (taskGO == null) {
			return;
		}
		// There is no default case. An unmatched type leaves m_currentTask as it was: either null
		// or the component just destroyed, which Unity's overloaded equality reports as null. In
		// both cases SetParent below is skipped.
		switch (m_taskType) {
			case PublisherTaskType.Position:	m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskPosition)) as CES2PublisherTaskPosition; 	 break;
			case PublisherTaskType.Velocity: 	m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskVelocity)) as CES2PublisherTaskVelocity;	 break;
			case PublisherTaskType.Health:		m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskHealth)) as CES2PublisherTaskHealth; 		 break;
			case PublisherTaskType.Thumbstick:	m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskThumbstick)) as CES2PublisherTaskThumbstick; break;
			case PublisherTaskType.Distance:	m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskDistance)) as CES2PublisherTaskDistance; 	 break;
			case PublisherTaskType.Formula:		m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskFormula)) as CES2PublisherTaskFormula; 	 break;
			case PublisherTaskType.Random:		m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskRandom)) as CES2PublisherTaskRandom; 		 break;
			case PublisherTaskType.WeatherEffect: m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskWeatherEffect)) as CES2PublisherTaskWeatherEffect; break;
			case PublisherTaskType.AnimationPlayhead: m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskAnimPosition)) as CES2PublisherTaskAnimPosition;	break;
			case PublisherTaskType.Constant:	m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskConstant)) as CES2PublisherTaskConstant; break;
			case PublisherTaskType.BonePosition:	m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskBonePosition)) as CES2PublisherTaskBonePosition; break;
			case PublisherTaskType.AnimatorValue:	m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskAnimatorValue)) as CES2PublisherTaskAnimatorValue; break;
			case PublisherTaskType.Angle:	m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskAngle)) as CES2PublisherTaskAngle; break;
			case PublisherTaskType.VariableDB: m_currentTask = taskGO.AddComponent(typeof(CES2PublisherTaskVariableDB)) as CES2PublisherTaskVariableDB;	break;
		}

		if (m_currentTask != null) {
			m_currentTask.SetParent(this);
		}
	}
}
