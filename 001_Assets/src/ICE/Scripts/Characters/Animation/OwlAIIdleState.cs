using UnityEngine;

/// <summary>
/// Owl AI state: sitting on the perch.
/// </summary>
public class OwlAIIdleState : AIState
{
	protected OwlAI m_owlAI;

	public OwlAIIdleState(int stateId, GameObject obj) : base(stateId, obj)
	{
		m_owlAI = m_actor.GetComponent<OwlAI>();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		m_owlAI.UpdatePerched();
	}
}
