/// <summary>
/// Windows SystemServices with no additions, chosen by SystemServicesFactory for the Windows editor
/// and player.
/// </summary>
public class WindowsSystemServices : SystemServices
{
    public WindowsSystemServices() :
        base()
    {
    // Empty
    }
}
