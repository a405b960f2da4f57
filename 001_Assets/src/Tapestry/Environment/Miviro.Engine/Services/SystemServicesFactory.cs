/*
 * Picks the SystemServices implementation. A non-null result from BELVONIAFactory.GetSystemService
 * wins. Otherwise Windows gets WindowsSystemServices, macOS gets OSXSystemServices, and every
 * other platform, the explicitly listed ones included, gets StubServices.
 */
using UnityEngine;
using MIVIRO;

public class SystemServicesFactory
{
	public SystemServicesFactory()
	{
	}

	/// <summary>
	/// Creates the system services.
	/// </summary>
	/// <returns>
	/// The system services.
	/// </returns>
	public static SystemServices CreateSystemServices()
	{
		SystemServices service = BELVONIAFactory.GetSystemService();
		if (service != null)
		{
			return service;
		}

		switch(Application.platform)
		{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
				return new WindowsSystemServices();
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
				return new OSXSystemServices();
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.PS3:
			case RuntimePlatform.XBOX360:
				return new StubServices();
		}

		return new StubServices();
	}
}
