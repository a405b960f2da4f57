/*
 * Static capability answers, each from a switch on Application.platform. In several switches the
 * listed branches return the same value as the default. SupportsFur is the only method that also
 * consults something beyond the platform.
 */
using UnityEngine;

/// <summary>
/// A static set of utility functions for querying the platform and determining
/// platform capabilities.
/// </summary>
public class PlatformCaps
{
	/// <summary>
	/// True if the platform supports Reflection
	/// </summary>
	public static bool SupportsReflection()
	{
		// True only for the Windows and macOS editors and players; PS3 and every other platform
		// return false.
		switch(Application.platform)
		{
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WindowsEditor:
			return true;
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
			return true;
        case RuntimePlatform.PS3:
            return false;
		default:
			return false;
		}

	}

	/// <summary>
	/// Same platform set as SupportsReflection: Windows and macOS editor or player only.
	/// </summary>
	public static bool SupportsThreading()
	{
        switch (Application.platform)
        {
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WindowsEditor:
			return true;
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
			return true;
        case RuntimePlatform.PS3:
			return false;
		default:
			return false;
        }
    }

    /// <summary>
    /// BELVONIADeviceCapabilities.SupportsFur is checked first and returns true at once. If it is
    /// false, Windows and macOS ask it again and return that answer, the Linux player returns true,
    /// and the rest return false.
    /// </summary>
    public static bool SupportsFur()
    {
        if (BELVONIADeviceCapabilities.SupportsFur() == true)
        {
            return true;
        }

        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                return BELVONIADeviceCapabilities.SupportsFur();
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                return BELVONIADeviceCapabilities.SupportsFur();

            // Linux supports fur
            case RuntimePlatform.LinuxPlayer:
                return true;

            // PS3 does not support fur
            case RuntimePlatform.PS3:
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// True on every platform.
    /// </summary>
    public static bool SupportsWaterDeformation()
    {
        return true;
    }

    /// <summary>
    /// Only the macOS and Windows standalone players return true; their editors return false.
    /// </summary>
    public static bool SupportsTestLog()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
                return true;
        }

        return false;
    }

    /// <summary>
    /// False on PS3 only; every other platform returns true.
    /// </summary>
    public static bool SupportsPlayerPrefs()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.PS3:
                {
                    return false;
                }
        }

        return true;
    }

    /// <summary>
    /// Every platform returns true, the iPhone branch included.
    /// </summary>
    public static bool SupportsCustomLanguageSelection()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                {
                    return true;
                }
        }

        return true;
    }

    /// <summary>
    /// Every platform returns false, so UserProfile.Update always sends the saved, loaded and
    /// deleted notifications itself.
    /// </summary>
    public static bool SupportsAsyncProfiles()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            {
                return false;
            }
        }

        return false;
    }
}
