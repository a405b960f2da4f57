using UnityEngine;

// ------------------------------------------------------------
// Def
// A definition read from a data file: an id and a name
// ------------------------------------------------------------
public class Def
{
    // The id of "no definition" (an unset id in the inspector)
    public const int DefaultValue = -1;

    private int m_id = DefaultValue;
    private string m_name = string.Empty;

    public Def() { }

    public Def(string name)
    {
        m_name = name;
    }

    public Def(int id, string name)
    {
        m_id = id;
        m_name = name;
    }

    public int ID
    {
        get { return m_id; }
        set { m_id = value; }
    }

    public string Name
    {
        get { return m_name; }
        set { m_name = value; }
    }
}
