using UnityEngine;

/// <summary>
/// Animation state for landing on Giant Spirit in the Player character
/// </summary>
public class PlayerSpiritPlummetLandState : CharacterPlummetRiseState
{	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerSpiritPlummetLandState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Resets the "SpiritPlummet" parameter upon start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		// Runs after the plummet-rise entry logic. Consuming the flag keeps the landing from
		// repeating.
		m_animCtrl.SetAnimFlag("SpiritPlummet",false);
	}
}
