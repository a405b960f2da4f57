/*
 * Returns a new UserProfile with the default path and serializer. Every platform branch and the
 * fallback build the same type, whatever deviceId is passed.
 */
using MIVIRO;
using UnityEngine;

public class UserProfileFactory
{
	public UserProfileFactory()
	{
	}

	public static UserProfile CreateSessionUser(int deviceId)
	{
		switch (Application.platform)
		{
		case RuntimePlatform.OSXDashboardPlayer:
		case RuntimePlatform.WindowsWebPlayer:
			return new UserProfile();
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.WindowsPlayer:
			return new UserProfile();
		}

		return new UserProfile();
	}
}
