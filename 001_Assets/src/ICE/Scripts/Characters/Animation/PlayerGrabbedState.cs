using UnityEngine;

/// <summary>
/// Animation state for being grabbed in the Ice Floes in the Player character
/// </summary>
public class PlayerGrabbedState : CharacterAnimState
{	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerGrabbedState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Resets the "Grabbed" and "GrabbedAlt" parameters upon start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		// Either flag can lead here, so both are cleared to keep the other variant from
		// re-triggering.
		m_animCtrl.SetAnimFlag("Grabbed",false);
		m_animCtrl.SetAnimFlag("GrabbedAlt",false);
	}
	
	/// <summary>
	/// Processed a single frame
	/// </summary>
	public override bool OnUpdate ()
	{
		base.OnUpdate();
		
		// Set every frame rather than once, so any change to these during the grab is overridden
		// on the next frame.
		m_animCtrl.ProhibitAutoparenting = true; // don't parent a new character
		m_animCtrl.CharController.Bypass = true;
		m_animCtrl.CharController.BypassAxisAlignment = true; // because will move along the animation curves
		m_animCtrl.CharController.UseGravity = false;
		
		return false; // prevent all other code from executing
	}
}
