using UnityEngine;

/// <summary>
/// Animation state for waiting in the Player character
/// </summary>
public class PlayerAbandonedState : PlayerWaitState
{	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerAbandonedState(GameObject obj) : base(obj) {}
	
	public override void OnEnterTransition ()
	{
		// The wait state's entry runs first and also clears "WallStop". Then the abandoned flag is
		// consumed.
		base.OnEnterTransition ();
		
		m_animCtrl.SetAnimFlag("Abandoned",false);
	}
}
