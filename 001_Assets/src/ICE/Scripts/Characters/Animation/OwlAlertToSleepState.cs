using UnityEngine;

/// <summary>
/// Animation state for transitioning from alert to sleep states in the owl
/// </summary>
public class OwlAlertToSleepState : OwlAnimState
{
	/// <summary>
	/// Constructor just passes the arguments to the base constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public OwlAlertToSleepState(GameObject obj) : base(obj) {}

	/// <summary>
	/// Upon entering the state sets a flag that owl is no longer alert, and
	/// resets the "Sleep" parameter
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		
		m_owlCtrl.IsAlert = false;
		// Clearing "Sleep" consumes the request that started this transition, so it cannot trigger
		// again.
		m_owlCtrl.SetAnimFlag("Sleep", false);
	}
}
