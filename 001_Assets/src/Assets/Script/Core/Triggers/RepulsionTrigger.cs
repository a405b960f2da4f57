/*
 * Computes a push direction away from a contour made of child transforms. A character inside sets
 * this trigger as its ActiveRepulsionTrigger. GetRepelVector sorts the contour points by distance
 * to a position and takes the nearest two. It returns the perpendicular of their segment in the XY
 * plane, flipped to face the configured side. Velocity then reports the larger smoothed velocity
 * of those same two points, so it depends on GetRepelVector having filled m_sortContours. Both
 * rely on Start having built m_contourVelocities.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Orders transforms by squared distance to the reference point, nearest first; comparing squares
/// gives the same order without a square root.
/// </summary>
public class ContourPointSorter : IComparer<Transform>
{
    private Vector3 m_refPoint;
    public ContourPointSorter(Vector3 refPoint)
    {
        m_refPoint = refPoint;
    }

    public int Compare(Transform a, Transform b)
    {
        float distToA = Vector3.SqrMagnitude(a.position - m_refPoint);
        float distToB = Vector3.SqrMagnitude(b.position - m_refPoint);

        if (distToA > distToB)
        {
            return 1;
        }
        else if (distToA < distToB)
        {
            return -1;
        }

        return 0;
    }
}

public class RepulsionTrigger : TriggerBase
{
    public enum RepelDirection
    {
        Horizontal,
        Vertical
    }

    public RepelDirection m_repelDirection = RepelDirection.Vertical;
    public bool m_repelPositive = false;
    public List<Transform> m_contourPoints = new List<Transform>();

    /// <summary>
    /// This is rebuilt on each GetRepelVector call and stays null until the first one; Velocity
    /// reads its first two entries.
    /// </summary>
    private List<Transform> m_sortContours = null;
    private Dictionary<Transform, VelocityAggregate> m_contourVelocities = null;

    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(1.0f, 0.3f, 0.4f, 0.6f);
    }

    public override void SetupNewTrigger()
    {
        base.SetupNewTrigger();

        GameObject c1 = new GameObject("Contour1");
        c1.transform.parent = transform;
        c1.transform.localPosition = Vector3.zero;
        c1.AddComponent<VelocityAggregate>();
        m_contourPoints.Add(c1.transform);

        GameObject c2 = new GameObject("Contour2");
        c2.transform.parent = transform;
        c2.transform.localPosition = new Vector3(1f, 0f, 0f);
        c2.AddComponent<VelocityAggregate>();
        m_contourPoints.Add(c2.transform);
    }

    protected override void Start()
    {
        base.Start();

        m_contourVelocities = new Dictionary<Transform, VelocityAggregate>();

        for (int i = 0; i < m_contourPoints.Count; i++)
        {
            Transform vTran = m_contourPoints[i];
            VelocityAggregate vel = vTran.GetComponent<VelocityAggregate>();

            if (vel != null)
            {
                m_contourVelocities.Add(vTran, vel);
            }
            else
            {
                // A point without a VelocityAggregate gets one, so every listed point has a
                // dictionary entry. Dictionary.Add throws if the same transform appears twice in
                // the list.
                m_contourVelocities.Add(vTran, vTran.gameObject.AddComponent<VelocityAggregate>());
            }
        }
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);
        if (m_skippedActor)
        {
            return;
        }
        CharacterAnimBase animBase = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();

        if (animBase)
        {
            animBase.ActiveRepulsionTrigger = this;
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (m_skippedActor)
        {
            return;
        }
        CharacterAnimBase animBase = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();

        if (animBase)
        {
            animBase.ActiveRepulsionTrigger = null;
        }
    }

    public Vector3 GetRepelVector(Vector3 subjectPos)
    {
        if (m_contourPoints.Count < 2)
        {
            return Vector3.zero;
        }

        // A fresh copy is sorted, so m_contourPoints keeps its order for the gizmo line.
        m_sortContours = new List<Transform>(m_contourPoints);
        m_sortContours.Sort(new ContourPointSorter(subjectPos));

        Vector3 diff = m_sortContours[0].position - m_sortContours[1].position;
        // Crossing with forward gives the in-plane perpendicular. For diff (1,0,0) the result is
        // (0,-1,0); with Vertical and m_repelPositive true, positiveY is false, so (0,1,0) is
        // returned.
        Vector3 result = Vector3.Cross(diff.normalized, Vector3.forward);
        result.Normalize();

        // For a vertical segment the y component is zero and positiveY is false. In Vertical mode
        // the sign then depends only on m_repelPositive.
        bool positiveY = result.y > 0.0f;
        bool positiveX = result.x > 0.0f;

        if (m_repelDirection == RepelDirection.Vertical)
        {
            //Is up facing away from plane?
            if (positiveY == m_repelPositive)
            {
                return result;
            }

            return -result;
        }

        if (positiveX == m_repelPositive)
        {
            return result;
        }
        
        return -result;
    }

    public Vector3 Velocity
    {
        get
        {
            Vector3 c1Vol = m_contourVelocities[m_sortContours[0]].GetSmoothedVelocity();
            Vector3 c2Vol = m_contourVelocities[m_sortContours[1]].GetSmoothedVelocity();


            // The larger of the two is chosen by squared magnitude, and ties return the second
            // point's velocity.
            if (c1Vol.sqrMagnitude > c2Vol.sqrMagnitude)
            {
                return c1Vol;
            }

            return c2Vol;
        }
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.color = Color.white;

        Vector3 lastPoint = Vector3.zero;
        // Points are drawn and joined in list order, not in the distance-sorted order.
        for (int i = 0; i < m_contourPoints.Count; i++)
        {
            Transform point = m_contourPoints[i];
            Gizmos.DrawSphere(point.position, 0.15f);

            if (i > 0)
            {
                Gizmos.DrawLine(point.position, lastPoint);
            }

            lastPoint = point.position;
        }
    }
}
