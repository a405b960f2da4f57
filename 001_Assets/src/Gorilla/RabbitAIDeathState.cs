//--------------------------------------------------
// RabbitAIDeathState implementation
//--------------------------------------------------
public class RabbitAIDeathState : RabbitAIState
{
	//--------------------------------------------------
	public RabbitAIDeathState(int stateId, UnityEngine.GameObject obj) : base(stateId, obj) {}
}
