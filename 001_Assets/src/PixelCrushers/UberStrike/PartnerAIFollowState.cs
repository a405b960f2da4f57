/*
 * Keeps the partner trailing the player by PartnerTrailDistance along x. When close enough or when
 * following is off, it stops and faces the player. Once it arrives beside a stationary player, it
 * resets destinations.
 */
using UnityEngine;

/**
 * Follows the partner around.
 */
public class PartnerAIFollowState : PartnerAIState
{
	public PartnerAIFollowState( int stateId, GameObject obj ) : base( stateId, obj )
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

        float targetDist = m_partnerAI.PartnerTrailDistance;

        if (m_partnerAI.ShouldFollowPartner && m_partnerAI.HorizontalDistanceToPartner > targetDist)
        {
            // FollowingDirection picks the side: a player at x 5 with trail 2 and direction -1
            // gives a target at x 3.
            Vector3 targetLocation = (m_partnerAI.Partner.transform.position + Vector3.right * targetDist * m_partnerAI.FollowingDirection);
            m_partnerAI.MoveToPoint(targetLocation, false);
        }
        else
        {
            m_partnerAI.StopMoving();
            m_partnerAI.FacePartnerIfNeeded();
        }

        m_partnerAI.UpdateDestination();
    }

    public override void OnReachedDestination(bool arriving)
    {
        if (arriving && !m_partnerAI.PartnerIsMoving)
        {
            // Do this area's behavior for a while before updating destination again.
            m_partnerAI.ResetDestinations();
            m_partnerAI.StationaryFaceCurrentTarget();
        }
    }
}
