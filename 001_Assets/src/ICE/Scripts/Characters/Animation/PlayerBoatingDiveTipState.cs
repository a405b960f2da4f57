using UnityEngine;

/// <summary>
/// Animation state for diving from the tip of the boat in the Player character
/// </summary>
public class PlayerBoatingDiveTipState : PlayerBoatingDiveState
{	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerBoatingDiveTipState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Gets the closest mount point upon start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		// CurrentBoat must be set before entering, because it is dereferenced here.
		m_animCtrl.BoatMountObject = m_animCtrl.CurrentBoat.GetClosestMountPoint(m_animCtrl.transform);
	}
	
	/// <summary>
	/// Aligns with boat
	/// </summary>
	public override bool OnUpdate ()
	{
		// The base result is ignored and true is always returned, so gameplay logic still runs
		// after this state.
		base.OnUpdate ();
		
		// Alignment to the boat runs only after the entry blend has finished.
		if(!m_inTransition)
			m_animCtrl.MatchBoatDive(true);
		
		return true;
	}
}
