using UnityEngine;

/// <summary>
/// Animation state for Stone NPC dialogs
/// </summary>
public class NPCDialogState : CharacterDialogState
{
	/// <summary>
	/// Reference to the NPC Animation Controller
	/// </summary>
	protected NPCAnimController m_npcCtrl;
	
	/// <summary>
	/// Constructor (saves the NPC controller reference)
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public NPCDialogState(GameObject obj) : base(obj)
	{
		m_npcCtrl = m_animCtrl as NPCAnimController;
	}
	
	/// <summary>
	/// Upon entering the state, resets the "CurrentDialog" parameter (resets current dialog ID to 0)
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		
		// Every entry restarts from dialog index 0, whatever index the previous visit ended on.
		m_npcCtrl.SetAnimInteger("CurrentDialog",0);
	}
}
