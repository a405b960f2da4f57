using UnityEngine;

/// <summary>
/// Animation Controller for the Owl
/// </summary>
public class OwlAnimController : BasicAnimation 
{
	/// <summary>
	/// The animator parameter names.
	/// </summary>
	public const string PARAM_WAKE_UP = "WakeUp";
	/// <summary>
	/// Must equal the animator parameter names. The owl states pass the same names as literal
	/// strings.
	/// </summary>
	public const string PARAM_SLEEP = "Sleep";
	public const string PARAM_TAKE_OFF = "TakeOff";
	public const string PARAM_LAND = "Land";
	public const string PARAM_GLIDE = "Glide";
	
	/// <summary>
	/// The animator state hashes
	/// </summary>
	protected int m_sleepState = Animator.StringToHash("Main.Sleep");
	/// <summary>
	/// Each must match a "Main.&lt;State&gt;" path in the animator. Only hashes registered in
	/// CreateAnimStates get a custom state object.
	/// </summary>
	protected int m_wakeUpState = Animator.StringToHash("Main.WakeUp");
	protected int m_alertState = Animator.StringToHash("Main.Alert");
	protected int m_alertToSleepState = Animator.StringToHash("Main.AlertToSleep");
	protected int m_takeOffState = Animator.StringToHash("Main.TakeOff");
	protected int m_flyState = Animator.StringToHash("Main.Fly");
	protected int m_glideState = Animator.StringToHash("Main.Glide");
	protected int m_diveState = Animator.StringToHash("Main.Dive");
	protected int m_hoverState = Animator.StringToHash("Main.Hover");
	protected int m_landState = Animator.StringToHash("Main.Land");
	
	/// <summary>
	/// Sets the variable values
	/// </summary>
	protected override void Start ()
	{
		base.Start ();
		// Starts asleep on the perch and unable to fly. Entering the owl states updates these
		// flags afterwards.
		IsAwake = false;
		IsAlert = false;
		IsOnPerch = true;
		CanFly = false;
	}
	
	/// <summary>
	/// Creates all the animator states
	/// </summary>
	protected override void CreateAnimStates ()
	{
		if(m_animFSMs.Count > 0) // if there is an animator component
		{
			AddAnimationState(AnimLayerType.Main, m_sleepState, new OwlSleepState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_wakeUpState, new OwlWakeUpState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_alertState, new OwlAlertState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_alertToSleepState, new OwlAlertToSleepState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_takeOffState, new OwlTakeOffState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_flyState, new OwlFlyState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_glideState, new OwlGlideState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_hoverState, new OwlHoverState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_landState, new OwlLandState(gameObject));
		}
	}

	#region STATE SYSTEM

	/// <summary>
	/// Creates the Owl AI instance
	/// </summary>
	protected void CreateInputProxy ()
	{
		// Called every frame, but assigns the proxy only once.
		if(m_inputProxy != null)
			return;
			
		// The object must carry an OwlAI, because the enabling line below dereferences it.
		OwlAI ai = GetComponent<OwlAI>(); // get standard AI
		m_inputProxy = ai;
		ai.AIEnabled = true;
	}
	
	/// <summary>
	/// Processes a single frame
	/// </summary>
	protected override void Update ()
	{
		// base.Update runs before the proxy exists on the first frame.
		base.Update();
		CreateInputProxy();
		PreUpdate();
		// the current motion direction:
		m_curDirection = (CurrentDirection)( (transform.position.x >= PreviousPosition.x)? 0 : 1 );
		// Runs after the direction is set, so the write phase sees this frame's direction.
		PostUpdate();
	}

	#endregion // STATE SYSTEM RELATED
	
	#region VARIABLES FOR ANIMATOR TRANSITIONS

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="OwlAnimController"/> is awake.
	/// </summary>
	/// <value><c>true</c> if is awake; otherwise, <c>false</c>.</value>
	public bool IsAwake {get; set;}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="OwlAnimController"/> is alert.
	/// </summary>
	/// <value><c>true</c> if is alert; otherwise, <c>false</c>.</value>
	public bool IsAlert {get; set;}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="OwlAnimController"/> is on perch.
	/// </summary>
	/// <value><c>true</c> if is on perch; otherwise, <c>false</c>.</value>
	public bool IsOnPerch {get; set;}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="OwlAnimController"/> can fly.
	/// </summary>
	/// <value><c>true</c> if this instance can fly; otherwise, <c>false</c>.</value>
	public bool CanFly {get; set;}
	
	#endregion // ANIMATOR TRANSITION RELATED
}
