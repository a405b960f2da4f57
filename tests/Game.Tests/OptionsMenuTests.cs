/*
 * Checks the Options sub-menus reached from the title: rebinding a key, cancelling a rebind with
 * Escape, and switching vibration off. The rebind and the vibration setting must both survive a
 * reboot. The constructor opens Options on the title before each test, and Bound reads the primary
 * key currently bound to an action.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Options → Controls (InputSettings), its key bindings (KeyBindingsMenu) and Options → Vibration (RumbleSettings), from the title.
public class OptionsMenuTests
{
	public OptionsMenuTests()
	{
		TestHost.StartToTitle();
		TestHost.Choose("Options");
	}

	static KeyCode Bound(InputAction.Action action)
	{
		return Game.Acquire<InputSystem>().InputInterface.Bindings.FindKeyCode(InputPrefs.Bindset.BIND_PRIMARY, action);
	}

	[Fact]
	public void AKeyIsReboundWrittenToKeyBindingsCfgAndKeptOnARestart()
	{
		TestHost.Choose("Controls");
		TestHost.Choose("Key Bindings");
		TestHost.Choose("JUMP");
		// J is pressed while the Jump rebind waits for a key. Back then Yes applies the change and
		// writes the file.
		TestHost.TapKey(KeyCode.J);
		EngineHost.Run(0.5f, TestHost.Frame);
		TestHost.Choose("Back");
		TestHost.Choose("Yes");
		Assert.Contains("bind J Jump 1", File.ReadAllText(Path.Combine(TestHost.PersistentPath, "KeyBindings.cfg")));

		TestHost.Reboot();
		GamestateManager.Instance.SetGamestate(GamestateManager.Gamestate.Starting);
		Assert.Equal(KeyCode.J, Bound(InputAction.Action.Jump));
	}

	[Fact]
	public void EscapeCancelsARebind()
	{
		TestHost.Choose("Controls");
		TestHost.Choose("Key Bindings");
		TestHost.Choose("SPECIAL");
		// Waiting for a key shows as an error dialog. Escape closes it and leaves Special on
		// LeftShift.
		Assert.True(ErrorHandler.IsShowing);
		TestHost.TapKey(KeyCode.Escape);
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.False(ErrorHandler.IsShowing);
		Assert.Equal(KeyCode.LeftShift, Bound(InputAction.Action.Special));
	}

	[Fact]
	public void RumbleIsSwitchedOffAndKeptOnARestart()
	{
		TestHost.Choose("Vibration");
		TestHost.Select("Vibration");
		TestHost.Tap("UI_RIGHT");
		TestHost.Tap("UI_ENTER");
		Assert.False(Game.Acquire<RumbleSystem>().Enabled);

		TestHost.Reboot();
		TestHost.RunUntil(() => Game.AcquireComponent<SaveLoadManager>().GetSerializer() != null, 10f);
		Assert.False(Game.Acquire<RumbleSystem>().Enabled);
	}
}
