using System;

// a connection drawn between two objects of a subsystem
[Serializable]
public class CES2ConnectionInfo
{
    public int m_fromID;
    public int m_toID;
}
