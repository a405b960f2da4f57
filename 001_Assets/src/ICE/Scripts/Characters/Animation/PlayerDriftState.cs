using UnityEngine;

/// <summary>
/// Animation state for drifting in the Player character
/// </summary>
public class PlayerDriftState : CharacterAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerDriftState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Bypasses character's controller upon start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		// The controller stays bypassed for the whole drift, entry blend included, until OnExit
		// restores it.
		m_animCtrl.CharController.Bypass = true;
	}
	
	/// <summary>
	/// Enables character's controller upon exit
	/// </summary>
	public override void OnExit ()
	{
		base.OnExit ();
		
		m_animCtrl.CharController.Bypass = false;
	}
}
