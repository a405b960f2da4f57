using UnityEngine;

/// <summary>
/// Placeholder OnlineService class until we're able to share this across desktop platforms
/// </summary>
public class StubOnlineService : OnlineService
{
	/// <summary>
	/// Adds nothing, so every IOnlineService member keeps the empty base behaviour.
	/// </summary>
	public StubOnlineService() :
		base()
	{
	}

}
