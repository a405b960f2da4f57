//--------------------------------------------------
// RabbitAIFleeState implementation
//--------------------------------------------------
public class RabbitAIFleeState: RabbitAIState
{
	//--------------------------------------------------
	public RabbitAIFleeState(int stateId, UnityEngine.GameObject obj) : base(stateId, obj) {}
	
	//--------------------------------------------------
	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		
		// Scan and panic animation flags are cleared so they don't stay raised while running.
		m_rabbitAI.PlayScanForDangerAnimation(false);
		m_rabbitAI.PlayPanicAnimation(false);
		
		m_rabbitAI.ShouldUpdatePath = true;
		// Started here so the first replan comes m_fleeUpdateTime after entry.
		m_rabbitAI.StartFleeUpdateTimer();
		m_rabbitAI.SetFleeDestination();
		m_rabbitAI.ClampSpeed = 1.0f;
	}
	
	//--------------------------------------------------
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		// Reading this property restarts the flee timer when it returns true.
		if(m_rabbitAI.ShouldUpdateFleePath)
		{
			m_rabbitAI.ShouldUpdatePath = true;
			m_rabbitAI.SetFleeDestination();
		}
		
		// in case we get trapped while fleeing
		if(m_rabbitAI.IsTrapped)
		{
			// UpdateDestination below still runs in the same frame as this switch.
			m_rabbitAI.GotoState((int)PreyAIStateID.PANICKING);
		}
		
		m_rabbitAI.UpdateDestination();
	}
	
	//--------------------------------------------------
	public override void OnReachedDestination(bool arriving)
	{
        // Reaching the escape point only starts the escape animation; removal waits for its event.
        m_rabbitAI.PlayEscapeAnimation();
	}
    
	//--------------------------------------------------
	public override void OnAnimationEventFired(string paramName)
	{
		switch(paramName)
		{
		case "Escaped":
			// The Escaped animation event removes the rabbit through CleanUp, which also
			// unsubscribes it from game events.
			m_rabbitAI.CleanUp();
			break;
		}
	}
}
