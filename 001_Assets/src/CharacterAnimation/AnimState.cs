using UnityEngine;

/// <summary>
/// Processor of one animator state. BasicAnimation maps the state's hash to it and calls, as the animator moves:
/// OnEnterTransition when a transition into the state begins (or the state is played directly), OnEnter when the state
/// becomes the current one, OnUpdate every frame while it is current or being transitioned to, OnExitTransition when
/// a transition out of it begins, and OnExit when it stops being current.
/// </summary>
public class AnimState
{
	/// <summary>
	/// The object whose animator runs this state.
	/// </summary>
	public GameObject m_target;

	/// <summary>
	/// True while a transition into or out of this state is in progress.
	/// </summary>
	public bool m_inTransition;

	/// <summary>
	/// True while this state is the animator's current state (false while it is only the target of a transition).
	/// </summary>
	public bool m_isActive;

	public AnimState()
	{
	}

	public AnimState(GameObject target)
	{
		m_target = target;
	}

	/// <summary>
	/// Method called at the initial entry of a transition into the state.
	/// </summary>
	public virtual void OnEnterTransition()
	{
		DoEnterTransition();
	}

	/// <summary>
	/// Method called on the first frame the state is current.
	/// </summary>
	public virtual void OnEnter()
	{
		// The transition into the state is over once the state is current.
		m_inTransition = false;
		m_isActive = true;
	}

	/// <summary>
	/// Called every frame while the state is current or being transitioned to.
	/// </summary>
	/// <returns>Continue executing the update cycle?</returns>
	public virtual bool OnUpdate()
	{
		// Returning false makes AnimStateMachine.Update skip the state being transitioned to for
		// this frame.
		return true;
	}

	/// <summary>
	/// Called every physics step while the state is current.
	/// </summary>
	public virtual void OnFixedUpdate()
	{
	}

	/// <summary>
	/// Method called when a transition out of the state begins.
	/// </summary>
	public virtual void OnExitTransition()
	{
		// The state stays active through its outgoing transition, and only OnExit clears
		// m_isActive.
		m_inTransition = true;
	}

	/// <summary>
	/// Method called when the state stops being current.
	/// </summary>
	public virtual void OnExit()
	{
		DoExit();
	}

	/// <summary>
	/// Called when an animation event (or a listened curve parameter) fires while the state is current or being entered.
	/// </summary>
	public virtual void OnAnimationEventFired(string paramName)
	{
	}

	/// <summary>
	/// Called when the character's capsule hits something while the state is current or being entered.
	/// </summary>
	public virtual void OnCapsuleHit(ActorControllerHit hit)
	{
	}

	/// <summary>
	/// Called when the character's capsule ends up intersecting geometry while the state is current or being entered.
	/// </summary>
	public virtual void OnCapsuleIntersection()
	{
	}

	/// <summary>
	/// Called when the character reaches the camera extents.
	/// </summary>
	public virtual void OnCameraExtentsReached(PlayerExtentsArgs args)
	{
	}

	/// <summary>
	/// The base work of OnEnterTransition, for states that skip their parents' entry logic.
	/// </summary>
	protected void DoEnterTransition()
	{
		// A state being entered is not active yet. OnEnter sets it active when the animator makes
		// it current.
		m_inTransition = true;
		m_isActive = false;
	}

	/// <summary>
	/// The base work of OnExit, for states that skip their parents' exit logic.
	/// </summary>
	protected void DoExit()
	{
		// Both flags are cleared because OnExit also reaches an abandoned transition target that
		// was never current. Without this, that target would stay marked as in transition.
		m_inTransition = false;
		m_isActive = false;
	}
}
