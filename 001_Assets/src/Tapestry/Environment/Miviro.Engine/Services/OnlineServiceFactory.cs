/*
 * Chooses the online service. Demo builds always get DemoOnlineService, Windows and macOS get
 * LocalOnlineService, Android gets BELVONIAAndroidOnlineService, and every other platform gets
 * StubOnlineService.
 */
using MIVIRO;
using UnityEngine;

public class OnlineServiceFactory
{
	public OnlineServiceFactory()
	{
	}

	public static OnlineService CreateOnlineService()
	{
        if (Build.DemoBuild == true)
        {
            return new DemoOnlineService();
        }

		switch(Application.platform)
		{
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WindowsEditor:
			return new LocalOnlineService();
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
			return new LocalOnlineService();
        case RuntimePlatform.Android:
            return new BELVONIAAndroidOnlineService();
		}

		return new StubOnlineService();
	}
}
