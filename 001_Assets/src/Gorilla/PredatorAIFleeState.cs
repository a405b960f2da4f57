/*
 * Drives a predator away at full speed. Entry sets the speed clamp to 1, requests path updates and
 * picks a flee destination. Each update removes the predator once its first child renderer is no
 * longer visible, otherwise it keeps steering.
 */
using UnityEngine;

//--------------------------------------------------
// PredatorAIFleeState implementation
//--------------------------------------------------
public class PredatorAIFleeState : PredatorAIState
{
	//--------------------------------------------------
	public PredatorAIFleeState(int stateId, GameObject obj) : base(stateId, obj) {}
	
	//--------------------------------------------------
	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		
		m_predatorAI.ClampSpeed = 1.0f;
		m_predatorAI.ShouldUpdatePath = true;
		m_predatorAI.SetFleeDestination();
	}
	
	//--------------------------------------------------
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		Renderer ren = m_predatorAI.GetComponentInChildren<Renderer>();
		// If no child Renderer exists, cleanup never happens here and the predator keeps moving.
		if(ren != null && ren.isVisible == false)
		{
			m_predatorAI.CleanUp();
		}
		else
		{
			m_predatorAI.UpdateDestination();
		}
	}
}
