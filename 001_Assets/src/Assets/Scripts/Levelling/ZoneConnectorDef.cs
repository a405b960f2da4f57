/*
 * Defines zone connectors as named, described defs that point at a zone id, plus a def list that
 * reads them from and writes them to JSON text. Load turns each object entry of the root object
 * into a connector. Save writes each def back as an "entry" field of one root object.
 */
using System.IO;
using UnityEngine;

public class ZoneConnectorDef : Def
{
    private string    m_description;
    /// <summary>
    /// -1 stands for no zone; Load passes -1 as the fallback when reading zoneid.
    /// </summary>
    private int       m_zoneId = -1;

    #region Constructors
    public ZoneConnectorDef() {
    }

    public ZoneConnectorDef( string name, string description ) :
        base( name ) {
        m_description = description;
    }

    public ZoneConnectorDef( int id, string name, string description, int zoneid )
        : base( id, name ) {
        m_description = description;
        m_zoneId = zoneid;
    }
    #endregion

    #region Getters and Setters
    public string Description {
        get { return m_description; }
        set { m_description = value; }
    }

    public int ZoneID {
        get { return m_zoneId; }
        set { m_zoneId = value; }
    }
    #endregion
}

public class ZoneConnectorDefList : DefList
{
    public ZoneConnectorDefList() : base() {
    }

    public ZoneConnectorDefList( string filename )
        : base( filename ) {
    }

    public override bool Load( string filename ) {
        string json_string = FileSystem.LoadResourceText( filename );

        // Empty text returns false and leaves the current defs untouched; otherwise the old defs
        // are cleared before parsing.
        if(json_string.Length > 0) {
            Reset();

            JSONObject json = new JSONObject( json_string );

            if(json.type == JSONObject.Type.OBJECT) {
                // Entries that are not objects are skipped without failing the load.
                for(int idx = 0; idx < json.list.Count; ++idx) {
                    JSONObject entry = (JSONObject)json.list[idx];

                    if(entry.type == JSONObject.Type.OBJECT) {
                        int id = 0;
                        // A missing or non-numeric id aborts the whole load: the defs read so far
                        // are cleared and false is returned.
                        try {
                            id = int.Parse( entry["id"].str );
                        }
                        catch(System.Exception e) {
                            Logging.LogWarning( "" + e );
                            Reset();
                            return false;
                        }

                        string name = entry["name"].str;
						string description = entry["description"].str;
						int zoneid = StringUtils.StringToInteger(JSONUtil.GetString(entry, "zoneid", string.Empty), -1);

						Def zone = new ZoneConnectorDef(id, name, description, zoneid);
                        AddDef( zone );
                    }
                }
            }

            return true;
        }

        return false;
    }

    public override bool Save( string filename ) {
        JSONObject obj = new JSONObject( JSONObject.Type.OBJECT );

        // Print Defs
        foreach(Def def in m_defs) {
            // Each def is cast, so the list is expected to hold only ZoneConnectorDef entries.
            ZoneConnectorDef zone = def as ZoneConnectorDef;

            JSONObject entry = new JSONObject( JSONObject.Type.OBJECT );
            // Both ids are written as strings, matching Load, which parses id from a string and
            // converts zoneid from one.
            entry.AddField( "id", "" + zone.ID );
            entry.AddField( "zoneid", "" + zone.ZoneID );
            entry.AddField( "name", zone.Name );
            entry.AddField( "description", zone.Description );
			

            obj.AddField( "entry", entry );
        }

        // Unlike Load, which reads resource text, Save writes straight to the given file path.
        using(StreamWriter writer = new StreamWriter( filename )) {
            writer.Write( obj.Print( true ) );
            return true;
        }
    }
}
