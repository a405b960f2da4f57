using UnityEngine;

/// <summary>
/// Trailer Assist Trigger moves object towards and along a path.
/// 
/// Why is this a separate script instead of part of the already existing Pick-up Trigger / Trailer Trigger?
/// Because... mucking about with these made it clear that we need a separation of duties.
/// </summary>
public class TrailerAssistTrigger : TriggerBase
{	
    public PathGuide m_pathGuide;
    public float m_magnetStrength = 3.0f;   // how powerful is the magnet strength towards the starting point.
    public float m_taperDistance = 1.0f;    // how close do objects have to be to reach full magnet strength.  Strength tapers off up to that point.

    void Reset()
    {
        m_shape = TriggerBase.TriggerShape.Box;
        m_triggerColor = new Color(0.1f, 0.7f, 0.4f, 0.4f);
    }

    // prep the trigger for use.
    public override void SetupNewTrigger()
    {
        base.SetupNewTrigger();

		GameObject bzc = new GameObject("MagnetizedSpline");
		bzc.transform.parent = transform;
		bzc.transform.localPosition = Vector3.zero;

		BezierCurve curve = bzc.AddComponent<BezierCurve>();
        curve.scale = 2.0f;
		curve.AddSegment();

		PathGuide guide = bzc.AddComponent<PathGuide>();
		guide.SetSpline(curve);

		m_pathGuide = guide;
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);

		if(m_skippedActor)
		{
			return;
		}

        ObjectTrailer trailer = m_currentTriggeringObj.GetComponent<ObjectTrailer>();
        if (trailer == null)
        {
            return;
        }

        PathController controller = trailer.GetComponent<PathController>();
        if (controller == null)
        {
            Logging.LogWarning("Trailer Assist Trigger subjects require Path Controllers");
            return;
        }

        // Set on every stay frame and before the spline check, so the controller uses this guide
        // even when it has no spline.
        controller.pathGuide = m_pathGuide;

        if (m_pathGuide.GetSpline() == null) return;

        Vector3 splineStart = m_pathGuide.GetSpline().startPoint;
        Vector3 splineEnd = m_pathGuide.GetSpline().endPoint;

        // Squared distances avoid square roots and are compared against the squared taper
        // distance.
        float distToStart = Vector3.SqrMagnitude(trailer.transform.position - splineStart);
        float distToEnd = Vector3.SqrMagnitude(trailer.transform.position - splineEnd);

        float taperDistSq = MathUtils.Square(m_taperDistance);
        // A zero taper gives full strength everywhere and avoids dividing by zero.
        if (taperDistSq > 0.0f)
        {
            if (distToStart < taperDistSq || distToEnd < taperDistSq)
            {
                var start = distToStart < distToEnd;
                var distSq = start ? distToStart : distToEnd;
                // Scales with the squared distance to the nearer endpoint. Example: strength 3,
                // taper 1, distance 0.5 gives 3 * 0.25 / 1 = 0.75. Speed is 0 at an endpoint.
                controller.speed = (m_magnetStrength * distSq) / taperDistSq;
            }
            else
            {
                controller.speed = m_magnetStrength;
            }
        }
        else
        {
            controller.speed = m_magnetStrength;
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

		if(m_skippedActor)
		{
			return;
		}

        ObjectTrailer trailer = m_currentTriggeringObj.GetComponent<ObjectTrailer>();
        if(trailer == null)
        {
            return;
        }

        PathController controller = trailer.GetComponent<PathController>();
        if (controller == null)
        {
            Logging.LogWarning("Trailer Assist Trigger subjects require Path Controllers");
            return;
        }

        // Only the guide is cleared, and the controller keeps the last speed set.
        controller.pathGuide = null;
    }
}
