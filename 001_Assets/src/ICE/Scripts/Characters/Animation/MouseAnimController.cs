using UnityEngine;

/// <summary>
/// The animation controller for the glowing mouse character
/// </summary>
public class MouseAnimController : QuadrupedAnimController
{
	/// <summary>
	/// The animator parameter names.
	/// </summary>
	public const string PARAM_COWER = "Cower";
	
	/// <summary>
	/// The reference to the MouseAI
	/// </summary>
	protected MouseAI m_ai;
	
	/// <summary>
	/// The hashed animator state names.
	/// </summary>
	protected int m_alertedState = Animator.StringToHash("Main.Alerted");
	protected int m_cowerState = Animator.StringToHash("Main.Cower");

	/// <summary>
	/// Initialization
	/// </summary>
	protected override void Start ()
	{
		base.Start ();
		// With no MouseAI on the object, the AI is not enabled and m_inputProxy stays null.
		m_ai = GetComponent<MouseAI>();
		if(m_ai)
			m_ai.AIEnabled = true;
	}
	
	/// <summary>
	/// Creates all the animator states
	/// </summary>
	protected override void CreateAnimStates ()
	{
		if(m_animFSMs.Count > 0) // if there is an animator component
		{
			AddAnimationState(AnimLayerType.Main, m_idleState, new MouseIdleState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_motionState, new MouseMotionState(gameObject));
			// Alerted and cower use the plain mouse state, with no per-frame logic beyond the
			// base.
			AddAnimationState(AnimLayerType.Main, m_alertedState, new MouseAnimState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_cowerState, new MouseAnimState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_jumpStartState, new CharacterJumpStartState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_jumpFallState, new CharacterJumpFallState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_jumpLandState, new CharacterJumpLandState(gameObject));
		}
	}
	
	/// <summary>
	/// Processes a single frame
	/// </summary>
	protected override void Update ()
	{
		// The proxy is assigned before base.Update, so the base frame already reads the AI as
		// input. The owl controller uses the opposite order.
		CreateInputProxy();
		base.Update();
		PreUpdate(); // read from animator
		PostUpdate(); // write to animator
	}
	
	/// <summary>
	/// Creates the MouseAI instance
	/// </summary>
	protected void CreateInputProxy ()
	{
		// Assigns only once. If m_ai is null, this check repeats every frame.
		if(m_inputProxy != null)
			return;
			
		m_inputProxy = m_ai;
	}
}
