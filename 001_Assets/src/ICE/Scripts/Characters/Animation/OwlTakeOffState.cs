using UnityEngine;

/// <summary>
/// Animation state for preparing to fly in owl
/// </summary>
public class OwlTakeOffState : OwlAnimState
{
	/// <summary>
	/// Constructor just passes the arguments to the base constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public OwlTakeOffState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Upon entering the state, resets the "TakeOff" parameter, and sets
	/// a flag that the owl is in the air
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		
		m_owlCtrl.SetAnimFlag("TakeOff",false);
		// The owl leaves the perch at the start of take-off. CanFly waits until exit, so flight
		// control begins only after the animation.
		m_owlCtrl.IsOnPerch = false;
	}
	
	/// <summary>
	/// Upon exiting the state, sets the flag that the owl can fly
	/// </summary>
	public override void OnExit ()
	{
		base.OnExit ();
		
		m_owlCtrl.CanFly = true; // set the flag
	}
}
