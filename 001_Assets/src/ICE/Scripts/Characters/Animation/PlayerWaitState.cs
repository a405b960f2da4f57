using UnityEngine;

/// <summary>
/// Animation state for waiting in the Player character
/// </summary>
public class PlayerWaitState : CharacterAnimState
{	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerWaitState(GameObject obj) : base(obj) {}
	
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		m_animCtrl.SetAnimFlag("WallStop", false); // reset a parameter for another animation in order for it not to trigger immediately
	}
	
	/// <summary>
	/// Resets the "Turn" parameter upon entering the state
	/// </summary>
	public override void OnEnter ()
	{
		base.OnEnter ();
		
		m_animCtrl.SetAnimFlag("Turn",false); // reset "Turn" so that it can activate again
	}
	
	/// <summary>
	/// Checks for any required motion parameter changes
	/// </summary>
	/// <returns>True if gameplay logic executes after this; False if this is the last function executed in a frame</returns>
	public override bool OnUpdate ()
	{
		// The base result is ignored, and falling alone makes this state claim the frame. Later,
		// the "Wait" flag is rewritten as IsAI(), so it is cleared for a player-controlled
		// character and stays set for an AI.
		base.OnUpdate ();
		
		// If falling parameter is set, stop checking
		if(m_animCtrl.CheckForFalling())
			return false;
			
		// If not in transition, check if can turn back
		if(!m_inTransition)
			m_animCtrl.CheckForTurn(true);
		
		// If wait parameter is set, turn it off
		if(m_animCtrl.GetAnimFlag("Wait"))
			m_animCtrl.SetAnimFlag("Wait", m_animCtrl.InputProxy.IsAI());
		
		return true;
	}
}
