using UnityEngine;

// The serializer of demo builds: the values live in memory for the session
// and nothing is read from or written to the disk.
public class NonPersistentSerializer : GamestateSerializer
{
    public override string GetName()
    {
        return "NonPersistentSerializer";
    }

    public override void Load(string path)
    {
        Logging.Log("[NonPersistentSerializer] - profile kept in memory, " + path + " is not read");
    }

    public override void Commit()
    {
    }

    public override void Delete()
    {
        m_values.Clear();
    }
}
