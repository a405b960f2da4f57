/*
 * Holds an editable graph of zone nodes, keyed by ids handed out from a counter, with each link
 * recorded on both nodes. Links are made directly through AttachNodes or in two steps through
 * AttachCallback, which caches the first id until the second arrives. BuildConnectionList turns
 * every node's attachments into connections, counting A to B and B to A once. GatherConnectionList
 * rebuilds that list before handing out a copy. Saving lets each node serialize itself into one
 * JSON object, and loading lifts the id counter past every id it reads.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class ZoneConnection
{
    public int id;
    public int id2;

    public ZoneConnection(int i, int i2) {
        id = i;
        id2 = i2;
    }

    public bool IsEqual( int i, int i2 ) {
        // Order does not matter: (3, 7) equals (7, 3), which is how AddConnection treats a link
        // seen from both ends as one.
        if((id == i && id2 == i2) || (id == i2 && id2 == i)) {
            return true;
        }
        return false;
    }
}

public class ZoneLayout
{
    /// <summary>
    /// Next id to hand out; between resets it only rises, so deleting a node never frees its id for
    /// reuse.
    /// </summary>
    private int m_uniqueId;
    private Dictionary<int, ZoneNode> m_zones = new Dictionary<int, ZoneNode>();
    /// <summary>
    /// -1 while no first node of a two-step attach is waiting.
    /// </summary>
    private int m_cachedAttachment = -1;
    int m_selectedId = -1;
    List<ZoneConnection> m_cachedConnections = new List<ZoneConnection>();

    public ZoneLayout() {
    }
    
    public ZoneLayout( string filename ) {
        DeserializeFromDisk( filename );
    }

    public int Selected {
        get { return m_selectedId; }
        set { return; }
    }

    public void Reset() {
        m_zones.Clear();
        m_cachedAttachment = -1;
        m_uniqueId = 0;
        m_selectedId = -1;
    }

    private ZoneNode CreateEmptyZone() {
        // Every new node takes the current counter value and the same starting rectangle; the
        // counter only advances once the node is added.
        ZoneNode zone = new ZoneNode( m_uniqueId, new Rect( 10, 25, 100, 100 ) );
        return zone;
    }

    private void AddZoneToDictionary( ZoneNode node ) {
        // Dictionary.Add throws on a duplicate id, so the counter has to stay above every id
        // already in the table.
        m_zones.Add( node.ID, node );
        m_uniqueId++;
    }

    public ZoneNode CreateZone() {
        ZoneNode node = CreateEmptyZone();
        AddZoneToDictionary( node );

        m_selectedId = node.ID;
        return node;
    }

    public bool GetNode( int i, out ZoneNode node ) {
        if(m_zones.TryGetValue( i, out node )) {
            return true;
        }
        return false;
    }

    public bool GetNodeByZoneID( int i, out ZoneNode node ) {
        foreach(KeyValuePair<int, ZoneNode> pair in m_zones) {
            if(pair.Value.ZoneID == i) {
                node = pair.Value;
                return true;
            }
        }

        node = null;
        return false;
    }

    public void DeleteNode( ZoneNode node ) {
        node.DetachAll();
        m_zones.Remove( node.ID );
        // The selection is cleared whichever node was selected.
        node = null;

        m_selectedId = -1;
    }

    public bool GetSelection( out ZoneNode node ) {
        node = new ZoneNode();

        if(m_selectedId == -1) {
            node = null;
            return false;
        }

        if(m_zones.TryGetValue( m_selectedId, out node )) {
            return true;
        }

        return false;
    }

    public void BuildConnectionList() {
        // The cache is rebuilt from scratch, so links removed since the last build do not linger.
        m_cachedConnections.Clear();
        foreach(KeyValuePair<int, ZoneNode> pair in m_zones) {
            int[] attachments;
            if(pair.Value.GatherAttachments( out attachments )) {
                foreach(int i in attachments) {
                    AddConnection( pair.Value.ID, i );
                }
            }
        }
    }

    public void GatherConnectionList( out List<ZoneConnection> zoneConnections ) {
        BuildConnectionList();

        zoneConnections = new List<ZoneConnection>();
        zoneConnections.AddRange( m_cachedConnections );
    }

    public void GatherZoneList( out List<ZoneNode> zoneNodes ) {
        zoneNodes = new List<ZoneNode>( m_zones.Values );
    }

    public void AttachNodes( int id1, int id2 ) {
        ZoneNode node;
        if(m_zones.TryGetValue( id1, out node )) {
            // Each side records the other; an id with no node just leaves that side unlinked.
            node.Attach( id2 );
        }

        node = null;
        if(m_zones.TryGetValue( id2, out node )) {
            node.Attach( id1 );
        }
    }

    public void AttachCallback( int i ) {
        if(m_cachedAttachment == -1) {
            // The first call only remembers its node; the second links both ways and clears the
            // cache, so AttachCallback(2) then AttachCallback(5) links nodes 2 and 5.
            m_cachedAttachment = i;
        }
        else {
            ZoneNode node;
            if(m_zones.TryGetValue( i, out node )) {
                node.Attach( m_cachedAttachment );
            }

            node = null;
            if(m_zones.TryGetValue( m_cachedAttachment, out node )) {
                node.Attach( i );
            }

            m_cachedAttachment = -1;
        }
    }

    public void DetachNode( int i ) {
        // Every node drops its link to i, which clears all links pointing at i from the other
        // ends.
        foreach(KeyValuePair<int, ZoneNode> pair in m_zones) {
            pair.Value.Detach( i );
        }
    }

    public void AddConnection(int i, int i2) {
        bool alreadyExists = false;
        foreach(ZoneConnection connection in m_cachedConnections) {
            if(connection.IsEqual(i, i2)) {
                alreadyExists = true;
                break;
            }
        }
        
        if(alreadyExists == false) {
            ZoneConnection newConnection = new ZoneConnection(i, i2);
            m_cachedConnections.Add( newConnection );
        }
    }

    public void SelectionCallback( int i ) {
        m_selectedId = i;
    }

    public void DetachFrom( int i, int i2 ) {
        ZoneNode node;
        // Only node i2 forgets i; i keeps its link to i2, so removing a link fully needs the call
        // the other way round as well.
        if(m_zones.TryGetValue( i2, out node )) {
            node.Detach( i );
        }
    }

    public bool SerializeToDisk( string filename ) {
        Logging.Log( "Saving " + filename );

        using(StreamWriter writer = new StreamWriter( filename )) {
            JSONObject json = new JSONObject( JSONObject.Type.OBJECT );
            foreach(KeyValuePair<int, ZoneNode> pair in m_zones) {
                pair.Value.Serialize( json );
            }

            writer.Write( json.Print( true ) );
        }

        return false;
    }

    public bool DeserializeFromDisk( string filename ) {
        string json_string = FileSystem.LoadResourceText( filename );

        if(json_string.Length > 0) {
            JSONObject json = new JSONObject( json_string );

            if(json.type == JSONObject.Type.OBJECT) {
                for(int i = 0; i < json.list.Count; i++) {
                    ZoneNode node = CreateEmptyZone();
                    JSONObject json_node = json.list[i] as JSONObject;
                    node.Deserialize( json_node );

                    // The counter is bumped once per node and then lifted to one past the node's
                    // id when that is higher, so nodes with ids 0, 4 and 2 read into an empty
                    // layout leave it at 6.
                    AddZoneToDictionary( node );

                    if(node.ID >= m_uniqueId) {
                        m_uniqueId = node.ID + 1;
                    }
                }

                return true;
            }
            else {
                Logging.Log( "ZoneLayout: JSON Parsing Error!" );
                return false;
            }
        }

        // No text counts as success, with nothing added.
        return true;
    }
}
