/*
 * Holds a list of registered points of interest and reports which active ones contain a given
 * position, behind a switch that can disable the query.
 */
using System.Collections.Generic;
using UnityEngine;


public class PointOfInterestSystemBase<TPoi> : GameSystem where TPoi : PointOfInterestBase
{   
    protected List<TPoi>    m_pointList = new List<TPoi>();
    protected bool          m_enable = true;
    
    public bool Enabled
    {
        get{ return m_enable; }
        set{ m_enable = value; }
    }

    /// <summary>
    /// There is no duplicate check, so a point registered twice is reported twice and needs two
    /// unregisters.
    /// </summary>
    public void RegisterPoint( TPoi point )
    {
        m_pointList.Add( point );
    }

    public void UnregisterPoint( TPoi point )
    {
        m_pointList.Remove( point );
    }

    public void GetPointList( List<TPoi> pnts )
    {
        pnts.AddRange( m_pointList );
    }

    /// <summary>
    /// Appends to the caller's list and returns true when that list is non-empty afterwards, so
    /// entries already in it count as well; when disabled it returns false and leaves the list
    /// untouched.
    /// </summary>
    public bool GetPointInfluence( Vector3 point, List<TPoi> points )
    {
        if( !Enabled )
            return false;

        for( int i = 0; i < m_pointList.Count; ++i )
        {
            TPoi newPoint = m_pointList[i];
            // Inactive points stay registered but are skipped.
            if( newPoint.gameObject.activeInHierarchy == false )
                continue;

            if( newPoint.IsPointIntersecting(point) )
            {
                points.Add( newPoint );
            }
        }

        if( points.Count > 0 )
        {
            return true;
        }

        return false;
    }
}
