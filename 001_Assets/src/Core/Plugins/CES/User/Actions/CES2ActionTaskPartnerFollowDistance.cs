/*
 * Sets a partner AI's trail and idle follow distances, which published values may override through
 * two subscriptions. Init finds the player's PartnerAI and records the configured distances as the
 * originals. DoWork pulls subscriptions, applies both distances, and completes at once only if no
 * subscription callback has run. Otherwise the action stays active, and DoUpdate keeps pulling and
 * reapplying the values until OnInterrupt completes it.
 */
using UnityEngine;

public class CES2ActionTaskPartnerFollowDistance : CESActionTask
{
    public float m_companionFollowDistance = 1.0f;
    public float m_companionFollowIdleDistance = 1.0f;
    /// <summary>
    /// These originals are captured in Init, and only when a subject was found. They are passed to
    /// UpdateSubscriptionValue as the original values.
    /// </summary>
    public float m_originalTrailDist = 0.0f;
    public float m_originalIdleDist = 0.0f;
    /// <summary>
    /// Either callback sets this, and nothing in this class clears it, so once any subscribed value
    /// has arrived DoWork no longer self-completes.
    /// </summary>
    public bool  m_subscribing = false;



    PartnerAI m_theSubject = null;

    public override ActionTaskType GetTaskType() { return ActionTaskType.PartnerFollowDistance; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_follow_distance.png"; }
    public static string GetCategorizedType()
    {
        return (CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.PartnerFollowDistance));
    }

    public override void MapSubscriptions()
    {
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Trail Distance", UpdateDistance));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Idle Distance", UpdateIdleDistance));
    }
    
    public void UpdateDistance(float theValue, PublisherUpdateMethod method)
    { 
        m_parent.UpdateSubscriptionValue(ref m_companionFollowDistance, m_originalTrailDist, theValue, method);
        m_subscribing = true;
    }
    public void UpdateIdleDistance(float theValue, PublisherUpdateMethod method)
    { 
        m_parent.UpdateSubscriptionValue(ref m_companionFollowIdleDistance, m_originalIdleDist, theValue, method);
        m_subscribing = true;
    }


    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType != CESSubjectType.Other)
        {
            GameObject gameObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (gameObj)
            {
                m_theSubject = gameObj.GetComponent<PartnerAI>();
            }
        }
        if (m_theSubject != null)
        {
            m_originalTrailDist = m_companionFollowDistance;
            m_originalIdleDist = m_companionFollowIdleDistance;
        }
    }
    
    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskPartnerFollowDistance.DoWork");

        // Subscriptions are pulled before the distances are applied and before the completion
        // check, so published values are used and m_subscribing is current.
        m_parent.UpdateSubscriptions();

        if (m_theSubject != null)
        {
            m_theSubject.SetTrailDistance(m_companionFollowDistance);
            m_theSubject.SetTrailIdleDistance(m_companionFollowIdleDistance);
        }

        if (!m_subscribing)
        {
            m_parent.ActionCompleted = true;
        }
        DebugTools.EndProfile();
    }

    public override void DoUpdate()
    {
        DebugTools.BeginProfile("CES2ActionTaskPartnerFollowDistance.DoUpdate");

        base.DoUpdate();
        // Values are reapplied on every update so that subscription changes reach the partner
        // while the action stays active.
        m_parent.UpdateSubscriptions();

        if (m_theSubject != null)
        {
            m_theSubject.SetTrailDistance(m_companionFollowDistance);
            m_theSubject.SetTrailIdleDistance(m_companionFollowIdleDistance);            
        }
        DebugTools.EndProfile();
    }

    public override void OnInterrupt()
    {
        base.OnInterrupt();
        // For a run that has received subscriptions, this is the only place in the class that
        // marks the action completed.
        m_parent.ActionCompleted = true;
    }
}
