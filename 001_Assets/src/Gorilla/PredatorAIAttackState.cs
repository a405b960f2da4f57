//--------------------------------------------------
// PredatorAIAttackState implementation
//--------------------------------------------------
public class PredatorAIAttackState : PredatorAIState
{
	//--------------------------------------------------
	public PredatorAIAttackState(int stateId, UnityEngine.GameObject obj) : base(stateId, obj) {}
	
	//--------------------------------------------------
	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		
		// Movement is halted before DoAttack so the attack begins from a standstill; both run
		// once, on entry.
		m_predatorAI.StopMoving();
		m_predatorAI.DoAttack();
	}
}
