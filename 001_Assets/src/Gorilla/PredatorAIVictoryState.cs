//--------------------------------------------------
// PredatorAIVictoryState implementation
//--------------------------------------------------
public class PredatorAIVictoryState : PredatorAIState
{
	//--------------------------------------------------
	public PredatorAIVictoryState(int stateId, UnityEngine.GameObject obj) : base(stateId, obj) {}
	
	//--------------------------------------------------
	public override void OnUpdate()
	{
		base.OnUpdate();

		// Runs every frame the state is active.
		m_predatorAI.CacheRagdollMouthAttachment();

		// Moves toward its destination on each frame that SetGore returns false.
		if(!m_predatorAI.SetGore())
		{
			m_predatorAI.UpdateDestination();
		}
	}
}
