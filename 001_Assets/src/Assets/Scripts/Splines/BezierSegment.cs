/*
 * Holds the four control-point transforms of one Bezier segment; the parameterless constructor
 * leaves all four null.
 */
using UnityEngine;

public class BezierSegment
{
    public Transform[] m_points = new Transform[4];

    protected BezierSegment()
	{
	}
	
    public BezierSegment(Transform p1, Transform p2, Transform p3, Transform p4)
	{
        m_points[0] = p1;
        m_points[1] = p2;
        m_points[2] = p3;
        m_points[3] = p4;
    }
}
