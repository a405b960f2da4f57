using UnityEngine;

/// <summary>
/// Animation state for idling in the boat for the Player character
/// </summary>
public class PlayerBoatIdleState : CharacterAnimState
{	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerBoatIdleState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Resets the "BoatIdle" parameter upon start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		// Consumes the flag on entry so the transition into boat idle does not repeat.
		m_animCtrl.SetAnimFlag("BoatIdle",false);
	}
}
