/*
 * Runs the patrol loop. Entering picks the next point and starts the pause timer. Each update
 * first pursues a target found by an awake scan (state 1). Otherwise it rests or scans on a pause,
 * ends a finished rest, or keeps following the path.
 */
using UnityEngine;

public class PredatorAIPatrolState : PredatorAIState
{				
	public PredatorAIPatrolState( int stateId, GameObject obj ) : base( stateId, obj )
	{
	}
	
	public override void OnEnter( int previousStateID = -1 ) 
	{			
		base.OnEnter( previousStateID );
		
		m_predatorAI.SelectRandomPatrolPoint();
		m_predatorAI.StartPatrolTimer();
	}
	
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		if (!m_predatorAI.IsSleeping && m_predatorAI.ScanForTargets())
		{
			m_predatorAI.GotoState( 1 );
			return;
		}
		
		if ( m_predatorAI.IsPatrolPauseTime )
		{
			if ( m_predatorAI.ShouldRest() )
			{
				m_predatorAI.BeginRest();
			}
			else
			{
				m_predatorAI.Scan();
			}
		}
		else if (m_predatorAI.IsRestTimeFinished)
		{
			m_predatorAI.EndRest();
		}
		else
		{
			m_predatorAI.UpdateDestination();
		}
	}

	public override void OnReachedDestination( bool arriving )
	{
		// Reaching either end of a leg picks the next patrol point.
		m_predatorAI.SelectRandomPatrolPoint();
	}
}
