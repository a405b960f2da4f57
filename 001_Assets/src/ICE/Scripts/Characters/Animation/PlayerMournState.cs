using UnityEngine;

/// <summary>
/// Animation state for being blown away while being unable to resist in the Player character
/// </summary>
public class PlayerMournState : CharacterAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerMournState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Resets the "Mourn" parameter and disables wind affect on the character upon start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		// Wind drift and knock-back are switched off here and are not restored by this state.
		m_animCtrl.AllowWindDrift = false;
		m_animCtrl.AllowKnockBack = false;
		m_animCtrl.SetAnimFlag("Mourn",false);
	}
}
