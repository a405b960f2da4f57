/*
 * Keeps the partner inside a band of m_tightFollowDistance on either side of the player's x.
 * Outside the band it moves to the nearer edge; inside it only matches the player's orientation.
 */
using UnityEngine;

/**
 * Tightly follows around the player so the player can't touch him.
 */
public class PlayerAITightFollowState : PartnerAIState
{    
	public PlayerAITightFollowState( int stateId, GameObject obj ) : base( stateId, obj )
	{		
	}
	
	public override void OnEnter( int previousStateID = -1 )
	{
		base.OnEnter( previousStateID );
		m_partnerAI.ClampSpeed = 1.0f;
	}

    public override void OnUpdate()
    {
        base.OnUpdate();

        float targetDist = m_partnerAI.m_tightFollowDistance;
        Vector3 leftPosition = (m_partnerAI.Partner.transform.position + Vector3.right * targetDist);
        Vector3 rightPosition = (m_partnerAI.Partner.transform.position - Vector3.right * targetDist);

        // leftPosition is the +x edge and rightPosition the -x edge. With the player at x 0,
        // distance 1 and the partner at x 3, the +x edge is 2 away against 4, so it is chosen.
        Vector3 closestPosition = Mathf.Abs(leftPosition.x - m_partnerAI.transform.position.x) < Mathf.Abs(rightPosition.x - m_partnerAI.transform.position.x) ? leftPosition : rightPosition;

        if (m_partnerAI.transform.position.x < rightPosition.x || m_partnerAI.transform.position.x > leftPosition.x)
        {
            m_partnerAI.MoveToPoint(closestPosition, false);
            // Orientation is matched only when UpdateDestination returns true.
            if (m_partnerAI.UpdateDestination())
            {
                m_partnerAI.OrientWithPartner();
            }
        }
        else
        {
            m_partnerAI.OrientWithPartner();
        }
    }

    public override void OnReachedDestination( bool arriving )
	{
		if ( arriving )
		{
			m_partnerAI.StopMoving();
		}
	}
}
