/*
 * Holds the partner in place with its wait animation. Entry clears the jump flag, each update
 * stops movement and sets the wait style and the Wait flag (only for AI input), and exit clears
 * Wait.
 */
using UnityEngine;

public class PartnerAIWaitState : PartnerAIState
{	
	public PartnerAIWaitState( int stateId, GameObject obj ) : base( stateId, obj )
	{
	}
	
	public override void OnEnter( int previousStateID = -1 )
	{	
		base.OnEnter( previousStateID );

        m_animCtrl.SetAnimFlag( "Jump", false );
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        m_partnerAI.StopMoving();

        m_animCtrl.SetAnimInteger("WaitStyle", m_partnerAI.AIWaitStyle);
        m_animCtrl.SetAnimFlag("Wait", m_animCtrl.InputProxy.IsAI());
    }

    public override void OnExit()
	{
 		base.OnExit();
 
 		m_animCtrl.SetAnimFlag( "Wait", false );
	}
}
