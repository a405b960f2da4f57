using UnityEngine;

//---------------------------------
// Flushes the engine's PlayerPrefs to storage when the game shuts down,
// on the platforms that have them
//---------------------------------
public class PlayerPrefsStub : GameSystem
{
	public override void OnShutdown()
	{
		if (PlatformCaps.SupportsPlayerPrefs())
		{
			PlayerPrefs.Save();
		}
	}
}
