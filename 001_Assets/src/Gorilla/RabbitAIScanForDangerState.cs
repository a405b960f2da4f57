//--------------------------------------------------
// RabbitAIScanForDangerState implementation
//--------------------------------------------------
public class RabbitAIScanForDangerState: RabbitAIState
{
	//--------------------------------------------------
	public RabbitAIScanForDangerState(int stateId, UnityEngine.GameObject obj) : base(stateId, obj) {}
	
	//--------------------------------------------------
	public override void OnEnter (int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		
		m_rabbitAI.PlayScanForDangerAnimation(true);
		
		m_rabbitAI.StartScanDurationTimer();
	}
	
	//--------------------------------------------------
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		if(m_rabbitAI.IsScanForDangerFinished)
		{
			m_rabbitAI.PlayScanForDangerAnimation(false);
			// A scan that ran its full duration without a threat goes to IDLE or EXPLORING.
			m_rabbitAI.OnSafeScan();
		}
		else
		{
			// Passing true lets a threat in detection range cause panic during the scan.
			m_rabbitAI.ScanForDanger(true);
		}
	}
}
