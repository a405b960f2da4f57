/*
 * Checks the input stack. Key presses become bound actions on the keyboard device, a rebind is
 * saved to the user file and read back after a reboot, and a second controller joins and leaves as
 * player two. Rumble output and its saved setting are also checked. Boot brings the host up in the
 * Starting gamestate, where devices can join. Tap presses a key for one frame and releases it for
 * the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class InputTests
{
	public InputTests()
	{
		// Only a reset happens here; each test calls Boot itself.
		TestHost.Reset();
	}

	// The boot scene, as the example builds it; devices join from the start screen on
	static void Boot()
	{
		TestHost.Boot();
		GamestateManager.Instance.SetGamestate(GamestateManager.Gamestate.Starting);
	}

	static void Tap(KeyCode key)
	{
		// The key is down for one frame and up for the next, so the input system sees a whole
		// press and release.
		EngineHost.SetKey(key, true);
		EngineHost.Step(TestHost.Frame);
		EngineHost.SetKey(key, false);
		EngineHost.Step(TestHost.Frame);
	}

	[Fact]
	public void AKeyPressBecomesTheBoundActionOfTheKeyboardDevice()
	{
		Boot();
		Tap(KeyCode.Return); // any key joins the keyboard

		InputDevice keyboard = InputSystem.MasterInputDevice;
		Assert.IsType<MouseAndKeyboardInputDevice>(keyboard);

		EngineHost.SetKey(KeyCode.Space, true);
		// On the first frame Space is down, Jump is both Down and Held. On the next frame it is
		// only Held. On the frame after release it is Up and no longer Held.
		EngineHost.Step(TestHost.Frame);
		Assert.True(keyboard.GetActionDown(InputAction.Action.Jump));
		Assert.True(keyboard.GetActionHeld(InputAction.Action.Jump));

		EngineHost.Step(TestHost.Frame);
		Assert.False(keyboard.GetActionDown(InputAction.Action.Jump));
		Assert.True(keyboard.GetActionHeld(InputAction.Action.Jump));

		EngineHost.SetKey(KeyCode.Space, false);
		EngineHost.Step(TestHost.Frame);
		Assert.True(keyboard.GetActionUp(InputAction.Action.Jump));
		Assert.False(keyboard.GetActionHeld(InputAction.Action.Jump));

		// a movement key moves the player and steers the menus
		EngineHost.SetKey(KeyCode.A, true);
		EngineHost.Step(TestHost.Frame);
		// A gives Horizontal a value of -1 and also raises the Left action used by the menus.
		Assert.Equal(-1f, keyboard.GetActionValue(InputAction.Action.Horizontal));
		Assert.True(keyboard.GetActionDown(InputAction.Action.Left));
	}

	[Fact]
	public void AReboundKeyIsSavedToTheUserBindingsFileAndReadBackOnTheNextStart()
	{
		Boot();
		Tap(KeyCode.Return);
		InputDevice keyboard = InputSystem.MasterInputDevice;

		// what KeyBindingsMenu does when the player picks J for Jump, then Apply
		foreach (InputBindings.InputBinding binding in keyboard.FindAllBindings(InputPrefs.Bindset.BIND_PRIMARY, InputAction.Action.Jump, 1f))
			if (binding.Code < KeyCode.Mouse0)
				for (InputPrefs.Bindset b = InputPrefs.Bindset.BIND_DEFAULT; b < InputPrefs.Bindset.BIND_COUNT; ++b)
					keyboard.DeleteBinding(b, binding.Code);
		// The loop above removed the key (below Mouse0) bound to Jump in every bindset. This loop
		// binds J to Jump with value 1 in each bindset from BIND_DEFAULT up to, but not including,
		// BIND_COUNT.
		for (InputPrefs.Bindset b = InputPrefs.Bindset.BIND_DEFAULT; b < InputPrefs.Bindset.BIND_COUNT; ++b)
			keyboard.CreateBinding(b, InputAction.Action.Jump, 1f, KeyCode.J);
		string path = FilePaths.PersistentDataPath + "/" + FilePaths.KeyBindingsFileName;
		InputSystem.SaveInputConfig(path);
		// Each saved binding is one text line: key, action, value.
		Assert.Contains("bind J Jump 1", File.ReadAllText(path));

		// next start: defaults first, then the user's file
		TestHost.Reboot();
		// The Starting gamestate is set again after the reboot, as the boot sequence does, before
		// the bindings are checked.
		GamestateManager.Instance.SetGamestate(GamestateManager.Gamestate.Starting);
		InputBindings bindings = Game.Acquire<InputSystem>().InputInterface.Bindings;
		// After the reload, Jump is on J and Space is no longer bound in the primary bindset.
		Assert.Equal(KeyCode.J, bindings.FindKeyCode(InputPrefs.Bindset.BIND_PRIMARY, InputAction.Action.Jump));
		Assert.Null(bindings.FindBinding(InputPrefs.Bindset.BIND_PRIMARY, KeyCode.Space));

		// The keyboard has to join again after the reboot before J can be read as Jump on the
		// master device.
		Tap(KeyCode.Return);
		EngineHost.SetKey(KeyCode.J, true);
		EngineHost.Step(TestHost.Frame);
		Assert.True(InputSystem.MasterInputDevice.GetActionDown(InputAction.Action.Jump));
	}

	[Fact]
	public void ASecondControllerJoinsAsPlayerTwoAndUnpluggingItDropsPlayerTwo()
	{
		Boot();
		Tap(KeyCode.Return); // player 1 on the keyboard

		// A joystick name is reported first; the button tap then joins that controller.
		EngineHost.SetJoystickNames("Controller (XBOX 360 For Windows)");
		Tap(KeyCode.Joystick1Button0);

		SessionManager sessions = SessionManager.Instance;
		Assert.Equal(2, sessions.GetUserCount());
		InputDevice pad = InputSystem.SecondaryInputDevice;
		// The pad takes ID 1 and the secondary bindset, while the keyboard stays the master
		// device.
		Assert.Equal(1, pad.ID);
		Assert.Equal(InputPrefs.Bindset.BIND_SECONDARY, pad.BindSet);
		Assert.IsType<MouseAndKeyboardInputDevice>(InputSystem.MasterInputDevice);

		EngineHost.SetKey(KeyCode.Joystick1Button0, true);
		EngineHost.Step(TestHost.Frame);
		Assert.True(pad.GetActionDown(InputAction.Action.Jump));
		// The pad's button drives only the pad's Jump; the master device sees nothing.
		Assert.False(InputSystem.MasterInputDevice.GetActionHeld(InputAction.Action.Jump));

		EngineHost.SetKey(KeyCode.Joystick1Button0, false);
		// An empty name list reads as the controller being unplugged, so one frame later player
		// two is gone.
		EngineHost.SetJoystickNames();
		EngineHost.Step(TestHost.Frame);
		Assert.Equal(1, sessions.GetUserCount());
		Assert.Null(InputSystem.SecondaryInputDevice);
		Assert.Null(InputSystem.GetDevicebyId(1));
		Assert.IsType<MouseAndKeyboardInputDevice>(InputSystem.MasterInputDevice);
	}

	/// <summary>
	/// A test device that is always connected and has ID 1. It only records the last left and right
	/// motor values it was given.
	/// </summary>
	class MotorPad : InputDevice
	{
		public float m_left;
		public float m_right;

		public MotorPad(InputBindings bindings) : base("Pad", 1, bindings) { }

		public override bool IsConnected() { return true; }

		public override void OnRumble(float left, float right)
		{
			m_left = left;
			m_right = right;
		}
	}

	[Fact]
	public void ARumbleRequestDrivesTheDeviceMotorsOverTime()
	{
		Boot();
		InputSystemBase input = Game.Acquire<InputSystem>().InputInterface;
		MotorPad pad = new MotorPad(input.Bindings);
		input.AddDeviceEx(pad, false);
		RumbleSystem rumble = Game.Acquire<RumbleSystem>();

		rumble.Rumble(RumbleConstants.RumbleSize.Large, RumbleConstants.RumbleAttack.Sharp, RumbleConstants.RumbleDuration.Medium);
		// After 0.1 s, a Large Sharp rumble drives both motors to the same value above 0.5.
		EngineHost.Step(0.1f);
		float start = pad.m_left;
		Assert.True(start > 0.5f);
		Assert.Equal(start, pad.m_right);

		EngineHost.Step(0.2f);
		Assert.InRange(pad.m_left, 0.01f, start - 0.01f); // a sharp attack fades out

		// Five more 0.1 s steps (0.8 s since the request) are enough for the Medium rumble to end
		// at zero.
		EngineHost.Run(0.5f, 0.1f);
		Assert.Equal(0f, pad.m_left);

		rumble.Enabled = false; // the menu's "rumble off"
		rumble.Rumble(RumbleConstants.RumbleSize.Large, RumbleConstants.RumbleAttack.Sharp, RumbleConstants.RumbleDuration.Long);
		// With rumble disabled, a new request leaves the motors at zero.
		EngineHost.Step(0.1f);
		Assert.Equal(0f, pad.m_left);
	}

	[Fact]
	public void TheRumbleSettingIsSavedAndLoadedWithTheOtherSettings()
	{
		Boot();
		RumbleSystem rumble = Game.Acquire<RumbleSystem>();
		GamestateSerializer serializer = new NonPersistentSerializer();

		rumble.Enabled = false;
		// Saving with rumble off must store false under INPUT_RUMBLE.
		Game.OnSaveSetttings(serializer);
		Assert.False(serializer.LoadBool(InputSettings.INPUT_RUMBLE));

		rumble.Enabled = true;
		// Rumble is switched on just before loading, so a false result shows the value came from
		// the saved settings.
		Game.OnLoadSetttings(serializer);
		Assert.False(rumble.Enabled);
	}
}
