/*
 * Abstract platform input backend holding the active InputDevice list, one InputBindings shared by
 * every device it creates, the master joystick ID and the controller-profile and override data
 * loaded from JSON. Init loads controller profiles, and LoadInputOverrides reads an override
 * manifest and then each listed file. Update runs per frame: it refreshes the controller count and
 * calls OnDeviceChanged when it changes, creates a device in game when a joystick without one
 * presses a button, drops disconnected devices and updates the rest. It then hides or shows the
 * input-initialization prompt depending on whether any device exists. Adding a device can make it
 * the master, applies matching overrides and sends a notification.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public abstract class InputSystemBase
{
	/// <summary>
	/// IM_NONE means every mode counts as supported.
	/// </summary>
	public MIVIRO.InputMode m_inputSupport;

	/// <summary>
	/// Controller count seen by the previous Update. A change triggers OnDeviceChanged.
	/// </summary>
	protected int m_joysticksConnected;

	/// <summary>
	/// -1 means no master. It is set by the first added device with a valid ID and cleared when the
	/// master device is removed.
	/// </summary>
	protected int m_masterJoystick = -1;

	protected List<InputDevice> m_devices = new List<InputDevice>();

	/// <summary>
	/// Category mapped to a list of name fragments. A device matches when its name contains any
	/// fragment.
	/// </summary>
	protected Dictionary<string, List<string>> m_controllerProfiles = new Dictionary<string, List<string>>();

	protected InputBindings m_inputBindings = new InputBindings();

	/// <summary>
	/// Set once a device exists and the prompt has been hidden. Cleared when the prompt is shown or
	/// all devices are removed.
	/// </summary>
	private bool m_deviceInitialized;

	/// <summary>
	/// Keeps the no-device prompt from being shown again every frame until a device appears or all
	/// devices are removed.
	/// </summary>
	private bool m_devicePrompted;

	private UIManager m_uiManager;

	/// <summary>
	/// Real-time timer that limits GetControllerCount's query of Unity's joystick names to once per
	/// second.
	/// </summary>
	private TimerReal m_controllerConnectedTimer = new TimerReal();

	private int m_lastConnectedControllerCount;

	/// <summary>
	/// Filled by LoadInputOverrides. The first mapping with a name fragment that matches a device
	/// is the one applied to it.
	/// </summary>
	private List<MIVIRO.InputOverrideMapping> m_inputMappingOverrides = new List<MIVIRO.InputOverrideMapping>();

	private List<string> m_inputOverrideFiles = new List<string>();

	protected InputSystemBase()
	{
	}

	public MIVIRO.InputMode InputSupport
	{
		get
		{
			return this.m_inputSupport;
		}
		set
		{
			this.m_inputSupport = value;
		}
	}

	public void SetInputSupport(MIVIRO.InputMode mode)
	{
		this.m_inputSupport = mode;
	}

	/// <summary>
	/// With IM_NONE every mode is supported, otherwise only the set mode. InputModeExclusive
	/// differs only there: with IM_NONE set, it is true just for IM_NONE itself.
	/// </summary>
	public bool InputModeSupported(MIVIRO.InputMode support)
	{
		bool result;
		if (this.m_inputSupport == MIVIRO.InputMode.IM_NONE)
		{
			result = true;
		}
		else
		{
			if (support == this.m_inputSupport)
			{
				result = true;
				return result;
			}
			result = false;
		}
		return result;
	}

	public bool InputModeExclusive(MIVIRO.InputMode support)
	{
		return support == this.m_inputSupport;
	}

	public int MasterJoystick
	{
		get
		{
			return this.m_masterJoystick;
		}
		set
		{
			this.m_masterJoystick = value;
		}
	}

	public static bool UseAltControlMapping
	{
		get;
		set;
	}

	public virtual UnityEngine.KeyCode[] GetKeys()
	{
		return null;
	}

	public virtual float[] GetAxis()
	{
		return null;
	}

	public virtual string[] GetDeviceNames()
	{
		return null;
	}

	/// <summary>
	/// Returns a new array, so callers can iterate while devices are added or removed.
	/// </summary>
	public InputDevice[] GetDevices()
	{
		return this.m_devices.ToArray();
	}

	public virtual bool IsEnabled()
	{
		return true;
	}

	public virtual string GetName()
	{
		return string.Empty;
	}

	public virtual void Load()
	{
	}

	public virtual void Save()
	{
	}

	public InputBindings Bindings
	{
		get
		{
			return this.m_inputBindings;
		}
	}

	/// <summary>
	/// Overrides are tried in load order and each name fragment by case-sensitive substring. The
	/// first hit is applied and the rest are skipped, so a fragment 'Pad' matches 'Wireless Pad 2'.
	/// </summary>
	private bool ApplyInputMappingOverrides(InputDevice device)
	{
		for (int i = 0; i < this.m_inputMappingOverrides.Count; i++)
		{
			MIVIRO.InputOverrideMapping inputOverrideMapping = this.m_inputMappingOverrides[i];
			for (int j = 0; j < inputOverrideMapping.m_names.Count; j++)
			{
				if (device.Name.Contains(inputOverrideMapping.m_names[j]))
				{
					device.ApplyInputMappingOverride(inputOverrideMapping);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The first call queries Unity and starts the timer. Later calls query again only after the
	/// timer reports 1 elapsed and otherwise return the cached count, so calls at 0, 0.5 and 1.2
	/// seconds query, reuse, then query.
	/// </summary>
	public int GetControllerCount()
	{
		int result;
		if (!this.m_controllerConnectedTimer.IsTiming())
		{
			this.m_lastConnectedControllerCount = Input.GetJoystickNames().Length;
			this.m_controllerConnectedTimer.StartTiming();
			result = this.m_lastConnectedControllerCount;
		}
		else if (this.m_controllerConnectedTimer.HasElapsed(1f))
		{
			this.m_lastConnectedControllerCount = Input.GetJoystickNames().Length;
			this.m_controllerConnectedTimer.StartTiming();
			result = this.m_lastConnectedControllerCount;
		}
		else
		{
			result = this.m_lastConnectedControllerCount;
		}
		return result;
	}

	/// <summary>
	/// An unknown category returns false.
	/// </summary>
	protected bool ControllerProfileExists(string category, string name)
	{
		List<string> list;
		if (this.m_controllerProfiles.TryGetValue(category, out list))
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (name.Contains(list[i]))
				{
					return true;
				}
			}
		}
		return false;
	}

	public void InputOverridesDataFileOpened()
	{
		this.m_inputOverrideFiles.Clear();
	}

	public void HandleInputOverridesJSONObject(JSONObject obj)
	{
		// Manifest objects without FILENAME are skipped.
		string @string = JSONUtil.GetString(obj, "FILENAME", string.Empty);
		if (@string.Length > 0)
		{
			this.m_inputOverrideFiles.Add(@string);
		}
	}

	/// <summary>
	/// The manifest callbacks fill m_inputOverrideFiles. Each name is then resolved under
	/// Application.streamingAssetsPath and loaded, and files that fail to load are logged and left
	/// out.
	/// </summary>
	protected void LoadInputOverrides()
	{
		this.m_inputMappingOverrides.Clear();
		JSONFile jsonfile = new JSONFile();
		jsonfile.Load(FilePaths.InputOverridesManifestFilename, new JSONFile.JSONObjectSuccessfulReadCallback(this.InputOverridesDataFileOpened), new JSONFile.JSONObjectCallback(this.HandleInputOverridesJSONObject));
		for (int i = 0; i < this.m_inputOverrideFiles.Count; i++)
		{
			string path = Path.Combine(Application.streamingAssetsPath, this.m_inputOverrideFiles[i]);
			MIVIRO.InputOverrideMapping inputOverrideMapping = new MIVIRO.InputOverrideMapping();
			if (inputOverrideMapping.Load(path))
			{
				this.m_inputMappingOverrides.Add(inputOverrideMapping);
			}
			else
			{
				Logging.Log("Failed to parse...", false);
			}
		}
	}

	public void DataFileOpened()
	{
		this.m_controllerProfiles.Clear();
	}

	/// <summary>
	/// A missing CATEGORY groups the name under the empty string. A missing NAME adds an empty
	/// fragment, which every device name contains, so ControllerProfileExists is then true for that
	/// category.
	/// </summary>
	public void HandleJSONObject(JSONObject obj)
	{
		string @string = JSONUtil.GetString(obj, "CATEGORY", string.Empty);
		string string2 = JSONUtil.GetString(obj, "NAME", string.Empty);
		List<string> list;
		if (this.m_controllerProfiles.TryGetValue(@string, out list))
		{
			list.Add(string2);
		}
		else
		{
			List<string> list2 = new List<string>();
			list2.Add(string2);
			this.m_controllerProfiles.Add(@string, list2);
		}
	}

	public virtual void Init()
	{
		JSONFile jsonfile = new JSONFile();
		jsonfile.Load(FilePaths.ControllerProfileFilename, new JSONFile.JSONObjectSuccessfulReadCallback(this.DataFileOpened), new JSONFile.JSONObjectCallback(this.HandleJSONObject));
	}

	public virtual void Update()
	{
		DebugTools.BeginProfile("InputSystemBase.Update");
		int controllerCount = this.GetControllerCount();
		if (controllerCount != this.m_joysticksConnected)
		{
			this.m_joysticksConnected = controllerCount;
			this.OnDeviceChanged();
		}
		DebugTools.BeginProfile("InputSystemBase.Update/Poll");
		// A joystick can only claim a device once the game state reaches GS_InGame.
		if (GameObjectSingleton<GamestateManager>.Instance.GetGamestate() >= GameState.GS_InGame)
		{
			this.PollForJoystickEvents();
		}
		DebugTools.EndProfile();
		DebugTools.BeginProfile("InputSystemBase.Update/UpdateDevices");
		this.UpdateDevices();
		DebugTools.EndProfile();
		// The outer Update profile section is ended once in each branch.
		if (this.m_devices.Count > 0)
		{
			// On the first frame with a device, hides the prompt. Outside demo builds this also
			// clears m_devicePrompted, so losing every device later prompts again, and pauses the
			// game while in the default zone.
			if (!this.m_deviceInitialized)
			{
				if (MIVIRO.Build.DemoBuild)
				{
					if (!this.m_uiManager)
					{
						this.m_uiManager = Game.AcquireComponent<UIManager>();
					}
					this.m_uiManager.ShowInputInitalization(false, 0f);
					this.m_deviceInitialized = true;
				}
				else
				{
					if (!this.m_uiManager)
					{
						this.m_uiManager = Game.AcquireComponent<UIManager>();
					}
					this.m_uiManager.ShowInputInitalization(false, 0f);
					this.m_deviceInitialized = true;
					this.m_devicePrompted = false;
					if (ZoneManager.Instance.InDefaultZone)
					{
						GameObjectSingleton<GamestateManager>.Instance.SetPaused(true, true);
					}
				}
			}
			DebugTools.EndProfile();
		}
		else
		{
			// Outside demo builds, prompts once when in game with no device, passing a timeout of
			// 0.
			if (!MIVIRO.Build.DemoBuild && GameObjectSingleton<GamestateManager>.Instance.GetGamestate() >= GameState.GS_InGame && !this.m_devicePrompted)
			{
				DebugTools.BeginProfile("InputSystemBase/Device Prompted");
				float timeout = 0f;
				if (!this.m_uiManager)
				{
					this.m_uiManager = Game.AcquireComponent<UIManager>();
				}
				this.m_uiManager.ShowInputInitalization(true, timeout);
				this.m_deviceInitialized = false;
				this.m_devicePrompted = true;
				DebugTools.EndProfile();
			}
			DebugTools.EndProfile();
		}
	}

	public virtual void OnDrawDebugGUI()
	{
	}

	/// <summary>
	/// Disconnected devices are removed from the back so indices still to be visited stay valid,
	/// then the rest are updated. If any were removed and no master remains, every remaining device
	/// is removed too. With two devices and the master unplugged, RemoveDevice clears
	/// MasterJoystick to -1, the count of 2 exceeds 1, and the other device goes as well.
	/// </summary>
	protected void UpdateDevices()
	{
		int count = this.m_devices.Count;
		for (int i = count - 1; i > -1; i--)
		{
			if (!this.m_devices[i].IsConnected())
			{
				this.RemoveDevice(i);
			}
		}
		for (int j = 0; j < this.m_devices.Count; j++)
		{
			this.m_devices[j].Update();
		}
		if (count > this.m_devices.Count && this.MasterJoystick == -1)
		{
			this.RemoveAllDevices();
		}
	}

	/// <summary>
	/// Polling for new joystick or keyboard devices stops at two devices.
	/// </summary>
	public bool IsMaxInputDevices
	{
		get
		{
			return this.m_devices.Count >= 2;
		}
	}

	protected virtual void GetInputActionCount(int deviceIndex)
	{
	}

	public virtual int GetDeviceCount()
	{
		return this.m_devices.Count;
	}

	/// <summary>
	/// Negative indices and indices at Count or beyond give null.
	/// </summary>
	public InputDevice GetDeviceByIndex(int index)
	{
		InputDevice result;
		if (index < 0)
		{
			result = null;
		}
		else if (index >= this.m_devices.Count)
		{
			result = null;
		}
		else
		{
			result = this.m_devices[index];
		}
		return result;
	}

	/// <summary>
	/// Removing from the back keeps each index valid. The cleared flags let Update show the
	/// no-device prompt again.
	/// </summary>
	public virtual void RemoveAllDevices()
	{
		int count = this.m_devices.Count;
		for (int i = count - 1; i > -1; i--)
		{
			this.RemoveDevice(i);
		}
		this.m_devicePrompted = false;
		this.m_deviceInitialized = false;
	}

	/// <summary>
	/// Unlike RemoveDevice, leaves the session's users alone. Clears the master ID if it matched,
	/// and returns false when no device has that ID.
	/// </summary>
	public virtual bool RemoveDeviceByID(int ID)
	{
		for (int i = 0; i < this.m_devices.Count; i++)
		{
			if (this.m_devices[i].ID == ID)
			{
				if (this.MasterJoystick == ID)
				{
					this.MasterJoystick = -1;
				}
				this.m_devices[i].ResetRumble();
				this.m_devices.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stops rumble, removes the device's session user and clears the master ID if it matched. The
	/// index is checked again after the session call, and the device is removed only if still in
	/// range. Returns false for any out-of-range index.
	/// </summary>
	public virtual bool RemoveDevice(int deviceIndex)
	{
		bool result;
		if (deviceIndex < 0)
		{
			result = false;
		}
		else if (deviceIndex > this.m_devices.Count - 1)
		{
			result = false;
		}
		else
		{
			int iD = this.m_devices[deviceIndex].ID;
			this.m_devices[deviceIndex].ResetRumble();
			SessionManager sessionManager = Game.Acquire<SessionManager>();
			if (sessionManager != null)
			{
				sessionManager.RemoveUserByDeviceID(this.m_devices[deviceIndex].ID);
			}
			if (iD == this.MasterJoystick)
			{
				this.MasterJoystick = -1;
			}
			if (deviceIndex > this.m_devices.Count - 1)
			{
				result = false;
			}
			else
			{
				this.m_devices.RemoveAt(deviceIndex);
				result = true;
			}
		}
		return result;
	}

	protected bool DeviceExists(int id)
	{
		using (List<InputDevice>.Enumerator enumerator = this.m_devices.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.ID == id)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Null when there is no master or its ID is not among the current devices.
	/// </summary>
	public InputDevice GetMasterInputDevice()
	{
		InputDevice result;
		if (this.MasterJoystick == -1)
		{
			result = null;
		}
		else
		{
			result = this.GetInputDevice(this.MasterJoystick);
		}
		return result;
	}

	public void SetMasterIputDevice(int device)
	{
		this.MasterJoystick = device;
	}

	public InputDevice GetInputDevice(int deviceId)
	{
		for (int i = 0; i < this.m_devices.Count; i++)
		{
			if (this.m_devices[i].ID == deviceId)
			{
				return this.m_devices[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Each joystick button pressed this frame maps to its joystick number. A joystick without a
	/// device gets one named from Unity's joystick name list at number minus one, so
	/// Joystick2Button5 gives joystick 2 and name index 1; it is skipped if that name is missing.
	/// DeviceExists keeps several presses from one joystick in a frame from creating duplicates.
	/// </summary>
	protected virtual void PollForJoystickEvents()
	{
		if (this.IsMaxInputDevices)
		{
			return;
		}
		for (KeyCode keyCode = KeyCode.Joystick1Button0; keyCode < KeyCode.Joystick4Button19; keyCode++)
		{
			if (InputSystem.GetKeyDown(keyCode, false))
			{
				int joystickFromKeyCode = Framework.GetJoystickFromKeyCode(keyCode);
				if (joystickFromKeyCode != -1)
				{
					if (!this.DeviceExists(joystickFromKeyCode))
					{
						string[] joystickNames = Input.GetJoystickNames();
						int num = joystickFromKeyCode - 1;
						if (joystickNames.Length > num)
						{
							InputDevice inputDevice = this.CreateNewInputDevice(joystickNames[num], joystickFromKeyCode, this.m_inputBindings);
							if (inputDevice != null)
							{
								inputDevice.MapDeviceByKeyCode(keyCode);
								this.AddDevice(inputDevice);
								inputDevice.Update();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Any listed keyboard key creates the single keyboard device, and the loop returns at once.
	/// Nothing happens once that device exists or two devices are present.
	/// </summary>
	protected void PollForKeyboardEvents()
	{
		if (this.IsMaxInputDevices || this.DeviceExists(MouseAndKeyboardInputDevice.KEYBOARD_DEVICE_ID))
		{
			return;
		}
		KeyCode[] keyCodes = MouseAndKeyboardInputDevice.KeyCodes;
		for (int i = 0; i < keyCodes.Length; i++)
		{
			if (InputSystem.GetKeyDown(keyCodes[i], false))
			{
				InputDevice inputDevice = new MouseAndKeyboardInputDevice("Keyboard", MouseAndKeyboardInputDevice.KEYBOARD_DEVICE_ID, this.m_inputBindings);
				this.AddDevice(inputDevice);
				inputDevice.Update();
				return;
			}
		}
	}

	/// <summary>
	/// Override point for platform device types. Callers skip a null result.
	/// </summary>
	protected virtual InputDevice CreateNewInputDevice(string name, int id, InputBindings bindings)
	{
		return new InputDevice(name, id, bindings);
	}

	protected virtual void AddDevice(InputDevice device)
	{
		this.AddDeviceEx(device, true);
	}

	/// <summary>
	/// The first device with an ID other than -1 becomes master when none is set. Overrides are
	/// applied before the device joins the list, and with notify, notification 22 is sent carrying
	/// the device ID.
	/// </summary>
	public void AddDeviceEx(InputDevice device, bool notify)
	{
		if (this.MasterJoystick == -1 && device.ID != -1)
		{
			this.MasterJoystick = device.ID;
		}
		this.ApplyInputMappingOverrides(device);
		this.m_devices.Add(device);
		if (notify)
		{
			SystemNotifier.Instance.Notify(22u, (uint)device.ID, new SessionManager.UserEventArgs(device.ID));
		}
	}

	/// <summary>
	/// The name is prefix plus ID, so 'Pad' and 3 give 'Pad3'.
	/// </summary>
	public void AddDeviceByIdEx(string prefix, int id, bool notify)
	{
		InputDevice inputDevice = this.CreateNewInputDevice(prefix + id, id, this.m_inputBindings);
		if (inputDevice != null)
		{
			this.AddDeviceEx(inputDevice, notify);
			inputDevice.Update();
		}
	}

	protected virtual void OnDeviceChanged()
	{
	}

	/// <summary>
	/// Session user 0 gets BIND_PRIMARY and user 1 BIND_SECONDARY. Devices with no user or a higher
	/// index keep their bindset, and nothing changes without a SessionManager.
	/// </summary>
	public void UpdateBindsetAssignments()
	{
		for (int i = 0; i < this.m_devices.Count; i++)
		{
			SessionManager sessionManager = Game.Acquire<SessionManager>();
			if (sessionManager == null)
			{
				break;
			}
			int userIndexByDeviceId = sessionManager.GetUserIndexByDeviceId(this.m_devices[i].ID);
			if (userIndexByDeviceId != -1)
			{
				if (userIndexByDeviceId == 0)
				{
					this.m_devices[i].BindSet = InputPrefs.Bindset.BIND_PRIMARY;
				}
				else if (userIndexByDeviceId == 1)
				{
					this.m_devices[i].BindSet = InputPrefs.Bindset.BIND_SECONDARY;
				}
			}
		}
	}
}
