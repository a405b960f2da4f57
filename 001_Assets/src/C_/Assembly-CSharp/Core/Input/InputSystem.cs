/*
 * Game system that owns the platform input backend and wraps UnityEngine.Input for the rest of the
 * game. OnStart registers the in_debug variable and the binding console commands. OnLateStart
 * creates the backend through InputSystemFactory, initializes it, runs the input config script and
 * subscribes to system notifications, so OnUpdate and the notification handler rely on it having
 * run. Each OnUpdate advances the backend, handles the F1–F6 recording keys, resets idle timers on
 * device activity, and creates or destroys the GUI proxy used for debug drawing. Static helpers
 * look up the instance with Game.Acquire and return false, 0 or null when it or its backend is
 * missing.
 */
using System;
using System.IO;
using UnityEngine;

public class InputSystem : GameSystem, ISystemNotifyReceiver, IMonoBehaviourProxy
{
	/// <summary>
	/// Matches the -1 that InputSystemBase uses for no master joystick and that Framework returns
	/// for non-joystick keys.
	/// </summary>
	public const int INVALID_DEVICE_ID = -1;

	/// <summary>
	/// When true, DrawDebugGUI shows the device panel even if in_debug is below 1.
	/// </summary>
	private bool m_forceDebugGUI;

	/// <summary>
	/// Created by OnUpdate while in_debug is 1 or more and destroyed once it drops below. SetObject
	/// hands it this instance.
	/// </summary>
	private MonoBehaviourProxy m_monoBehaviourProxy;

	/// <summary>
	/// Platform backend, null until OnLateStart. GetConsoleBindings and the static helpers check
	/// for null, but OnUpdate does not.
	/// </summary>
	private InputSystemBase m_interface;

	private ConsoleVariable m_debugInput;

	private ConsoleCommand m_unbindAllCommand;

	private ConsoleCommand m_bindSetCommand;

	private ConsoleCommand m_bindCommand;

	private ConsoleCommand m_bindAxisCommand;

	private ConsoleCommand m_scaleAxisCommand;

	private ConsoleCommand m_deadzoneCommand;

	/// <summary>
	/// Two independent blocks: this one is set through PlayerInputIgnored's setter, the paused one
	/// through SetPlayerInputIgnoredPaused. Input counts as ignored while either is set, so
	/// clearing one leaves the other in force.
	/// </summary>
	private bool m_ignorePlayerInput;

	private bool m_ignorePlayerInputPaused;

	private static float m_idleDeadzoneThreshold = 0.25f;

	public InputSystem()
	{
	}

	public static float IdleDeadzoneThreshold
	{
		get
		{
			return InputSystem.m_idleDeadzoneThreshold;
		}
		set
		{
			InputSystem.m_idleDeadzoneThreshold = value;
		}
	}

	/// <summary>
	/// Counts Unity joystick names through the backend's cached count, which is refreshed at most
	/// once per second, so a plug or unplug can show up to a second late.
	/// </summary>
	public static bool IsGamepadConnected()
	{
		InputSystem inputSystem = Game.Acquire<InputSystem>();
		bool result;
		if (inputSystem == null)
		{
			result = false;
		}
		else if (inputSystem.InputInterface == null)
		{
			result = false;
		}
		else if (inputSystem.InputInterface.GetControllerCount() > 0)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public bool PlayerInputIgnored
	{
		get
		{
			return this.m_ignorePlayerInput || this.m_ignorePlayerInputPaused;
		}
		set
		{
			this.m_ignorePlayerInput = value;
		}
	}

	private bool PlayerInputIgnoredPaused
	{
		get
		{
			return this.m_ignorePlayerInputPaused;
		}
		set
		{
			this.m_ignorePlayerInputPaused = value;
		}
	}

	public static bool IsPlayerInputIgnored()
	{
		InputSystem inputSystem = Game.Acquire<InputSystem>();
		return inputSystem != null && inputSystem.PlayerInputIgnored;
	}

	public static void SetPlayerInputIgnored(bool ignore)
	{
		InputSystem inputSystem = Game.Acquire<InputSystem>();
		if (inputSystem == null)
		{
			return;
		}
		inputSystem.PlayerInputIgnored = ignore;
	}

	public static void SetPlayerInputIgnoredPaused(bool ignore)
	{
		InputSystem inputSystem = Game.Acquire<InputSystem>();
		if (inputSystem == null)
		{
			return;
		}
		inputSystem.PlayerInputIgnoredPaused = ignore;
	}

	/// <summary>
	/// Input is blocked only when forceCheck is false and a DebugConsole exists and is enabled, so
	/// keys typed into an open console do not also act as game input. With no DebugConsole, input
	/// always passes.
	/// </summary>
	private static bool ShouldCheckInput(bool forceCheck = false)
	{
		bool result;
		if (forceCheck)
		{
			result = true;
		}
		else
		{
			DebugConsole debugConsole = Game.Acquire<DebugConsole>();
			if (debugConsole != null)
			{
				if (debugConsole.Enabled)
				{
					result = false;
					return result;
				}
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// This and each Get* wrapper below query UnityEngine.Input only when ShouldCheckInput allows
	/// it, otherwise reporting false or a zero axis. Pass forceCheck to read input while the
	/// console is open.
	/// </summary>
	public static bool GetButtonDown(string button, bool forceCheck = false)
	{
		bool result;
		if (InputSystem.ShouldCheckInput(forceCheck))
		{
			result = Input.GetButtonDown(button);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public static bool GetButtonUp(string button, bool forceCheck = false)
	{
		bool result;
		if (InputSystem.ShouldCheckInput(forceCheck))
		{
			result = Input.GetButtonUp(button);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public static bool GetKeyDown(string button, bool forceCheck = false)
	{
		bool result;
		if (InputSystem.ShouldCheckInput(forceCheck))
		{
			result = Input.GetKeyDown(button);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public static bool GetKeyDown(KeyCode button, bool forceCheck = false)
	{
		bool result;
		if (InputSystem.ShouldCheckInput(forceCheck))
		{
			result = Input.GetKeyDown(button);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public static bool GetKey(string button, bool forceCheck = false)
	{
		bool result;
		if (InputSystem.ShouldCheckInput(forceCheck))
		{
			result = Input.GetKey(button);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public static bool GetKey(KeyCode button, bool forceCheck = false)
	{
		bool result;
		if (InputSystem.ShouldCheckInput(forceCheck))
		{
			result = Input.GetKey(button);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public static bool GetKeyUp(string button, bool forceCheck = false)
	{
		bool result;
		if (InputSystem.ShouldCheckInput(forceCheck))
		{
			result = Input.GetKeyUp(button);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public static bool GetKeyUp(KeyCode button, bool forceCheck = false)
	{
		bool result;
		if (InputSystem.ShouldCheckInput(forceCheck))
		{
			result = Input.GetKeyUp(button);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public static float GetAxis(string axis, bool forceCheck = false)
	{
		float result;
		if (InputSystem.ShouldCheckInput(forceCheck))
		{
			result = Input.GetAxis(axis);
		}
		else
		{
			result = 0f;
		}
		return result;
	}

	public static float GetAxisRaw(string axis, bool forceCheck = false)
	{
		float result;
		if (InputSystem.ShouldCheckInput(forceCheck))
		{
			result = Input.GetAxisRaw(axis);
		}
		else
		{
			result = 0f;
		}
		return result;
	}

	/// <summary>
	/// The backend removes every device from last to first, dropping each device's session user. It
	/// also clears its prompt flags so the no-device prompt can show again.
	/// </summary>
	public static void RemoveAllDevices()
	{
		InputSystem inputSystem = Game.Acquire<InputSystem>();
		if (inputSystem == null)
		{
			return;
		}
		if (inputSystem.InputInterface == null)
		{
			return;
		}
		inputSystem.InputInterface.RemoveAllDevices();
	}

	/// <summary>
	/// m_debugInput must exist before the first OnUpdate, which reads it unconditionally.
	/// </summary>
	public override void OnStart()
	{
		this.m_debugInput = new ConsoleVariable("in_debug", 0, VarFlag.Public);
		this.m_unbindAllCommand = new ConsoleCommand("unbindall", "Removes every input binding of every bindset", new ConsoleCommandFn(this.UnbindAllCommandFn), DebugConsole.CommandFlag.Public);
		this.m_bindSetCommand = new ConsoleCommand("bindset", "bindset <index>: the bindset the next bindings go to", new ConsoleCommandFn(this.BindSetCommandFn), DebugConsole.CommandFlag.Public);
		this.m_bindCommand = new ConsoleCommand("bind", "bind <KeyCode> <Action> [value]: binds a key or button to an action", new ConsoleCommandFn(this.BindCommandFn), DebugConsole.CommandFlag.Public);
		this.m_bindAxisCommand = new ConsoleCommand("bindaxis", "bindaxis <axis> <Action>: binds a controller axis to an action", new ConsoleCommandFn(this.BindAxisCommandFn), DebugConsole.CommandFlag.Public);
		this.m_scaleAxisCommand = new ConsoleCommand("scaleaxis", "scaleaxis <axis> <scale>: scales a bound axis", new ConsoleCommandFn(this.ScaleAxisCommandFn), DebugConsole.CommandFlag.Public);
		this.m_deadzoneCommand = new ConsoleCommand("deadzone", "deadzone <axis> <deadzone>: sets the deadzone of a bound axis", new ConsoleCommandFn(this.DeadzoneCommandFn), DebugConsole.CommandFlag.Public);
	}

	/// <summary>
	/// args[0] is the command word and argCount counts it, so 'bind Space' has 2 entries, fewer
	/// than 3, and only prints the help text. Returns null after logging when the backend is
	/// missing or arguments are short, otherwise the backend's shared bindings.
	/// </summary>
	private InputBindings GetConsoleBindings(ConsoleCommand command, string[] args, int argCount)
	{
		if (this.m_interface == null)
		{
			Logging.LogError(command.Name + " - no input system");
			return null;
		}
		if (args.Length < argCount)
		{
			command.LogToConsole(command.Help);
			return null;
		}
		return this.m_interface.Bindings;
	}

	private void UnbindAllCommandFn(string command, string[] args)
	{
		InputBindings consoleBindings = this.GetConsoleBindings(this.m_unbindAllCommand, args, 1);
		if (consoleBindings != null)
		{
			consoleBindings.UnbindAll();
		}
	}

	private void BindSetCommandFn(string command, string[] args)
	{
		InputBindings consoleBindings = this.GetConsoleBindings(this.m_bindSetCommand, args, 2);
		if (consoleBindings == null)
		{
			return;
		}
		// The -1 fallback and any value at or past Bindset.Count are rejected with a warning
		// before the cast, so BindSet only receives a defined bindset.
		int num = StringUtils.StringToInteger(args[1], -1);
		if (num < 0 || num >= (int)InputPrefs.Bindset.Count)
		{
			Logging.LogWarning("BINDSET index is out of range: " + args[1]);
			return;
		}
		consoleBindings.BindSet = (InputPrefs.Bindset)num;
	}

	private void BindCommandFn(string command, string[] args)
	{
		InputBindings consoleBindings = this.GetConsoleBindings(this.m_bindCommand, args, 3);
		if (consoleBindings != null)
		{
			// The optional fourth argument is the bound value: 'bind Space Jump' binds 1, 'bind
			// Space Jump 0.5' binds 0.5.
			float value = (args.Length > 3) ? StringUtils.StringToFloat(args[3], 1f) : 1f;
			consoleBindings.CreateBinding(args[1], args[2], value);
		}
	}

	private void BindAxisCommandFn(string command, string[] args)
	{
		InputBindings consoleBindings = this.GetConsoleBindings(this.m_bindAxisCommand, args, 3);
		if (consoleBindings != null)
		{
			// The axis index is passed on as parsed, with -1 given as the fallback.
			consoleBindings.CreateAxisBinding(StringUtils.StringToInteger(args[1], -1), args[2]);
		}
	}

	private void ScaleAxisCommandFn(string command, string[] args)
	{
		InputBindings consoleBindings = this.GetConsoleBindings(this.m_scaleAxisCommand, args, 3);
		if (consoleBindings != null)
		{
			// Scale is parsed with 1 as the fallback. The deadzone command below uses 0 instead.
			consoleBindings.ScaleAxis(StringUtils.StringToInteger(args[1], -1), StringUtils.StringToFloat(args[2], 1f));
		}
	}

	private void DeadzoneCommandFn(string command, string[] args)
	{
		InputBindings consoleBindings = this.GetConsoleBindings(this.m_deadzoneCommand, args, 3);
		if (consoleBindings != null)
		{
			consoleBindings.Deadzone(StringUtils.StringToInteger(args[1], -1), StringUtils.StringToFloat(args[2], 0f));
		}
	}

	public override void OnLateStart()
	{
		// The backend must exist before the config script runs. The script's bind commands go
		// through GetConsoleBindings, which rejects them while m_interface is null.
		this.m_interface = InputSystemFactory.CreateInputSystem();
		this.m_interface.Init();
		InputSystem.LoadInputConfig(FilePaths.InputConfigFilename);
		// Subscribing last keeps notifications away from OnSystemNotification, which uses
		// m_interface without a check, until the backend exists.
		SystemNotifier.Instance.Subscribe(this);
	}

	public override void OnShutdown()
	{
		base.OnShutdown();
		// Unsubscribes so the notifier stops calling into this system after shutdown.
		SystemNotifier.Instance.Unsubscribe(this);
	}

	/// <summary>
	/// A settings-loaded notification pushes per-user settings to every device. Notification 1
	/// carrying a SessionManager.UserEventArgs removes that device through RemoveDeviceByID, which
	/// leaves the session untouched and clears the master joystick if it matched. All other
	/// notifications and argument types are ignored.
	/// </summary>
	public void OnSystemNotification(uint notification, uint subnotification, EventArgs args)
	{
		if (notification == SystemNotifier.EventType.INPUT_DEVICES_SETTINGS_LOADED)
		{
			this.UpdateDeviceSettings();
			return;
		}
		if (notification != 1u)
		{
			return;
		}
		if (args == null)
		{
			return;
		}
		SessionManager.UserEventArgs userEventArgs = args as SessionManager.UserEventArgs;
		if (userEventArgs != null)
		{
			this.m_interface.RemoveDeviceByID(userEventArgs.DeviceID);
		}
	}

	/// <summary>
	/// Each device receives the session user index for its ID. With no SessionManager, no device is
	/// updated.
	/// </summary>
	private void UpdateDeviceSettings()
	{
		SessionManager sessionManager = Game.Acquire<SessionManager>();
		int deviceCount = this.m_interface.GetDeviceCount();
		for (int i = 0; i < deviceCount; i++)
		{
			InputDevice deviceByIndex = this.m_interface.GetDeviceByIndex(i);
			if (deviceByIndex != null && sessionManager != null)
			{
				deviceByIndex.UpdateSettings(sessionManager.GetUserIndexByDeviceId(deviceByIndex.ID));
			}
		}
	}

	/// <summary>
	/// The config is a console script, so each line runs as a command such as bind or bindset.
	/// SaveInputConfig writes a file in that form, so a saved config can be replayed here. Nothing
	/// runs without a DebugConsole.
	/// </summary>
	public static void LoadInputConfig(string path)
	{
		DebugConsole debugConsole = Game.Acquire<DebugConsole>();
		if (debugConsole != null)
		{
			debugConsole.ExecScript(path);
		}
	}

	public static void SaveInputConfig(string path)
	{
		InputSystem inputSystem = Game.Acquire<InputSystem>();
		if (inputSystem == null)
		{
			Logging.LogError("Failed to find InputSystem", new object[0]);
			return;
		}
		string bindingCommands = inputSystem.InputInterface.Bindings.GetBindingCommands();
		// StreamWriter overwrites any existing file at path.
		using (StreamWriter streamWriter = new StreamWriter(path))
		{
			streamWriter.Write(bindingCommands);
		}
	}

	/// <summary>
	/// Debug hotkeys toggle input recording and playback. F1 records and F2 plays on device 0, F3
	/// and F4 do the same on device 1, and F5 and F6 toggle recording or playback on every device.
	/// Only the first pressed key in that order is handled in a frame. Each toggle starts from idle
	/// or stops the matching activity, so F1 while device 0 is playing does nothing.
	/// </summary>
	private void UpdateInputRecording()
	{
		if (InputSystem.GetKeyDown(KeyCode.F1))
		{
			if (this.m_interface.GetDeviceCount() < 1)
			{
				return;
			}
			InputDevice deviceByIndex = this.m_interface.GetDeviceByIndex(0);
			if (deviceByIndex == null)
			{
				return;
			}
			if (deviceByIndex.InputRecording.IsIdle())
			{
				deviceByIndex.InputRecording.StartRecording();
			}
			else if (deviceByIndex.InputRecording.IsRecording())
			{
				deviceByIndex.InputRecording.StopRecording();
			}
		}
		else if (InputSystem.GetKeyDown(KeyCode.F2))
		{
			if (this.m_interface.GetDeviceCount() < 1)
			{
				return;
			}
			InputDevice deviceByIndex2 = this.m_interface.GetDeviceByIndex(0);
			if (deviceByIndex2 == null)
			{
				return;
			}
			if (deviceByIndex2.InputRecording.IsIdle())
			{
				deviceByIndex2.InputRecording.StartPlaying();
			}
			else if (deviceByIndex2.InputRecording.IsPlaying())
			{
				deviceByIndex2.InputRecording.StopPlaying();
			}
		}
		else if (InputSystem.GetKeyDown(KeyCode.F3))
		{
			if (this.m_interface.GetDeviceCount() < 2)
			{
				return;
			}
			InputDevice deviceByIndex3 = this.m_interface.GetDeviceByIndex(1);
			if (deviceByIndex3 == null)
			{
				return;
			}
			if (deviceByIndex3.InputRecording.IsIdle())
			{
				deviceByIndex3.InputRecording.StartRecording();
			}
			else if (deviceByIndex3.InputRecording.IsRecording())
			{
				deviceByIndex3.InputRecording.StopRecording();
			}
		}
		else if (InputSystem.GetKeyDown(KeyCode.F4))
		{
			if (this.m_interface.GetDeviceCount() < 2)
			{
				return;
			}
			InputDevice deviceByIndex4 = this.m_interface.GetDeviceByIndex(1);
			if (deviceByIndex4 == null)
			{
				return;
			}
			if (deviceByIndex4.InputRecording.IsIdle())
			{
				deviceByIndex4.InputRecording.StartPlaying();
			}
			else if (deviceByIndex4.InputRecording.IsPlaying())
			{
				deviceByIndex4.InputRecording.StopPlaying();
			}
		}
		else if (InputSystem.GetKeyDown(KeyCode.F5))
		{
			if (this.m_interface.GetDeviceCount() < 1)
			{
				return;
			}
			int deviceCount = this.m_interface.GetDeviceCount();
			for (int i = 0; i < deviceCount; i++)
			{
				InputDevice deviceByIndex5 = this.m_interface.GetDeviceByIndex(i);
				if (deviceByIndex5 != null)
				{
					if (deviceByIndex5.InputRecording.IsIdle())
					{
						deviceByIndex5.InputRecording.StartRecording();
					}
					else if (deviceByIndex5.InputRecording.IsRecording())
					{
						deviceByIndex5.InputRecording.StopRecording();
					}
				}
			}
		}
		else if (InputSystem.GetKeyDown(KeyCode.F6))
		{
			if (this.m_interface.GetDeviceCount() < 1)
			{
				return;
			}
			int deviceCount2 = this.m_interface.GetDeviceCount();
			for (int j = 0; j < deviceCount2; j++)
			{
				InputDevice deviceByIndex6 = this.m_interface.GetDeviceByIndex(j);
				if (deviceByIndex6 == null)
				{
					// Unlike the F5 loop, which skips a null device, this loop stops at the first
					// one.
					break;
				}
				if (deviceByIndex6.InputRecording.IsIdle())
				{
					deviceByIndex6.InputRecording.StartPlaying();
				}
				else if (deviceByIndex6.InputRecording.IsPlaying())
				{
					deviceByIndex6.InputRecording.StopPlaying();
				}
			}
		}
	}

	/// <summary>
	/// Any device reporting activity resets the gamestate idle timers. The loop keeps going, so
	/// several active devices reset them several times in one frame. Without a GamestateManager
	/// instance the method returns at the first active device.
	/// </summary>
	private void CheckForIdleInput()
	{
		int deviceCount = this.m_interface.GetDeviceCount();
		for (int i = 0; i < deviceCount; i++)
		{
			InputDevice deviceByIndex = this.m_interface.GetDeviceByIndex(i);
			if (deviceByIndex == null)
			{
				break;
			}
			if (!deviceByIndex.IsIdle())
			{
				if (!GameObjectSingleton<GamestateManager>.HasInstance())
				{
					return;
				}
				GameObjectSingleton<GamestateManager>.Instance.ResetIdleTimers();
			}
		}
	}

	public override void OnUpdate()
	{
		DebugTools.BeginProfile("InputSystem");
		DebugTools.BeginProfile("InputSystem/Interface.Update");
		this.m_interface.Update();
		DebugTools.EndProfile();
		DebugTools.BeginProfile("InputSystem/UpdateInputRecording");
		this.UpdateInputRecording();
		DebugTools.EndProfile();
		DebugTools.BeginProfile("InputSystem/CheckForIdleInput");
		this.CheckForIdleInput();
		DebugTools.EndProfile();
		// Both branches end the outer InputSystem profile section opened at the start. The proxy
		// exists only while in_debug is at least 1.
		if (this.m_debugInput.Integer < 1)
		{
			if (this.m_monoBehaviourProxy != null)
			{
				MonoBehaviourProxy.Destroy(this.m_monoBehaviourProxy);
			}
			DebugTools.EndProfile();
		}
		else
		{
			if (this.m_monoBehaviourProxy == null)
			{
				this.m_monoBehaviourProxy = MonoBehaviourProxy.Create();
				this.m_monoBehaviourProxy.SetObject(this);
			}
			DebugTools.EndProfile();
		}
	}

	/// <summary>
	/// Null before OnLateStart.
	/// </summary>
	public InputSystemBase InputInterface
	{
		get
		{
			return this.m_interface;
		}
	}

	/// <summary>
	/// Resolves through the session's master user and its device ID, not through the backend's
	/// MasterJoystick. Null when there is no SessionManager, no master user, or no device with that
	/// ID.
	/// </summary>
	public static InputDevice MasterInputDevice
	{
		get
		{
			InputDevice result;
			SessionManager sessionManager;
			if ((sessionManager = Game.Acquire<SessionManager>()) == null)
			{
				result = null;
				return result;
			}
			SessionUser masterUser;
			if ((masterUser = sessionManager.GetMasterUser()) == null)
			{
				result = null;
				return result;
			}
			result = InputSystem.GetDevicebyId(masterUser.DeviceID);
			return result;
		}
	}

	/// <summary>
	/// Only changes the backend's MasterJoystick. MasterInputDevice reads the session's master user
	/// and is unaffected.
	/// </summary>
	public static void SetMasterInputDeviceID(int id)
	{
		InputSystem inputSystem = Game.Acquire<InputSystem>();
		if (inputSystem == null)
		{
			return;
		}
		if (inputSystem.InputInterface == null)
		{
			return;
		}
		inputSystem.InputInterface.SetMasterIputDevice(id);
	}

	/// <summary>
	/// Device of the session user at index 1, with the same null cases as MasterInputDevice.
	/// </summary>
	public static InputDevice SecondaryInputDevice
	{
		get
		{
			InputDevice result;
			SessionManager sessionManager;
			if ((sessionManager = Game.Acquire<SessionManager>()) == null)
			{
				result = null;
				return result;
			}
			SessionUser userAtIndex;
			if ((userAtIndex = sessionManager.GetUserAtIndex(1)) == null)
			{
				result = null;
				return result;
			}
			result = InputSystem.GetDevicebyId(userAtIndex.DeviceID);
			return result;
		}
	}

	/// <summary>
	/// This and the following static lookups return null or 0 when the system or its backend is
	/// missing, otherwise the backend's own answer.
	/// </summary>
	public static InputDevice GetDevicebyId(int deviceId)
	{
		InputSystem inputSystem = Game.Acquire<InputSystem>();
		InputDevice result;
		if (inputSystem == null)
		{
			result = null;
		}
		else if (inputSystem.InputInterface == null)
		{
			result = null;
		}
		else
		{
			result = inputSystem.InputInterface.GetInputDevice(deviceId);
		}
		return result;
	}

	public static int GetDeviceCount()
	{
		InputSystem inputSystem = Game.Acquire<InputSystem>();
		int result;
		if (inputSystem == null)
		{
			result = 0;
		}
		else if (inputSystem.InputInterface == null)
		{
			result = 0;
		}
		else
		{
			result = inputSystem.InputInterface.GetDeviceCount();
		}
		return result;
	}

	public static InputDevice GetDeviceByIndex(int index)
	{
		InputSystem inputSystem = Game.Acquire<InputSystem>();
		InputDevice result;
		if (inputSystem == null)
		{
			result = null;
		}
		else if (inputSystem.InputInterface == null)
		{
			result = null;
		}
		else
		{
			result = inputSystem.InputInterface.GetDeviceByIndex(index);
		}
		return result;
	}

	/// <summary>
	/// Devices of session users 0 and 1 get the primary and secondary bindsets. Other devices keep
	/// theirs.
	/// </summary>
	public static void UpdateBindsetAssignments()
	{
		InputSystem inputSystem = Game.Acquire<InputSystem>();
		if (inputSystem == null)
		{
			return;
		}
		if (inputSystem.InputInterface == null)
		{
			return;
		}
		inputSystem.InputInterface.UpdateBindsetAssignments();
	}

	/// <summary>
	/// Labels stack down the right quarter of the screen from y 25, one 25-pixel row per non-idle
	/// device. With devices 0 and 2 busy, rows land at y 25 and 50 and name inputs 0 and 2.
	/// </summary>
	public void OnDrawRecordingGUI()
	{
		int deviceCount = this.m_interface.GetDeviceCount();
		float num = 25f;
		for (int i = 0; i < deviceCount; i++)
		{
			InputDevice deviceByIndex = this.m_interface.GetDeviceByIndex(i);
			if (deviceByIndex != null)
			{
				if (!deviceByIndex.InputRecording.IsIdle())
				{
					string empty = string.Empty;
					if (deviceByIndex.InputRecording.IsRecording())
					{
						empty = "Input " + i + " recording.";
					}
					else if (deviceByIndex.InputRecording.IsPlaying())
					{
						empty = "Input " + i + " playing.";
					}
					GUI.Label(new Rect((float)Screen.width * 0.75f, num, (float)Screen.width * 0.25f, 25f), empty);
					num += 25f;
				}
			}
		}
	}

	/// <summary>
	/// Recording labels and the backend's own debug GUI are always drawn. The device panel between
	/// them needs in_debug at least 1 or m_forceDebugGUI.
	/// </summary>
	private void DrawDebugGUI()
	{
		if (this.m_interface == null)
		{
			return;
		}
		this.OnDrawRecordingGUI();
		if (this.m_debugInput.Integer >= 1 || this.m_forceDebugGUI)
		{
			GUI.Label(new Rect(5f, 25f, 550f, 25f), this.m_interface.GetName() + " - MasterJoystick ID: " + this.m_interface.MasterJoystick);
			InputDevice[] devices = this.m_interface.GetDevices();
			int num = devices.Length;
			if (num < 1)
			{
				GUI.Label(new Rect(5f, 50f, 350f, 25f), "No devices registered...");
				// With no registered device, lists the joysticks Unity reports, so a connected pad
				// without a device still shows.
				if (Input.GetJoystickNames().Length > 0)
				{
					string text = string.Empty;
					string[] joystickNames = Input.GetJoystickNames();
					int i = 0;
					int num2 = joystickNames.Length;
					while (i < num2)
					{
						text = text + " [" + joystickNames[i] + "] ";
						i++;
					}
					GUI.Label(new Rect(5f, 75f, (float)Screen.width - 5f, 50f), "Connected: " + text);
				}
			}
			else
			{
				// Screen width is split into equal columns, one per device. At 1920 pixels and 2
				// devices each column is 960 wide, starting at x 5 and 965.
				float num3 = (float)Screen.width / (float)num;
				float num4 = 45f;
				int num5 = 0;
				InputDevice[] array = devices;
				int j = 0;
				int num6 = array.Length;
				while (j < num6)
				{
					InputDevice inputDevice = array[j];
					float x = (float)num5 * num3 + 5f;
					Rect position = new Rect(x, num4, num3, 50f);
					// The master device is yellow and the third and later devices are grey. Grey
					// wins if both apply, and white is restored after either.
					if (inputDevice.ID == this.m_interface.MasterJoystick)
					{
						GUI.color = Color.yellow;
					}
					if (num5 >= 2)
					{
						GUI.color = Color.grey;
					}
					GUI.Label(new Rect(position.x, position.y, position.width, position.height), string.Concat(new object[]
					{
						inputDevice.Name,
						" id: ",
						inputDevice.ID,
						" Bindset: ",
						inputDevice.BindSet
					}));
					if (inputDevice.ID == this.m_interface.MasterJoystick || num5 >= 2)
					{
						GUI.color = Color.white;
					}
					// Below the title, each axis value and then each key from GetKeys gets its own
					// 20-pixel row, starting 25 under the column top at y 45.
					float num7 = 25f;
					float[] axis = inputDevice.GetAxis();
					int k = 0;
					int num8 = axis.Length;
					while (k < num8)
					{
						float num9 = axis[k];
						GUI.Label(new Rect(position.x, position.y + num7, num3, 25f), string.Empty + num9);
						num7 += 20f;
						k++;
					}
					KeyCode[] keys = inputDevice.GetKeys();
					int l = 0;
					int num10 = keys.Length;
					while (l < num10)
					{
						KeyCode keyCode = keys[l];
						GUI.Label(new Rect(position.x, position.y + num7, num3, 25f), keyCode.ToString());
						num7 += 20f;
						l++;
					}
					num7 += 20f;
					num5++;
					j++;
				}
			}
		}
		this.m_interface.OnDrawDebugGUI();
	}

	public void OnGUIProxy()
	{
		this.DrawDebugGUI();
	}
}
