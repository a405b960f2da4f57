/*
 * Holds a predator that has noticed a target. On entry it stops patrolling, picks the closest
 * target and raises the alert, which is lowered on exit. Each update it turns in place until
 * facing the target, then tries transitions in priority order: attack, patrol if targets escaped,
 * start intimidating, or pursue once intimidation is complete.
 */
using UnityEngine;

//--------------------------------------------------
// PredatorAIAlertedState implementation
//--------------------------------------------------
public class PredatorAIAlertedState : PredatorAIState
{
	//--------------------------------------------------
	public PredatorAIAlertedState(int stateId, GameObject obj) : base(stateId, obj) {}
	
	//--------------------------------------------------
	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		
		m_predatorAI.StopPatrolTimer();
		m_predatorAI.QuickScanForClosestTarget();
		m_predatorAI.Alert(true);
	}

	//--------------------------------------------------
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		if(m_predatorAI.IsFacingCurrentTarget())
		{
			// Facing is done, so the speed clamp of 0 holds it in place.
			m_predatorAI.ClampSpeed = 0.0f;
		}
		else
		{
			m_predatorAI.StationaryFaceCurrentTarget();
		}
		
		// The else-if chain means starting the intimidate timer takes one frame, and completion is
		// checked on later frames.
		if(m_predatorAI.CanAttack())
		{
			m_predatorAI.GotoState((int)PredatorAIStateID.ATTACK);
		}
		else if(m_predatorAI.TargetsHaveEscaped())
		{
			m_predatorAI.GotoState((int)PredatorAIStateID.PATROL);
		}
		else if(m_predatorAI.ShouldStartIntimidateTimer)
		{
			m_predatorAI.StartIntimidateTimer();
		}
		else if(m_predatorAI.IsIntimidateTimeComplete)
		{
			m_predatorAI.StopIntimidateTimer();
			m_predatorAI.GotoState((int)PredatorAIStateID.PURSUE);
		}
	}

	//--------------------------------------------------
	public override void OnExit()
	{
		base.OnExit();
		
		m_predatorAI.Alert(false);
	}
}
