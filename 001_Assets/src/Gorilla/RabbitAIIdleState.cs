//--------------------------------------------------
// RabbitAIIdleState implementation
//--------------------------------------------------
public class RabbitAIIdleState : RabbitAIState
{
	//--------------------------------------------------
	public RabbitAIIdleState(int stateId, UnityEngine.GameObject obj) : base(stateId, obj) {}
	
	//--------------------------------------------------
	public override void OnEnter (int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		
		m_rabbitAI.StopMoving();
		
		// Each entry draws a new randomized interval before the next scan.
		m_rabbitAI.StartScanTimer();
	}
	
	//--------------------------------------------------
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		if(m_rabbitAI.IsScanForDangerTime)
		{
			m_rabbitAI.GotoState((int)PreyAIStateID.SCANNING);
		}
		else
		{
			// Until scan time arrives only peril can react; panic is not allowed while idle.
			m_rabbitAI.ScanForDanger(false);
		}
	}
}
