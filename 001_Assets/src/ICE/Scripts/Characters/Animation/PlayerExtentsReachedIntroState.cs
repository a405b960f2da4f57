using UnityEngine;

/// <summary>
/// Animation state for straining against the boundaries of the screen in the Player character
/// </summary>
public class PlayerExtentsReachedIntroState : CharacterAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerExtentsReachedIntroState(GameObject obj) : base (obj) {}
	
	/// <summary>
	/// Sets the extent animating flag and notifies the partner upon start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		// Cleared in the outro state's OnExit, so the flag spans intro, loop and outro.
		m_animCtrl.IsExtentAnimating = true;
		
		// send a signal to partner to wait until this is done
		PartnerAI playerAI = m_animCtrl.GetComponent<PartnerAI>();
		// The partner is notified only when this object has a PartnerAI with a partner assigned.
		if(playerAI != null && playerAI.Partner != null)
		{
			PartnerAI partnerAI = playerAI.Partner.GetComponent<PartnerAI>();
			partnerAI.OnPartnerCameraExtentsReached();
		}
	}
	
	/// <summary>
	/// Processes a single frame of the state
	/// </summary>
	/// <returns>True if gameplay logic executes after this; False if this is the last function executed in a frame</returns>
	public override bool OnUpdate ()
	{
		base.OnUpdate ();
		
		// If the extents are being obeyed, exit
		if(m_animCtrl.ExtentsAreBeingObeyed())
		{
			// Clearing the flag and stopping the timer together end the straining as soon as the
			// player is back within bounds.
			m_animCtrl.SetAnimFlag("Extents",false);
			m_animCtrl.StopExtentsTimer();
		}
			
		return true;
	}
}
