/*
 * Abstract base for floating-threat animation controllers. Each frame it runs the base update, has
 * the subclass create its input proxy, and then runs pre-update and post-update in that order.
 */
using UnityEngine;

public abstract class FloatingThreatAnimController : BasicAnimation
{
    public const string PARAM_EXTEND = "Extend";
    public const string PARAM_RETRACT = "Retract";
    public const string PARAM_ATTACK = "Attack";

	/// <summary>
	/// These are hashes of full "Main.State" paths, for comparing against the animator's current
	/// state.
	/// </summary>
	protected int m_inactiveState = Animator.StringToHash("Main.Inactive");
	protected int m_extendState = Animator.StringToHash("Main.Extend");
	protected int m_idleState = Animator.StringToHash("Main.Idle");
	protected int m_retractState = Animator.StringToHash("Main.Retract");

	protected abstract void CreateInputProxy();

	protected override void Awake()
	{
		base.Awake();
	}

	// Update is called once per frame
	protected override void Update () 
	{
		base.Update();
		CreateInputProxy();
		PreUpdate();
		PostUpdate();
	}
}
