/*
 * Holds the partner still while a beacon is active, showing a wait or hunker pose when the beacon
 * asks for animation. It returns to the state it came from once the beacon is cleared or gives a
 * green light.
 */
using UnityEngine;

public class PartnerAIBeaconState : PartnerAIState
{	
	public PartnerAIBeaconState( int stateId, GameObject obj ) : base( stateId, obj )
	{
	}

	public override void OnEnter( int previousStateID = -1 )
	{	
		base.OnEnter( previousStateID );

		// Both exits below go back to this recorded state.
		m_partnerAI.BeaconExitState = previousStateID;

        m_animCtrl.SetAnimFlag( "Jump", false );
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        m_partnerAI.StopMoving();
                        
		if ( m_partnerAI.ActiveBeacon == null )
		{
			m_partnerAI.GotoState( m_partnerAI.BeaconExitState );
  		}
  		else
		{			
			if ( m_partnerAI.ActiveBeacon.m_playAnimation )
			{
		        m_animCtrl.SetAnimInteger("WaitStyle", m_partnerAI.AIWaitStyle);						
								
				// Hunker wins when the beacon asks for it or the player character is already
				// hunkering. The two flags are exclusive, and both stay off unless input comes
				// from the AI.
				bool hunker = m_partnerAI.ActiveBeacon.ShouldHunker || m_partnerAI.PartnerAnimCtrl.IsHunkeringDown;
				m_animCtrl.SetAnimFlag( "Wait", m_animCtrl.InputProxy.IsAI() && !hunker );
				m_animCtrl.SetAnimFlag( "Hunker", m_animCtrl.InputProxy.IsAI() && hunker);
			}

            if (m_partnerAI.ActiveBeacon.GreenLight)
            {
                m_partnerAI.ActiveBeacon = null;
                m_partnerAI.GotoState(m_partnerAI.BeaconExitState);
            }
		}
    }

    public override void OnExit()
	{
 		base.OnExit();
 
 		// Both flags are cleared so neither pose outlasts the state.
 		m_animCtrl.SetAnimFlag( "Wait", false );
 		m_animCtrl.SetAnimFlag( "Hunker", false );
	}
}
