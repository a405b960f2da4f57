/*
 * Keeps the fox boy trailing its partner. Each update targets a point PartnerTrailDistance along x
 * in FollowingDirection, hovering above the partner. The fox boy moves there when following is
 * allowed and the partner is beyond that horizontal distance or the vertical hover distance;
 * otherwise it stops. Entering the state stops any motion in progress.
 */
using UnityEngine;

public class FoxBoyAIFollowState : PartnerAIState
{
    protected FoxBoyCompanionAI m_companionAI;
    protected FoxBoyAnimController m_foxBoyAnimCtrl;

    public FoxBoyAIFollowState(int stateId, GameObject obj) : 
        base(stateId, obj)
    {
        m_companionAI = m_partnerAI as FoxBoyCompanionAI;
        m_foxBoyAnimCtrl = m_animCtrl as FoxBoyAnimController;
    }

    public override void OnEnter(int previousStateID = -1)
    {
        base.OnEnter(previousStateID);
        m_companionAI.StopMoving();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        float activationDistance = m_companionAI.PartnerTrailDistance;
        Vector3 followPos = m_companionAI.Partner.transform.position + 
                            Vector3.right * activationDistance * m_companionAI.FollowingDirection +
                            Vector3.up * m_companionAI.m_hoverAbovePartnerDistance;
                            
        if (m_companionAI.ShouldFollowPartner &&
            (m_companionAI.HorizontalDistanceToPartner > activationDistance ||
             m_companionAI.VerticalDistanceToPartner > m_companionAI.m_hoverAbovePartnerDistance))
        {
            // A zero vector from CheckDestinationValidity marks an unusable target, so the fox boy
            // stops instead of moving.
            Vector3 dest = m_companionAI.CheckDestinationValidity(followPos);
            if (dest == Vector3.zero)
            {
                m_companionAI.StopMoving();
            }
            else
            {
                // Waypoints near the target are cached once, and the flag is cleared.
                if (m_companionAI.ShouldCachePathPoints)
                {
                    m_companionAI.CacheNearbyWaypoints(dest);
                    m_companionAI.ShouldCachePathPoints = false;
                }
                
                m_companionAI.MoveToSwimPoint(dest);

                // A swim burst is triggered when ShouldSwimBurst approves it for this destination.
                if (m_companionAI.ShouldSwimBurst(dest))
                {
                    m_companionAI.OnSwimBurst();
                }
            }
        }
        else
        {
            m_companionAI.StopMoving();
        }
        m_companionAI.UpdateSwimDestination();
    }
}
