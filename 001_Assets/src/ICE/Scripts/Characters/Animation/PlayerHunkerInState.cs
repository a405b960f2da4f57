using UnityEngine;

/// <summary>
/// Animation state for entering shelter from wind in the Player character
/// </summary>
public class PlayerHunkerInState : CharacterAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerHunkerInState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Notifies listeners and sets the hunkering flags upon start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		// AI characters do not notify listeners. The last argument is true here and false in every
		// ending notification.
		if(!m_animCtrl.InputProxy.IsAI())
		{
			if(m_animCtrl.HunkerDownOccurred != null)
				m_animCtrl.HunkerDownOccurred(m_animCtrl, new WindCoverArgs(null, false, true)); // receiving
		}
		
		m_animCtrl.ResetKnockBack();
		m_animCtrl.IsHunkeringDown = true;
		// Root motion stays off until OnExit turns it back on.
		m_animCtrl.RootMotionEnabled = false;
		
		// determine if the state was entered from motion or not
		m_animCtrl.HunkerEnteredFromMotion = (m_animCtrl.CurrentAbsSpeed > 0.1f);
		
		// Reset on every entry so a previous hunker's cleared flag does not carry over.
		m_animCtrl.MotionClearedInHunker = false;
	}
	
	/// <summary>
	/// Processes a single frame of the state
	/// </summary>
	/// <returns>True if gameplay logic executes after this; False if this is the last function executed in a frame</returns>
	public override bool OnUpdate ()
	{
		base.OnUpdate ();
				
		// If hunkering is allowed but the special input was released, stop hunkering
		if(m_animCtrl.m_canHunkerDown
			&& !m_animCtrl.InputProxy.IsAI()
			&& !m_animCtrl.InputProxy.IsSpecialHeld())
		{
			// Same release rule as HunkerDown, so releasing during hunker-in also ends the hunker.
			m_animCtrl.SetAnimFlag("Hunker",false);
			
			if(m_animCtrl.HunkerDownOccurred != null)
				m_animCtrl.HunkerDownOccurred(m_animCtrl, new WindCoverArgs(null, false, false));
			
			m_animCtrl.IsHunkeringDown = false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Sets root motion to enabled on exit from this state
	/// </summary>
	public override void OnExit ()
	{
		base.OnExit ();
		
		m_animCtrl.RootMotionEnabled = true;
	}
}
