//--------------------------------------------------
// PredatorAIPursueState implementation
//--------------------------------------------------
public class PredatorAIPursueState : NonPlayerAIPursueState
{
	/// <summary>
	/// Typed view of m_nonPlayerAI; the as-cast leaves it null if that object is not a PredatorAI.
	/// </summary>
	protected PredatorAI m_predatorAI;
	
	//--------------------------------------------------		
	public PredatorAIPursueState(int stateId, UnityEngine.GameObject obj) : base(stateId, obj)
	{
		m_predatorAI = m_nonPlayerAI as PredatorAI;
	}
	
	//--------------------------------------------------
	public override void OnEnter(int previousStateID = -1)
	{		
		base.OnEnter(previousStateID);
		
		m_predatorAI.StopPatrolTimer();
		// Destinations are reset and path updates requested so pursuit plans fresh rather than
		// reusing patrol destinations.
		m_predatorAI.ResetDestinations();
		m_predatorAI.ShouldUpdatePath = true;
	}
	
	//--------------------------------------------------
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		// The null check stops CanAttack from being consulted without a current target.
		if(m_predatorAI.GetCurrentTarget() != null && m_predatorAI.CanAttack())
		{
			m_predatorAI.GotoState((int)PredatorAIStateID.ATTACK);
		}
	}
}
