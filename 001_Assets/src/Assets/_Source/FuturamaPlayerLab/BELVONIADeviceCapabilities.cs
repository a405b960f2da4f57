using System;
using MIVIRO;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Encapsulates device-specific data.
/// </summary>
public class BELVONIADeviceCapabilities
{
	/// <summary>
	/// Gets a value indicating whether this BELVONIADeviceCapabilities supports fur.
	/// </summary>
	/// <value><c>true</c> if supports fur; otherwise, <c>false</c>.</value>
	public static bool SupportsFur()
	{
		return true;
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="BELVONIADeviceCapabilities"/> supports custom video settings.
	/// </summary>
	/// <value><c>true</c> if supports custom video settings; otherwise, <c>false</c>.</value>
	public static bool SupportsCustomVideoSettings()
	{
		return false;
	}

	/// <summary>
	/// Gets the android demo autoexec suffix.
	/// </summary>
	/// <returns>The android demo autoexec suffix.</returns>
	public static string GetAndroidDemoAutoexecSuffix()
	{
		// The suffixes begin with "/" so they can be appended straight to a directory path.
		return "/autoexec_android_demo.txt";
	}

	/// <summary>
	/// Gets the each android device's autoexec suffix.
	/// </summary>
	/// <returns>The android autoexec suffix.</returns>
	public static string GetAndroidAutoexecSuffix()
	{
		return "/autoexec_android.txt";
	}

	/// <summary>
	/// Sets up the default video settings.
	/// </summary>
	public static void SetupVideoSettings()
	{
		// A value of 0 means the frame rate is not tied to the vertical blank.
		QualitySettings.vSyncCount = 0;
	}

	/// <summary>
	/// Gets the default sleep timeout seconds.
	/// </summary>
	/// <returns>The default sleep timeout seconds.</returns>
	public static int GetDefaultSleepTimeoutSeconds()
	{
		// This is an exact match on the model string; every other device gets 120 seconds.
		if (SystemInfo.deviceModel == "NVIDIA SHIELD Console")
		{
			// NeverSleep is a special value, not a count of seconds.
			return SleepTimeout.NeverSleep;
		}else{
			return 120;
		}
	}

	/// <summary>
	/// Gets the screen resolutions.
	/// </summary>
	/// <returns>The screen resolutions.</returns>
	public static Resolution[] GetScreenResolutions(){

		// Screen.resolutions can be empty. The fallback is a fixed 16:9 list, largest first (1920
		// / 1080 = 1.78, and the same for each entry).
		if(Screen.resolutions.Length > 0) {
			return Screen.resolutions;
		}
		else {
			List<Resolution> resolutions_empty_fix = new List<Resolution>();
			resolutions_empty_fix.Add(CreateResolution(1920, 1080));
			resolutions_empty_fix.Add(CreateResolution(1600,  900));
			resolutions_empty_fix.Add(CreateResolution(1280,  720));
			resolutions_empty_fix.Add(CreateResolution(1024,  576));
			resolutions_empty_fix.Add(CreateResolution( 640,  360));
			
			return resolutions_empty_fix.ToArray();
		}
	}

	/// <summary>
	/// Creates the resolution.
	/// </summary>
	/// <returns>The resolution.</returns>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	private static Resolution CreateResolution(int width, int height){
		// Only width and height are set, so the refresh rate keeps its default value.
		return new Resolution(){width = width, height = height};
	}
}
