using UnityEngine;

/// <summary>
/// Animation state for hovering in the Owl
/// </summary>
public class OwlHoverState : OwlAnimState
{
	/// <summary>
	/// Constructor just passes the arguments to the base constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public OwlHoverState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Upon entering the state, resets the "Land" parameter, and sets a flag that the owl
	/// cannot fly back up - the user no longer controls its flight.
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		
		m_owlCtrl.SetAnimFlag("Land",false);
		// Withdraws the CanFly granted when take-off ended, so flight control stops once hovering
		// starts.
		m_owlCtrl.CanFly = false;
	}
}
