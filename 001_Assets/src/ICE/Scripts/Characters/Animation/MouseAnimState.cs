using UnityEngine;

/// <summary>
/// The base class of all the mouses's animation states
/// </summary>
public class MouseAnimState : CharacterAnimState
{
	/// <summary>
	/// The custom animation controller
	/// </summary>
	protected MouseAnimController m_mouseCtrl;
	
	/// <summary>
	/// Constructor (just stores the reference to the animation controller and passes the game object to the base constructor)
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public MouseAnimState(GameObject obj) : base(obj)
	{
		// 'as' gives null when the controller is not a MouseAnimController. Subclasses that use
		// m_mouseCtrl need one on the object.
		m_mouseCtrl = m_animCtrl as MouseAnimController; // set the reference to the custom animation controller
	}
}
