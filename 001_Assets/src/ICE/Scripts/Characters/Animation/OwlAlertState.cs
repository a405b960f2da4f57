using UnityEngine;

/// <summary>
/// Animation state for awake owl waiting for the player to either take off or leave the proximity
/// </summary>
public class OwlAlertState : OwlAnimState
{
	/// <summary>
	/// Constructor just passes the arguments to the base constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public OwlAlertState(GameObject obj) : base(obj) {}

	/// <summary>
	/// Upon entering the state sets the flag that the owl is alert
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		
		// OwlAlertToSleepState clears this flag. It stays set through the owl states in between.
		m_owlCtrl.IsAlert = true;
	}
}
