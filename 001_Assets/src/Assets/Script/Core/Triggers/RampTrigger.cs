/*
 * Base for triggers that drive a blended value by how far the triggering object has crossed the
 * collider along one axis. Enter, stay and exit compute a traversal fraction and pass it to the
 * subclass's SetRamp. A static field records the ramp most recently entered, shared by every ramp
 * trigger. Only that ramp responds to Reset(Transform), which snaps it to 0 or 1 depending on
 * which side of the collider the object is.
 */
using UnityEngine;

public abstract class RampTrigger : TriggerBase
{
    /// <summary>
    /// This is static, so entering any RampTrigger subclass replaces it for all of them.
    /// </summary>
    protected static RampTrigger m_previousTrigger;

    public Axis m_axis;
    public bool m_reverseDirection;

    protected override void OnTriggerEnter(Collider collider)
    {
        base.OnTriggerEnter(collider);

        if (m_skippedActor)
        {
            return;
        }

        // This is set only on entry, before the first SetRamp, and is never cleared here.
        m_previousTrigger = this;

        float travPercentage = GetTraversalPercentage();
        SetRamp(travPercentage);
    }

    protected override void OnTriggerStay(Collider collider)
    {
        base.OnTriggerStay(collider);
        if (m_skippedActor)
        {
            return;
        }

        float travPercentage = GetTraversalPercentage();
        SetRamp(travPercentage);
    }

    protected override void OnTriggerExit(Collider collider)
    {
        base.OnTriggerExit(collider);

        if (m_skippedActor)
        {
            return;
        }

        float travPercentage = GetTraversalPercentage();

        // On exit, any fraction below 0.95 snaps to 0, while 0.95 or more keeps its value; an exit
        // at 0.97 calls SetRamp(0.97).
        if (travPercentage < 0.95)
        {
            travPercentage = 0.0f;
        }

        SetRamp(travPercentage);
    }

    public override float GetTraversalPercentage()
    {
        // This method reads gameObject.collider, while Reset(Transform) reads m_collider.
        if (m_currentTriggeringObj == null || gameObject.collider == null)
        {
            return 0.0f;
        }

        float min = 0.0f; 
        float max = 0.0f;
        float pos = 0.0f;

        switch (m_axis)
        {
            case TriggerBase.Axis.X:
                min = gameObject.collider.bounds.min.x;
                max = gameObject.collider.bounds.max.x;
                pos = m_currentTriggeringObj.position.x;
                break;
            case TriggerBase.Axis.Y:
                min = gameObject.collider.bounds.min.y;
                max = gameObject.collider.bounds.max.y;
                pos = m_currentTriggeringObj.position.y;
                break;
            case TriggerBase.Axis.Z:
                min = gameObject.collider.bounds.min.z;
                max = gameObject.collider.bounds.max.z;
                pos = m_currentTriggeringObj.position.z;
                break;
        }

        float travDist = 0.0f;

        if (m_reverseDirection)
        {
            // The reverse formula simplifies to (max - pos)/(max - min), and the forward one to
            // (pos - min)/(max - min). With min 10, max 14 and pos 11, forward gives 0.25 and
            // reverse gives 0.75. Results are not clamped, so positions outside the bounds give
            // values below 0 or above 1.
            travDist = (max - min - (pos - min)) / (max - min);
        }
        else
        {
            travDist = 1.0f - (max - min - (pos - min)) / (max - min);
        }
        return travDist;
    }

    public abstract void SetRamp(float lerp);

    public void Reset(Transform triggeringObject) //Can't reset on lost trigger due to fading in and out from other ramps            
    {
        if (m_previousTrigger != this)
        {
            return;
        }

        if (triggeringObject == null)
        {
            return;
        }

        if (m_collider == null)
        {
            return;
        }

        float lerp = 0.0f;

        switch (m_axis)
        {
            case TriggerBase.Axis.X:
                // A position at or past the min edge counts as fully crossed (1), and anything
                // before it counts as 0; m_reverseDirection then flips the value.
                lerp = triggeringObject.position.x < m_collider.bounds.min.x ? 0 : 1;
                break;
            case TriggerBase.Axis.Y:
                lerp = triggeringObject.position.y < m_collider.bounds.min.y ? 0 : 1;
                break;
            case TriggerBase.Axis.Z:
                lerp = triggeringObject.position.z < m_collider.bounds.min.z ? 0 : 1;
                break;
        }

        SetRamp(m_reverseDirection ? 1.0f - lerp : lerp);
    }
}
