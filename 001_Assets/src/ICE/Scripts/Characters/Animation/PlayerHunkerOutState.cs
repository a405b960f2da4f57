using UnityEngine;

/// <summary>
/// Animation state for leaving shelter from wind in the Player character
/// </summary>
public class PlayerHunkerOutState : CharacterAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerHunkerOutState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Notifies listeners that hunkering down has ended
	/// </summary>
	public override void OnExitTransition ()
	{
		base.OnExitTransition ();
		
		// Listeners learn of the end at the exit transition, before OnExit clears "Hunker".
		if(!m_animCtrl.InputProxy.IsAI())
		{
			if(m_animCtrl.HunkerDownOccurred != null)
				m_animCtrl.HunkerDownOccurred(m_animCtrl, new WindCoverArgs(null, false, false)); // receiving
		}
		
		m_animCtrl.IsHunkeringDown = false;
	}
	
	/// <summary>
	/// Checks if the character can turn back while not in transition
	/// </summary>
	public override bool OnUpdate ()
	{
		base.OnUpdate ();

		// If not in transition, check if can turn back
		if(!m_inTransition)
			m_animCtrl.CheckForTurn(true);
		
		return true;
	}
	
	/// <summary>
	/// Resets the "Hunker" parameter upon exit
	/// </summary>
	public override void OnExit ()
	{
		base.OnExit ();
		
		// Cleared on exit rather than entry, so the flag stays set while this state plays.
		m_animCtrl.SetAnimFlag("Hunker",false);
	}
}
