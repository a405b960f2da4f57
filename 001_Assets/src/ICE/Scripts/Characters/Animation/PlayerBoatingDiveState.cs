using UnityEngine;

/// <summary>
/// Animation state for diving from the boat in the Player character
/// </summary>
public class PlayerBoatingDiveState : PlayerBoatingTransitionState
{	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerBoatingDiveState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Resetts the "DiveFromBoat" parameter on start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		// Quadruped rotation adjustment is switched off for the dive. This state does not switch
		// it back on.
		m_animCtrl.ShouldAdjustQuadrupedRotation = false;
		
		// Reset the parameter
		m_animCtrl.SetAnimFlag("DiveFromBoat",false);
	}
	
	/// <summary>
	/// Flips character along the x-axis
	/// </summary>
	public override void OnExitTransition ()
	{
		base.OnExitTransition ();
		
		// The character always ends the dive facing right. The flip and the direction flag change
		// together so they stay in sync.
		if(!m_animCtrl.IsForwardDirection) // if facing left
		{
			m_animCtrl.FlipFacingDirection(); // face right
			m_animCtrl.IsForwardDirection = true; // update the direction flag
		}
	}
}
