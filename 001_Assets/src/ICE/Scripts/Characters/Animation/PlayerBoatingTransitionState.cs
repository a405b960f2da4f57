using UnityEngine;

/// <summary>
/// Animation state for being in a transition from standing to boating in the Player character
/// </summary>
public class PlayerBoatingTransitionState : CharacterAnimState
{	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerBoatingTransitionState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Disables velocity path and bypasses character controller on start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		// Path following and the controller bypass are both undone in OnExit. Subclasses must call
		// base to keep them paired.
		m_animCtrl.FollowPath(false);
		m_animCtrl.CharController.Bypass = true;
	}
	
	/// <summary>
	/// Resets swim roll rotation on every update tick
	/// </summary>
	public override bool OnUpdate ()
	{
		// The base result is ignored, so gameplay logic always runs after this state.
		base.OnUpdate ();
		
		// Reset while transitioning
		m_animCtrl.SetAnimFloat("SwimRoll",0f);
		
		return true;
	}
	
	/// <summary>
	/// Enables velocity path and character controller on exit
	/// </summary>
	public override void OnExit ()
	{
		base.OnExit ();
		
		m_animCtrl.FollowPath(true);
		m_animCtrl.CharController.Bypass = false;
	}
}
