/*
 * Base for partner states run through BaseAIAutomatonState. Entering locks the base AI's state
 * machine. While swimming, an update runs the partner AI's submerge and swim-destination steps
 * instead of the base update. Exiting turns off automaton player switching.
 */
using UnityEngine;

/**
 * Base class for partner AI states.
 */
public class PartnerAIAutomatonState : BaseAIAutomatonState
{
	protected PartnerAI m_partnerAI;

	public PartnerAIAutomatonState( int stateId, GameObject obj ) : base( stateId, obj )
	{
        m_partnerAI = m_baseAI as PartnerAI;
	}

	public override void OnEnter( int previousStateID = -1 )
	{				
		base.OnEnter( previousStateID );        
	
		m_baseAI.LockFSM = true;
	}	

	public override void OnUpdate()
	{
		if (m_animCtrl.IsSwimming)
		{
			m_partnerAI.SimpleSubmergeIfNeeded();
			m_partnerAI.UpdateSwimDestination();
		}
        else
        {
        	base.OnUpdate();
        }
	}

	public override void OnExit()
	{
		base.OnExit();
		
		m_partnerAI.AllowAutomatonPlayerSwitching = false;
	}
}
