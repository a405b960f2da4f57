using UnityEngine;

/// <summary>
/// Animation state for waiting in the Mouse character
/// </summary>
public class MouseIdleState : CharacterIdleState
{
	/// <summary>
	/// The custom animation controller reference.
	/// </summary>
	protected MouseAnimController m_mouseCtrl;
	
	/// <summary>
	/// Constructor (just stores the reference to the the animation controller component and passes the game object to the base constructor)
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public MouseIdleState(GameObject obj) : base(obj)
	{
		m_mouseCtrl = m_animCtrl as MouseAnimController;
	}

	/// <summary>
	/// Processes a single frame of the state
	/// </summary>
	/// <returns>True if gameplay logic executes after this; False if this is the last function executed in a frame</returns>
	public override bool OnUpdate ()
	{
		// When the base state claims the frame, no jump or rotation logic runs.
		if(!base.OnUpdate())
			return false;
		
		// Unlike the motion state, idle raises the jump flag without recording
		// InitialJumpPosition.
		if(m_mouseCtrl.CanJump())
			m_mouseCtrl.SetAnimFlag("Jump",true);
		else
			m_mouseCtrl.ResetQuadrupedRotation(false);
		
		return true;
	
	}
}
