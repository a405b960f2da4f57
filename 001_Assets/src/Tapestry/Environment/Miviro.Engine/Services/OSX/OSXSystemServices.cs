/// <summary>
/// macOS SystemServices with no additions, chosen by SystemServicesFactory for the macOS editor and
/// player.
/// </summary>
public class OSXSystemServices : SystemServices
{
	public OSXSystemServices() :
		base()
	{
	}
}
