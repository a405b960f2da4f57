/*
 * Defines a zone around this transform, either a sphere or a vertical cylinder, and reports
 * whether a point lies inside its outer radius and how strongly it is influenced, through a curve
 * over normalized distance. The inner radius is used only in the gizmos here.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

public class PointOfInterestBase : MonoBehaviour
{
    public bool         m_horizontalDistance = false;
    public bool         m_horizontalUseAlternateHeight = false;
    public Transform    m_focusObject;
    public float        m_innerRadius = 1f;
    /// <summary>
    /// Edge of the zone for both tests, and the distance that maps to 0 in GetPercentage.
    /// </summary>
    public float        m_outerRadius = 5f;
    public float        m_alternateHeight = 5f;
    /// <summary>
    /// The default curve is the identity line from 0 to 1.
    /// </summary>
    public AnimationCurve m_lerpCurve = new AnimationCurve( new Keyframe(0f,0f), 
                                                            new Keyframe(1f,1f) );
    public Color m_innerColor = Color.blue;
    public Color m_outerColor = Color.red;

    protected virtual void Start()
    {}

    public virtual bool IsPointIntersecting(Vector3 point)
    {
        if( m_horizontalDistance )
        {
            // 'm_alternateHeight' determins the maximum vertical distance between two points
            // that can be considered to be intersecting if horizontal distance is applied
            float zDist = Mathf.Abs(point.y - this.transform.position.y);
            // The vertical limit defaults to the outer radius, so each half of the cylinder is as
            // tall as its radius.
            float testH = m_outerRadius;
            if( m_horizontalUseAlternateHeight )
                testH = m_alternateHeight;
            
            if( zDist > testH )
                return false;

            // A point is inside when it is within the vertical limit and within the outer radius
            // horizontally.
            return MathUtils.VectorUtils.HorizontalDistance( point, this.transform.position ) <= m_outerRadius;
        }

        // Without horizontal mode the zone is a sphere of the outer radius.
        return MathUtils.IntersectionTest.CheckPointInBoundingSphere( point, transform.position, m_outerRadius );
    }

    public Vector3 GetFocusPosition()
    {
        if( m_focusObject != null )
            return m_focusObject.position;

        return transform.position;
    }   

    public virtual float GetPercentage( Vector3 referencePoint )
    {
        Vector3 dist = transform.position - referencePoint;
        float calcDistance  = 0f;

        if( m_horizontalDistance )
        {
            calcDistance = MathUtils.VectorUtils.HorizontalDistance( referencePoint, this.transform.position );
        }
        else
        {
            calcDistance = dist.magnitude;
        }

        // Distance is normalized so the centre gives 1 and the outer radius gives 0; an outer
        // radius of 5 at distance 2 gives 0.6, which the default curve returns unchanged. Points
        // beyond the radius feed negative values to the curve.
        return m_lerpCurve.Evaluate(1f - (calcDistance / m_outerRadius));
    }

    protected virtual void OnDrawGizmos()
    {
        if( m_horizontalDistance )
        {
            float testH = m_outerRadius;
            if( m_horizontalUseAlternateHeight )
                testH = m_alternateHeight;

            // Circles at the top and bottom of the vertical limit outline the cylinder that
            // IsPointIntersecting tests.
            Vector3 pos0 = transform.position + Vector3.up * testH;
            DebugTools.DrawCircleOnY( pos0, m_outerRadius, 16, m_outerColor );

            DebugTools.DrawCircleOnY( transform.position, m_innerRadius, 16, m_innerColor );
            DebugTools.DrawCircleOnY( transform.position, m_outerRadius, 16, m_outerColor );

            Vector3 pos1 = transform.position + -Vector3.up * testH;
            DebugTools.DrawCircleOnY( pos1, m_outerRadius, 16, m_outerColor );
        }
        else
        {
            DebugTools.DrawCircleOnZ( transform.position, m_innerRadius, 16, m_innerColor );
            DebugTools.DrawCircleOnZ( transform.position, m_outerRadius, 16, m_outerColor );

            DebugTools.DrawCircleOnY( transform.position, m_innerRadius, 16, m_innerColor );
            DebugTools.DrawCircleOnY( transform.position, m_outerRadius, 16, m_outerColor );
        }
    }
}
