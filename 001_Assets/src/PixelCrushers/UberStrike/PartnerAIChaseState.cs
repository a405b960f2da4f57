/*
 * Runs the partner ahead of the player along the x axis at full clamped speed. It aims at a point
 * m_maxChaseLeadDistance beyond the player in the ChaseIsForward direction.
 */
using UnityEngine;

/**
 * Runs ahead of the player, up to a maximum lead distance.
 */
public class PartnerAIChaseState : PartnerAIState
{
	public PartnerAIChaseState( int stateId, GameObject obj ) : base( stateId, obj )
	{
	}
	
	public override void OnEnter( int previousStateID = -1 )
	{
		base.OnEnter( previousStateID );
		m_partnerAI.ClampSpeed = 1.0f; // Running
		m_partnerAI.ChaseMode = true;
		m_partnerAI.ChaseMaxExtentReached = false;
	}
	
	public override void OnUpdate()
	{
		base.OnUpdate();

        Vector3 moveDirection = Vector3.right * (m_partnerAI.ChaseIsForward ? 1 : -1);

		// Go forward chase max distance away.
        Vector3 targetPos = m_partnerAI.Partner.transform.position + m_partnerAI.m_maxChaseLeadDistance * moveDirection;

		// ChaseMaxExtentReached has hysteresis. It is set once the x gap reaches 90% of the max
		// lead, so a lead of 10 sets it at a gap of 9. It clears only when the gap drops under
		// m_chaseResumeDistance or the player passes the partner in the chase direction.
		if (m_partnerAI.ChaseMaxExtentReached )
        {
			if ( Mathf.Abs( this.m_partnerAI.transform.position.x - m_partnerAI.Partner.transform.position.x ) < m_partnerAI.m_chaseResumeDistance || 
				( m_partnerAI.ChaseIsForward && this.m_partnerAI.transform.position.x < m_partnerAI.Partner.transform.position.x ) || 
				(!m_partnerAI.ChaseIsForward && this.m_partnerAI.transform.position.x > m_partnerAI.Partner.transform.position.x ))
			{
	   			m_partnerAI.ChaseMaxExtentReached = false;
			}
		}
		else
        {
			m_partnerAI.ChaseMaxExtentReached = Mathf.Abs( this.m_partnerAI.transform.position.x - m_partnerAI.Partner.transform.position.x ) >= m_partnerAI.m_maxChaseLeadDistance * 0.9f;
		}

        // A new move is issued only when not at the extent and either no destination is set
        // (Vector3.zero) or the target lies more than 0.1 further along the chase direction. While
        // jumping, a point 0.1 ahead along the facing keeps movement going.
        if (!m_partnerAI.ChaseMaxExtentReached && (m_partnerAI.CurrentDestination == Vector3.zero || 
            (m_partnerAI.ChaseIsForward && targetPos.x > this.m_partnerAI.transform.position.x + 0.1f) ||
            (!m_partnerAI.ChaseIsForward && targetPos.x < this.m_partnerAI.transform.position.x - 0.1f)))
        {
            m_partnerAI.MoveToPoint(targetPos, false);
        }
        else if (m_animCtrl.IsJumping)
        {
            m_partnerAI.MoveToPoint(this.m_partnerAI.transform.position + this.m_partnerAI.transform.forward * 0.1f, false);
        }

        if (m_partnerAI.IsChaseDestinationReached())
        {
            m_partnerAI.StopMoving();
        }
        else
        {
            m_partnerAI.UpdateDestination();
        }
	}

    public override void OnExit()
	{
		base.OnExit();

        // ClampSpeed set on entry is left as it is here.
        m_partnerAI.ChaseMode = false;
	}
}
