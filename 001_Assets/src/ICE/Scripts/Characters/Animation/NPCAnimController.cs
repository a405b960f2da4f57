using UnityEngine;

/// <summary>
/// Animation controller for Stone NPCs
/// </summary>
[RequireComponent(typeof(Animator))]
public class NPCAnimController : HumanoidAnimController
{
	/// <summary>
	/// The dialog animation names
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public System.Collections.Generic.List<string> m_dialogNames = new System.Collections.Generic.List<string>();
	
	/// <summary>
	/// The additional animation names
	/// </summary>
	[AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
	public System.Collections.Generic.List<string> m_additionalAnimations = new System.Collections.Generic.List<string>();
	
	/// <summary>
	/// Creates all the animator states
	/// </summary>
	protected override void CreateAnimStates ()
	{
		if(m_animFSMs.Count > 0) // if there is an animator component
		{
			AddAnimationState(AnimLayerType.Main, m_idleState, new HumanoidIdleState(gameObject));
			CreateNPCAnimations();
		}
	}
	
	/// <summary>
	/// Creates additional animations defined by the user
	/// </summary>
	protected void CreateNPCAnimations ()
	{
		// Rechecked because this protected method can be called apart from CreateAnimStates.
		if(m_animFSMs.Count > 0)
		{
			// Each list entry is hashed as is, so it must be the full "Layer.State" path. An empty
			// list adds no states.
			for(int i=0; i<m_dialogNames.Count; i++) // go through all the dialogs
				AddAnimationState(AnimLayerType.Main, GetDialogStateHash(i), new NPCDialogState(gameObject));
			
			// Additional animations get the generic AnimState with no NPC-specific logic.
			for(int i=0; i<m_additionalAnimations.Count; i++) // go through all the other animations
				AddAnimationState(AnimLayerType.Main, GetAdditionalAnimStateHash(i), new AnimState(gameObject));
		}
	}
	
	/// <summary>
	/// Returns the hash of animator state related to additional animation
	/// </summary>
	/// <returns>The state hash</returns>
	/// <param name="animID">The animation ID</param>
	private int GetAdditionalAnimStateHash (int animID)
	{
		// animID must be within the list's range, or the indexer throws
		// ArgumentOutOfRangeException.
		return Animator.StringToHash(m_additionalAnimations[animID]);
	}
	
	/// <summary>
	/// Returns the hash of animator state related to dialog animation
	/// </summary>
	/// <returns>The meeting state hash</returns>
	/// <param name="dialogID">The dialog ID</param>
	private int GetDialogStateHash (int dialogID)
	{
		return Animator.StringToHash(m_dialogNames[dialogID]);
	}

	/// <summary>
	/// Gets the string for "Dialog" animator parameter
	/// </summary>
	/// <returns>The dialog animator parameter string</returns>
	/// <param name="dialogID">The dialog ID</param>
	public string GetDialogParameter (int dialogID)
	{
		// The dialog prefix followed by the decimal index. Dialog 3 maps to the prefix plus "3",
		// and index i corresponds to m_dialogNames[i].
		return PARAM_DIALOG + dialogID.ToString();
	}
}
