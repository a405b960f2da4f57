/*
 * Picks the input backend: BELVONIAFactory's result when non-null, otherwise one chosen by
 * Application.platform. Windows player or editor, OSX player or editor, Linux player, PS3 and
 * XBOX360 each get their own class, and any other platform gets StubInputSystem.
 */
using UnityEngine;

public static class InputSystemFactory
{
	public static InputSystemBase CreateInputSystem()
	{
		InputSystemBase inputSystem = BELVONIAFactory.GetInputSystem();
		if (inputSystem != null)
		{
			return inputSystem;
		}
		RuntimePlatform platform = Application.platform;
		if (platform != RuntimePlatform.WindowsPlayer && platform != RuntimePlatform.WindowsEditor)
		{
			if (platform == RuntimePlatform.OSXPlayer || platform == RuntimePlatform.OSXEditor)
			{
				return new OSXInputSystem();
			}
			if (platform == RuntimePlatform.LinuxPlayer)
			{
				return new LinuxInputSystem();
			}
			if (platform == RuntimePlatform.PS3)
			{
				return new PS3InputSystem();
			}
			if (platform == RuntimePlatform.XBOX360)
			{
				return new Xbox360InputSystem();
			}
			return new StubInputSystem();
		}
		return new WindowsInputSystem();
	}
}
