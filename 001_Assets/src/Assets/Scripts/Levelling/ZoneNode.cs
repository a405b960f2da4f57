/*
 * Keeps one layout node's attachments as a set of node ids and round-trips the node through JSON.
 * Attach keeps the set free of duplicates and of the node's own id. Serialize nests the fields in
 * a "node" object added to the given JSON, while Deserialize reads them straight from the object
 * it is given, so a loader must pass that inner object.
 */
using System.Collections.Generic;
using UnityEngine;

// A node of the zone layout (the graph of zones and of the connections between
// them): its node id, the zone it stands for, its rectangle on the layout and
// the ids of the nodes it is attached to.
public class ZoneNode
{
    /// <summary>
    /// Both ids stay -1 until set; the rect constructor never sets the zone id, so only Deserialize
    /// gives it a value.
    /// </summary>
    private int       m_id = -1;
    private int       m_zoneId = -1;
    private Rect      m_rect;
    private List<int> m_attachments = new List<int>();

    public ZoneNode() {
    }

    public ZoneNode( int id, Rect rect ) {
        m_id = id;
        m_rect = rect;
    }

    public int ID {
        get { return m_id; }
    }

    public int ZoneID {
        get { return m_zoneId; }
    }

    /// <summary>
    /// Attaching 3 twice to node 5 keeps [3], and attaching 5 to node 5 does nothing.
    /// </summary>
    public void Attach( int id ) {
        if(id != m_id && !m_attachments.Contains( id )) {
            m_attachments.Add( id );
        }
    }

    public void Detach( int id ) {
        m_attachments.Remove( id );
    }

    public void DetachAll() {
        m_attachments.Clear();
    }

    /// <summary>
    /// The array is a copy, so changing it leaves the node untouched; the result is false when the
    /// node has no attachments.
    /// </summary>
    public bool GatherAttachments( out int[] attachments ) {
        attachments = m_attachments.ToArray();
        return attachments.Length > 0;
    }

    public void Serialize( JSONObject json ) {
        JSONObject node = new JSONObject( JSONObject.Type.OBJECT );
        node.AddField( "id", m_id );
        node.AddField( "zoneid", m_zoneId );
        node.AddField( "x", m_rect.x );
        node.AddField( "y", m_rect.y );
        node.AddField( "width", m_rect.width );
        node.AddField( "height", m_rect.height );

        JSONObject attachments = new JSONObject( JSONObject.Type.ARRAY );
        foreach(int id in m_attachments) {
            attachments.Add( new JSONObject( id ) );
        }
        node.AddField( "attachments", attachments );

        json.AddField( "node", node );
    }

    public void Deserialize( JSONObject json ) {
        m_id = JSONUtil.GetInt( json, "id" );
        m_zoneId = JSONUtil.GetInt( json, "zoneid" );
        m_rect = new Rect( JSONUtil.GetFloat( json, "x" ), JSONUtil.GetFloat( json, "y" ),
                           JSONUtil.GetFloat( json, "width" ), JSONUtil.GetFloat( json, "height" ) );

        m_attachments.Clear();
        JSONObject attachments = json.GetField( "attachments" );
        if(attachments != null) {
            // Each id is taken from the integer part of the JSON value; a missing attachments
            // field leaves the list empty.
            foreach(JSONObject id in attachments.list) {
                m_attachments.Add( (int)id.i );
            }
        }
    }
}
