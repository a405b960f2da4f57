using UnityEngine;

/// <summary>
/// Registered with LookAtPointSystem. In one-shot mode it completes once the percentage has passed
/// the threshold and a tested point is later outside it.
/// </summary>
public class LookAtPoint : PointOfInterestBase
{
    public CESSubjectType           m_exclusiveToActorType;
    public Transform                m_otherExclusiveToActor;
    public bool                     m_oneShot;
    public float                    m_oneShotThreshold = 0.5f;

    private bool                    m_hitThreshold;
    private bool                    m_completed;

    private LookAtPointSystem       m_lookAtSystem;

    private void 
    Reset()
    {
        m_innerColor = Color.cyan;
        m_outerColor = Color.green;
    }

    protected override void 
    Start()
    {
        // Without the system the point stays unregistered.
        m_lookAtSystem = Game.Acquire<LookAtPointSystem>();

        if(m_lookAtSystem == null)
        {
            return;
        }

        m_lookAtSystem.RegisterPoint(this);
    }

    private void 
    OnDestroy()
    {
        LookAtPointSystem lApt = Game.Acquire<LookAtPointSystem>();

        if(lApt != null)
        {
            lApt.UnregisterPoint(this);
        }
    }

    public bool
    IsCompleted
    {
        get
        {
            return m_completed;
        }
    }

    /// <param name="referencePoint">Reference position in space to check against</param>
    /// <returns>A value 0-1 proportionate to distance between cached reference point and this POI</returns>
    public override float GetPercentage(Vector3 referencePoint)
    {
        float resultVal = base.GetPercentage(referencePoint);

        // The flag latches: with the default 0.5, one reading of 0.6 sets it, and later lower
        // readings don't clear it.
        if(m_oneShot && resultVal > m_oneShotThreshold)
        {
            m_hitThreshold = true;
        }

        return resultVal;
    }

    /// <summary>
    /// Assuming the centroid of the object should be checking for intersection, this method 
    /// will tell us if we could no longer see the POI
    /// </summary>
    /// <param name="point">Object's position</param>
    /// <returns>True if point is no longer inside the PoI AND Threshold has been met</returns>
    public override bool
    IsPointIntersecting(Vector3 point)
    {
        bool isIntersecting = base.IsPointIntersecting(point);

        // Completion requires the threshold first and never resets.
        if(!isIntersecting && m_hitThreshold)
        {
            m_completed = true;
        }

        return isIntersecting;
    }


    /// <summary>
    /// Check to see if the PoI is applicable to the calculation
    /// </summary>
    /// <param name="obj">The GameObject that we want to check the PoI against</param>
    /// <returns>True if the object passed in can perform the test</returns>
    public bool 
    IsApplicable(GameObject obj)
    {
        // Girl or Companion exclusivity matches only that player's object. Otherwise an optional
        // transform restricts it, and with none every object applies.
        if(m_exclusiveToActorType == CESSubjectType.Girl)
        {
            return (obj == PlayerManager.GetPlayer(ActorType.Girl));
        }
        else if(m_exclusiveToActorType == CESSubjectType.Companion)
        {
            return (obj == PlayerManager.GetPlayer(ActorType.Companion));
        }

        if(m_otherExclusiveToActor == null)
        {
            return true;
        }

        return (obj == m_otherExclusiveToActor.gameObject);
    }

    /// <summary>
    /// For Deving purposes
    /// </summary>
    protected override void
    OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.DrawIcon(GetFocusPosition(), "icons_poi_look");
    }
}
