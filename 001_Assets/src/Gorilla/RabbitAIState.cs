//--------------------------------------------------
// Core Rabbit AI state class
//--------------------------------------------------
public class RabbitAIState : PreyAIState
{
	protected RabbitAI m_rabbitAI;
	
	//--------------------------------------------------
	public RabbitAIState(int stateId, UnityEngine.GameObject obj) : base(stateId, obj)
	{
		// Looked up once here, giving derived states access to RabbitAI-only members such as the
		// timers.
		m_rabbitAI = m_actor.GetComponent<RabbitAI>();
	}
}
