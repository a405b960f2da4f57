using UnityEngine;

/// <summary>
/// Animation state for owl flight idle
/// </summary>
public class OwlFlyState : OwlAnimState
{
	/// <summary>
	/// Constructor just passes the arguments to the base constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public OwlFlyState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Upon entering the state, just performs the base entering logic
	/// </summary>
	public override void OnEnterTransition ()
	{
		// Only the base entry runs. The flags keep the values left by the take-off state.
		base.OnEnterTransition ();
	}
}
