/// <summary>
/// Static factory that builds a new concrete instance on every call: simple system services,
/// Android input, an Android DLC service and JSON gamestate serialization.
/// </summary>
public class BELVONIAFactory
{

    static public SystemServices GetSystemService()
    {
        return new SimpleServices();
    }

    static public InputSystemBase GetInputSystem()
    {
        return new BELVONIAAndroidInputSystem();
    }

    static public Miviro.Engine.Bll.DlcService CreateDlcService()
    {
        return new FPLDLCAndroidService();
    }

    static public GamestateSerializer CreateGamestateSerializer()
    {
        return new JSONSerializer();
    }
}
