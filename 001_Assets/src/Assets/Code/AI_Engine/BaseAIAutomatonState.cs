using UnityEngine;

/// <summary>
/// Base AI state associated with an AI that has a target.
/// </summary>
public class BaseAIAutomatonState : AIState 
{			
	#region member data

	protected BaseAI m_baseAI;
	protected CharacterAnimBase m_animCtrl;
	
	#endregion
	
	
	#region Constructor and Destructor

	public BaseAIAutomatonState(int stateId, GameObject obj) :
		base (stateId, obj)
	{
		m_baseAI = m_actor.GetComponent<BaseAI>();
		m_animCtrl = m_actor.GetComponent<CharacterAnimBase>();
	}

	#endregion	

	#region State-related functions

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);

		// Entering clears any destination and speed left over from the previous state.
		m_baseAI.StopMoving();
	}


	public override void OnUpdate()
	{	
		base.OnUpdate();
		// Handle destination updates
		m_baseAI.UpdateDestination();
	}

	#endregion
}
