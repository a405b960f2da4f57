//--------------------------------------------------
// RabbitAIPanicState implementation
//--------------------------------------------------
public class RabbitAIPanicState : RabbitAIState
{
	//--------------------------------------------------
	public RabbitAIPanicState(int stateId, UnityEngine.GameObject obj) : base(stateId, obj) {}
	
	//--------------------------------------------------
	public override void OnEnter (int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		
		m_rabbitAI.PlayPanicAnimation(true);
		m_rabbitAI.PlayScanForDangerAnimation(false);
		
		m_rabbitAI.StartPanicTimer();
	}
	
	//--------------------------------------------------
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		// While trapped, the finished panic keeps its animation and no transition is made, so the
		// rabbit stays in PANICKING.
		if(m_rabbitAI.IsPanicFinished)
		{
			if(m_rabbitAI.IsTrapped)
			{
				m_rabbitAI.PlayPanicAnimation(true);
			}
			else
			{
				m_rabbitAI.PlayPanicAnimation(false);
				m_rabbitAI.GotoState((int)PreyAIStateID.IDLE);
			}
		}
		else
		{
			// Before the timer ends, Panic may switch to FLEEING if a target is noticed or
			// spinning a bola.
			m_rabbitAI.Panic();
		}
	}
}
