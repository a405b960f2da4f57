/*
 * Holds waypoint graph data: each Waypoint has an ID and a list of outgoing connections by ID, and
 * each connection can be disabled without being removed. Open and closed flags, a parent and costs
 * are kept on the waypoint for a path search to fill in. In the editor, each enabled connection is
 * drawn to its target, found through the parent WaypointSystem, and colored by whether the target
 * links back.
 */
using UnityEngine;
using System.Collections.Generic;


//------------------------------------------------
// waypoint data class. this given waypoint id
// refers to another waypoint entity in the system
//------------------------------------------------
[System.Serializable]
public class WptConnection
{
    /// <summary>
    /// ID of the target waypoint, matched against its UniqueID.
    /// </summary>
    public int m_id;
    /// <summary>
    /// False keeps the connection stored but makes IsConnected report false and hides it from the
    /// gizmo drawing.
    /// </summary>
    public bool m_allowConnection;
    public WptAdditionalCost m_additionalCost;

    /// <summary>
    /// New connections start enabled and with no extra cost.
    /// </summary>
    public WptConnection(int id)
    {
        m_id = id;
        m_allowConnection = true;
        m_additionalCost = WptAdditionalCost.None;
    }
}


//-------------------------------------
// the waypoint that is used throughout the game
//-------------------------------------
public class Waypoint : MonoBehaviour 
{
    [SerializeField]
    private int m_id;

    public bool m_twoWayEditing = true;

    /// <summary>
    /// Connections are outgoing only; a two-way link needs an entry on each of the two waypoints.
    /// </summary>
    [SerializeField]
    private List<WptConnection> m_connections = new List<WptConnection>();

    
    void Start ()
    {
        
    }
    
    void Update () 
    {
        
    }

    public int UniqueID
    {
        get { return m_id; }
        set { m_id = value; }
    }

    /// <summary>
    /// Scratch values for a graph search; nothing here resets them.
    /// </summary>
    public bool IsOnOpenList { get; set; }
    public bool IsOnClosedList { get; set; }
    public Waypoint ParentWpt { get; set; }
    public float Cost { get; set; }
    public float TotalCost { get; set; }

    public void ClearConnections()
    {
        m_connections.Clear();
    }

    /// <summary>
    /// Duplicates are not checked, so adding the same ID twice stores two entries, and the
    /// Find-based lookups see only the first.
    /// </summary>
    public void AddConnection(int idx)
    {
        m_connections.Add(new WptConnection(idx));
    }

    /// <summary>
    /// Removes only the first connection with that ID.
    /// </summary>
    public void RemoveConnection(int idx)
    {
        var found = m_connections.Find(conn => conn.m_id == idx);

        if (found != null)
        {
            m_connections.Remove(found);
        }
    }

    public WptConnection FindConnection(int idx)
    {
        var found = m_connections.Find(conn => conn.m_id == idx);

        return found;
    }

    /// <summary>
    /// False both when there is no connection and when one exists but is disabled.
    /// </summary>
    public bool IsConnected(int idx)
    {
        var found = m_connections.Find(conn => conn.m_id == idx);

        if (found != null)
        {
            return found.m_allowConnection;
        }

        return false;
    }

    public List<WptConnection> ConnectionList
    {
        get { return m_connections; }
    }

    //-----------------
    // for editor debug purposes
    //-----------------
    void OnDrawGizmos()
    {    
        // draw waypoint icon
        if (tag == "EscapePoint")
            Gizmos.DrawIcon(transform.position, "icon_waypoint_esc.png", false);
        else
            Gizmos.DrawIcon(transform.position, "icons_waypoint.png", false);
        
        // Expects the waypoint to have a parent; the WaypointSystem on that parent supplies the
        // display settings and the ID lookup.
        var ctrl = transform.parent.GetComponent<WaypointSystem>();
        if (ctrl != null && ctrl.m_showConnections)
        {
            foreach (var conn in m_connections)
            {
                // An edge counts as two-way only when the target also has an enabled connection
                // back to this ID.
                var isTwoWayEdge = false;
                var wpt = ctrl.LookupWaypoint(conn.m_id);

                if (wpt != null && conn.m_allowConnection)
                {
                    foreach (var wptConn in wpt.ConnectionList)
                    {
                        if (wptConn.m_id == this.UniqueID && wptConn.m_allowConnection)
                        {
                            isTwoWayEdge = true;
                            break;
                        }
                    }

                    Gizmos.color = isTwoWayEdge ? ctrl.m_twoWayConnectionColor : ctrl.m_oneWayConnectionColor;
                    Gizmos.DrawLine(transform.position, wpt.transform.position);

                    if (ctrl.m_showConnectionMidPoints)
                    {
                        // Midpoint of the edge, marked with a small circle when that option is on.
                        var centerPt = (transform.position + wpt.transform.position)*0.5f;
                        DebugTools.DrawCircleOnZ(centerPt, 0.1f, 24, Gizmos.color);
                    }
                }
            }
        }
    }
    
    //---------------
    // for edit debug purposes
    //---------------
    void OnDrawGizmosSelected()
    {
        Gizmos.DrawIcon(transform.position, "icons_waypoint_hlt.png", false);
    }
}
