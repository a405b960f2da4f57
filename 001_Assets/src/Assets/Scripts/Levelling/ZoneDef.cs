/*
 * Defines zones as named defs carrying a map name and a default flag. Alongside are a def list
 * that loads and saves them as JSON and a database tied to that list for the zone defs file.
 * FindDefaultZone gives the id of the first def flagged default, or -1 when none is. The map name
 * is what SceneLoadJobManager loads when it starts a job by name.
 */
using System.IO;
using UnityEngine;

public class ZoneDef : Def
{
    private string    m_mapname;
    private bool	  m_defaultZone;

    #region Constructors
    public ZoneDef() {
    }

    public ZoneDef( string name, string mapname )
        : base( name ) {
        m_mapname = mapname;
    }

    public ZoneDef( int id, string name, string mapname, bool defaultZone )
        : base( id, name ) {
        m_mapname = mapname;
        m_defaultZone = defaultZone;
    }
    #endregion

    #region Getters and Setters
    public string Mapname {
        get { return m_mapname; }
        set { m_mapname = value; }
    }

    public bool DefaultZone {
        set { m_defaultZone = value; }
        get { return m_defaultZone; }
    }
    #endregion
}

public class ZoneDefList : DefList
{
    public ZoneDefList() : base() {
    }

    public ZoneDefList( string filename )
        : base( filename ) {
    }
	
	public int FindDefaultZone() {
		
		// Find returns the first match in list order, so with two zones flagged default the
		// earlier one wins; each def is cast to ZoneDef.
		Def def = m_defs.Find(x => (x as ZoneDef).DefaultZone == true);
		
		if(def == null) {
			return -1;
		}
		
		return def.ID;
	}

    public override bool Load( string filename ) {
        string json_string = FileSystem.LoadResourceText( filename );

        // Empty text returns false with the list as it was; otherwise the old defs are cleared
        // before parsing.
        if(json_string.Length > 0) {
            Reset();

            JSONObject json = new JSONObject( json_string );

            if(json.type == JSONObject.Type.OBJECT) {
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
                        string mapname = entry["mapname"].str;
						// An entry without a "default" key is treated as not default.
						bool defaultZone = JSONUtil.GetBool(entry, "default", false);

                        Def zone = new ZoneDef( id, name, mapname, defaultZone );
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
            ZoneDef zone = def as ZoneDef;

            JSONObject entry = new JSONObject( JSONObject.Type.OBJECT );
            entry.AddField( "id", "" + zone.ID );
            entry.AddField( "name", zone.Name );
            entry.AddField( "mapname", zone.Mapname );
	        // "default" goes out as a JSON bool, while the id goes out as a string, matching how
	        // Load reads each.
	        entry.AddField( "default", zone.DefaultZone);


            obj.AddField( "entry", entry );
        }

        using(StreamWriter writer = new StreamWriter( filename )) {
            writer.Write( obj.Print( true ) );
            return true;
        }
    }
}

public class ZoneDefDB : DefDatabase
{
    public ZoneDefDB() : base() {
        // The database is bound to a ZoneDefList for FilePaths.ZoneDefsFilename as soon as it is
        // constructed.
        m_defList = new ZoneDefList( FilePaths.ZoneDefsFilename );
    }
}
