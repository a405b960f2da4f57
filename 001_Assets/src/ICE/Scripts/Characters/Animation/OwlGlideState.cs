using UnityEngine;

/// <summary>
/// Animation state for slow flight in the Owl
/// </summary>
public class OwlGlideState : OwlAnimState
{
	/// <summary>
	/// Constructor just passes the arguments to the base constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public OwlGlideState(GameObject obj) : base(obj) {}
}
