using UnityEngine;

/// <summary>
/// Animation state for the Tackle Cinematic in the Player character
/// </summary>
public class PlayerTackleCinematicState : CharacterAnimState
{	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerTackleCinematicState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Resets the "TackleCinematic" parameter upon start
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition ();
		
		m_animCtrl.SetAnimFlag("TackleCinematic",false); // reset, it was used to start this cinematic
		
		m_animCtrl.FollowPath(false); // don't use path for the duration of the cinematic
		m_animCtrl.OrientToPath(false); // don't use the path orientation data for the duration of the cinematic
	}
	
	/// <summary>
	/// Resumes path following and path orientation upon exit
	/// </summary>
	public override void OnExit ()
	{
		// Exit always resumes both, even if path following was off before the cinematic began.
		base.OnExit ();
		
		m_animCtrl.FollowPath(true); // resume current path
		m_animCtrl.OrientToPath(true); // resume the usage of path's orientation data
	}
}
