using UnityEngine;

/// <summary>
/// Animation state for idling in the owl's sleeping state, waiting for the player to enter the proximity
/// </summary>
public class OwlSleepState : OwlAnimState
{
	/// <summary>
	/// Constructor just passes the arguments to the base constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public OwlSleepState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Upon entering the state, set a flag that the owl is not awake
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		
		m_owlCtrl.SetAnimFlag("Sleep",false);
		// OwlWakeUpState sets this and the sleep state clears it, so the flag follows whichever of
		// the two was entered last.
		m_owlCtrl.IsAwake = false;
	}
}
