using UnityEngine;

/// <summary>
/// Animation state for being strained against the boundaries of the screen in the Player character
/// </summary>
public class PlayerExtentsReachedLoopState : CharacterAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerExtentsReachedLoopState(GameObject obj) : base (obj) {}
	
	/// <summary>
	/// Processes a single frame of the state
	/// </summary>
	/// <returns>True if gameplay logic executes after this; False if this is the last function executed in a frame</returns>
	public override bool OnUpdate ()
	{
		// There are two exit routes: this per-frame poll and the camera event below. Both clear
		// the same flag and timer.
		base.OnUpdate ();
		
		// If the extents are being obeyed, exit
		if(m_animCtrl.ExtentsAreBeingObeyed())
		{
			m_animCtrl.SetAnimFlag("Extents",false);
			m_animCtrl.StopExtentsTimer();
		}
		
		return true;
	}
	
	/// <summary>
	/// Event handler for camera extents being reached
	/// </summary>
	/// <param name="args">The parameters of the event</param>
	public override void OnCameraExtentsReached (PlayerExtentsArgs args)
	{
		// Only events about this player count. Both axes must be back on screen, so being
		// offscreen in x or y keeps the loop going.
		base.OnCameraExtentsReached (args);
		
		// If this player is back on screen, exit the animation
		if(args.m_player == m_animCtrl.gameObject
			&& !args.m_playerOffscreenX
			&& !args.m_playerOffscreenY)
		{
			m_animCtrl.SetAnimFlag("Extents",false);
			m_animCtrl.StopExtentsTimer();
		}
	}
}
