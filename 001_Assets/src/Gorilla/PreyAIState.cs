//--------------------------------------------------
// Core Prey AIState class
//--------------------------------------------------
public class PreyAIState : AIState
{
	protected PreyAI m_preyAI;
	
	//--------------------------------------------------
	public PreyAIState(int stateId, UnityEngine.GameObject obj) : base(stateId, obj)
	{
		// Looked up once at construction, giving prey states typed access to PreyAI.
		m_preyAI = m_actor.GetComponent<PreyAI>();
	}
}
