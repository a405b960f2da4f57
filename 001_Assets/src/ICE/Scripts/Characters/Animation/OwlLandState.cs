using UnityEngine;

/// <summary>
/// Animation state for owl landing on the ground
/// </summary>
public class OwlLandState : OwlAnimState
{
	/// <summary>
	/// Constructor just passes the arguments to the base constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public OwlLandState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Upon exiting the state, sets a flag that the owl is on the perch
	/// </summary>
	public override void OnExit ()
	{
		base.OnExit ();
		
		// Set on exit, not entry, so IsOnPerch stays false for the whole landing animation.
		m_owlCtrl.IsOnPerch = true;
	}
}
