/*
 * Makes the fox boy swim ahead of its partner in the chase direction, toward a point
 * m_maxChaseLeadDistance ahead along x and hovering above the partner. ChaseMaxExtentReached works
 * as a latch: it is set when the horizontal gap reaches 90% of the lead distance, and cleared once
 * the fox boy is within m_chaseResumeDistance of the partner or has dropped behind it. Entering
 * clamps speed and turns ChaseMode on; exiting turns ChaseMode off.
 */
using UnityEngine;

public class FoxBoyAIChasedState : PartnerAIState
{
    protected FoxBoyCompanionAI m_companionAI;
    protected FoxBoyAnimController m_foxBoyAnimCtrl;

    public FoxBoyAIChasedState(int stateId, GameObject obj) : 
        base(stateId, obj)
    {
        m_companionAI = m_partnerAI as FoxBoyCompanionAI;
        m_foxBoyAnimCtrl = m_animCtrl as FoxBoyAnimController;
    }

    public override void OnEnter(int previousStateID = -1)
    {
        base.OnEnter(previousStateID);
        m_companionAI.ClampSpeed = 1f;
        m_companionAI.ChaseMode = true;
        m_companionAI.ChaseMaxExtentReached = false;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // A unit x direction: +1 when the chase is forward, -1 otherwise.
        Vector3 newDest = Vector3.right * (m_companionAI.ChaseIsForward ? 1.0f : -1.0f);
        Vector3 followPos = m_companionAI.Partner.transform.position + 
                            m_companionAI.m_maxChaseLeadDistance * newDest + 
                            Vector3.up * m_companionAI.m_hoverAbovePartnerDistance;
        
        // If we're at max dist, we want to check to see if we're close enough to Player to resume following
        if (m_companionAI.ChaseMaxExtentReached)
        {
            if (Mathf.Abs(m_companionAI.transform.position.x - m_companionAI.Partner.transform.position.x) < m_companionAI.m_chaseResumeDistance ||
                (m_companionAI.ChaseIsForward && m_companionAI.transform.position.x < m_companionAI.Partner.transform.position.x) ||
                (!m_companionAI.ChaseIsForward && m_companionAI.transform.position.x > m_companionAI.Partner.transform.position.x))
            {
                m_companionAI.ChaseMaxExtentReached = false;
            }
        }
        else // Ohterwise, see if we've reached max dist
        {
            // Example: with a lead distance of 10, the latch sets once the horizontal gap is at
            // least 9.
            m_companionAI.ChaseMaxExtentReached = Mathf.Abs(m_companionAI.transform.position.x - m_companionAI.Partner.transform.position.x) >= m_companionAI.m_maxChaseLeadDistance*0.9f;
        }

        // If we haven't made it to max dist yet, and we're not at the right place yet, go there
        if (!m_companionAI.ChaseMaxExtentReached &&
            (m_companionAI.CurrentDestination == Vector3.zero ||
             (m_companionAI.ChaseIsForward && followPos.x > (m_companionAI.transform.position.x + 0.1f)) ||
             (!m_companionAI.ChaseIsForward && followPos.x < (m_companionAI.transform.position.x - 0.1f))))
        {
            // Nearby waypoints are cached once for this target, and the flag stays off until
            // something else sets it again.
            if (m_companionAI.ShouldCachePathPoints)
            {
                m_companionAI.CacheNearbyWaypoints(followPos);
                m_companionAI.ShouldCachePathPoints = false;
            }

            m_companionAI.MoveToSwimPoint(followPos);

            if (m_companionAI.ShouldSwimBurst(followPos))
            {
                m_companionAI.OnSwimBurst();
            }
        }
        // Runs every frame, even when no new move was issued.
        m_companionAI.UpdateSwimDestination();
    }

    public override void OnExit()
    {
        base.OnExit();
        m_companionAI.ChaseMode = false;
    }
}
