using UnityEngine;

// The serializer of platforms that have no profile storage of their own:
// the values live in memory for the session only.
public class StubSerializer : NonPersistentSerializer
{
    public override string GetName()
    {
        return "StubSerializer";
    }

    public override void Load(string path)
    {
        Logging.LogWarning("[StubSerializer] - " + Application.platform + " has no profile storage; settings and progress last for this session only");
    }
}
