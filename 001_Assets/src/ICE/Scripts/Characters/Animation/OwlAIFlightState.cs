using UnityEngine;

/// <summary>
/// Owl AI state: flying to the next perch.
/// </summary>
public class OwlAIFlightState : AIState
{
	protected OwlAI m_owlAI;

	public OwlAIFlightState(int stateId, GameObject obj) : base(stateId, obj)
	{
		m_owlAI = m_actor.GetComponent<OwlAI>();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		m_owlAI.UpdateFlight();
	}
}
