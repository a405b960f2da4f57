/*
 * Makes a rabbit wander slowly: entry picks an explore destination and clamps speed to 0.25. Each
 * update watches for danger, then steers; arriving returns it to IDLE.
 */
using UnityEngine;

//--------------------------------------------------
// RabbitAIExploreState implementation
//--------------------------------------------------
public class RabbitAIExploreState: RabbitAIState
{
	//--------------------------------------------------
	public RabbitAIExploreState(int stateId, GameObject obj) : base(stateId, obj) {}
	
	//--------------------------------------------------
	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		
		m_rabbitAI.SetExploreDestination();
		m_rabbitAI.ClampSpeed = 0.25f;
	}
	
	//--------------------------------------------------
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		// With false, only the peril check can fire, so a threat inside detection range but
		// outside peril range is ignored while exploring.
		m_rabbitAI.ScanForDanger(false);
		
		m_rabbitAI.UpdateDestination();
	}
	
	//--------------------------------------------------
	public override void OnReachedDestination(bool arriving)
	{
		// done exploring
		m_rabbitAI.GotoState((int)PreyAIStateID.IDLE);
	}
}
