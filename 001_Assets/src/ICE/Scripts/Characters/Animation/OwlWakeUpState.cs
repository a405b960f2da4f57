using UnityEngine;

/// <summary>
/// Animation state for owl waking up
/// </summary>
public class OwlWakeUpState : OwlAnimState
{
	/// <summary>
	/// Constructor just passes the arguments to the base constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public OwlWakeUpState(GameObject obj) : base(obj) {}

	/// <summary>
	/// Upon entering the state, set a flag that the owl is awake
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		
		m_owlCtrl.SetAnimFlag("WakeUp",false);
		// Consumes the wake request. IsAwake stays true until OwlSleepState is entered.
		m_owlCtrl.IsAwake = true;
	}
}
