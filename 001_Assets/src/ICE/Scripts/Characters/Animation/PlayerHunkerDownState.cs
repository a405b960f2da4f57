using UnityEngine;

/// <summary>
/// Animation state for hiding from wind in the Player character
/// </summary>
public class PlayerHunkerDownState : CharacterAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerHunkerDownState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Resets parameters that might interfere from previous states upon start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		// Leftover jump and ledge flags are cleared so they cannot pull the animator out of
		// hunkering.
		m_animCtrl.SetAnimFlag("Jump",false);
		m_animCtrl.SetAnimFlag("LedgeLand",false);
		m_animCtrl.SetAnimFlag("LedgeBrink",false);
		m_animCtrl.ResetDrift();
	}
	
	/// <summary>
	/// Processes a single frame of the state
	/// </summary>
	/// <returns>True if gameplay logic executes after this; False if this is the last function executed in a frame</returns>
	public override bool OnUpdate ()
	{
		base.OnUpdate ();
		
		// If falling, stop the animation and don't allow to execute any other code
		if(m_animCtrl.CheckForFalling())
		{
			// Only a player-controlled character notifies listeners. It uses the same ending args
			// as a released input.
			if(!m_animCtrl.InputProxy.IsAI() && m_animCtrl.HunkerDownOccurred != null)
				m_animCtrl.HunkerDownOccurred(m_animCtrl, new WindCoverArgs(null, false, false));
				
			m_animCtrl.SetAnimFlag("Hunker",false);
			m_animCtrl.IsHunkeringDown = false;
			return false; // prevent all other code from executing
		}
		
		// Motion is cleared when speed falls below 0.1, for example 0.05, and stays cleared for
		// the rest of the state. A speed of exactly 0.1 neither marks entry from motion nor clears
		// it.
		if(m_animCtrl.HunkerEnteredFromMotion && !m_animCtrl.MotionClearedInHunker)
		{
			if(m_animCtrl.CurrentAbsSpeed < 0.1f)
				m_animCtrl.MotionClearedInHunker = true;
		}
		
		// If hunkering is allowed but the special input was released, reset parameter
		if(m_animCtrl.m_canHunkerDown
			&& !m_animCtrl.InputProxy.IsAI()
			&& !m_animCtrl.InputProxy.IsSpecialHeld())
		{
			// Releasing the special input ends hunkering only when hunkering is allowed and the
			// character is not AI-driven.
			if(m_animCtrl.HunkerDownOccurred != null)
				m_animCtrl.HunkerDownOccurred(m_animCtrl, new WindCoverArgs(null, false, false));
			
			m_animCtrl.IsHunkeringDown = false;
			m_animCtrl.SetAnimFlag("Hunker",false);
		}
		
		return true;
	}
}
