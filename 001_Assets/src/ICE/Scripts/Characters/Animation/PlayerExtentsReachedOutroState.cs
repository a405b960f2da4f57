using UnityEngine;

/// <summary>
/// Animation state for ending straining against the boundaries of the screen in the Player character
/// </summary>
public class PlayerExtentsReachedOutroState : CharacterAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public PlayerExtentsReachedOutroState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Processes a single frame of the state
	/// </summary>
	/// <returns>True if gameplay logic executes after this; False if this is the last function executed in a frame</returns>
	public override bool OnUpdate ()
	{
		// Turning back is checked only once the entry blend has finished.
		base.OnUpdate ();
		
		// If not in transition, check if can turn back
		if(!m_inTransition)
			m_animCtrl.CheckForTurn(true);

		return true;
	}
	
	/// <summary>
	/// Resets the "Jump" parameter in case something got parented during the duration of this animation
	/// </summary>
	public override void OnExitTransition ()
	{
		base.OnExitTransition ();
		
		// Cleared at the exit transition so a jump request raised mid-outro does not fire
		// afterwards.
		m_animCtrl.SetAnimFlag("Jump",false);
	}
	
	/// <summary>
	/// Disables blocked boundaries flag
	/// </summary>
	public override void OnExit ()
	{
		base.OnExit ();
		
		// Ends the extents sequence started in the intro state's entry.
		m_animCtrl.IsExtentAnimating = false;
	}
}
