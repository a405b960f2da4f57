//--------------------------------------------------
// PredatorAIStunnedState implementation
//--------------------------------------------------
public class PredatorAIStunnedState : PredatorAIState
{
	//--------------------------------------------------
	public PredatorAIStunnedState(int stateId, UnityEngine.GameObject obj) : base(stateId, obj) {}

	//--------------------------------------------------
	public override void OnUpdate()
	{		
		base.OnUpdate();
		
		// Stays stunned until the vulnerable timer completes; it then unstuns and stops the timer
		// before switching to pursue.
		if(m_predatorAI.IsVulnerableTimeComplete)
		{
			m_predatorAI.UnStun();
			m_predatorAI.StopVulnerableTimer();
			m_predatorAI.GotoState((int)PredatorAIStateID.PURSUE);
		}
	}
}
