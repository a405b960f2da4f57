using UnityEngine;

// The serializer factory determines what platform it's running on and instantiates
// the proper serializer object that is able to serialize (write) the data to disk
// or to a platform-specific location.
public class GamestateSerializerFactory
{
    /// <summary>
    /// Order matters: demo builds always get a non-persistent serializer, then any non-null
    /// external serializer wins, and only then does the platform default apply.
    /// </summary>
    public static GamestateSerializer CreateGamestateSerializer()
    {
        // Demo builds are non persistent cloud/no data builds
        if (MIVIRO.Build.DemoBuild)
        {
            return new NonPersistentSerializer();
        }

        // Try built on external serializers
        GamestateSerializer gss = BELVONIAFactory.CreateGamestateSerializer();
        if (gss != null)
        {
            return gss;
        }

        // Otherwise we run one of the default serializers, depending on platform
        switch (Application.platform)
        {
        // Only desktop editors and players write JSON; every other platform gets the stub.
        case RuntimePlatform.OSXEditor:
        case RuntimePlatform.OSXPlayer:
        case RuntimePlatform.WindowsPlayer:
        case RuntimePlatform.WindowsEditor:
            return new JSONSerializer();
        default:
            return new StubSerializer();
        }

    }

    public static GamestateSerializer CreateNonPersistentGamestateSerializer()
    {
        return new NonPersistentSerializer();
    }
}
