using UnityEngine;

/// <summary>
/// The base class of all the owl's animation states
/// </summary>
public class OwlAnimState : AnimState
{
	/// <summary>
	/// Custom type for the animation controller
	/// </summary>
	protected OwlAnimController m_owlCtrl;
	
	/// <summary>
	/// Constructor (just stores the reference to the animation controller and passes the game object to the base constructor)
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public OwlAnimState(GameObject obj) : base(obj)
	{
		// Looked up by type on m_target, so it is null when the object has no OwlAnimController.
		m_owlCtrl = m_target.GetComponent<OwlAnimController>(); // get the reference to the custom animation controller
	}
}
