/*
 * Wraps one joystick-style controller. Each frame, Update samples its buttons and analog axes and
 * turns them into an InputCmd through the bindings of the current bind set. The previous command
 * is kept so that GetActionDown, GetActionUp and IsIdle can compare two frames. While the attached
 * InputRecordingDevice is playing, sampling is skipped and the recorded command is used instead;
 * while it is recording, every command built is pushed to it. Binding calls are forwarded to the
 * InputBindings object, and rumble requests go to a RumbleAggregate that Update ticks last.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base class for all device classes.  
/// </summary>
public class InputDevice : IRumble
{
    /// <summary>
    /// Device number used to build key code ranges and analog axis names; FillButtonData assumes it
    /// starts at 1.
    /// </summary>
    protected int m_id = -1;
    /// <summary>
    /// Compared exactly against the joystick names by IsConnected, so it must match the name the
    /// engine reports.
    /// </summary>
    protected string m_name = "Unknown";

    /// <summary>
    /// Raw axis values sampled this frame, in the same order as m_axisList; cleared and refilled by
    /// Update unless playback is running.
    /// </summary>
    protected List<float> m_axis = new List<float>();
    /// <summary>
    /// Button key codes held this frame, already converted to "any joystick" codes and passed
    /// through the override mapping, so bindings are looked up the same way for every device
    /// number.
    /// </summary>
    protected List<KeyCode> m_buttons = new List<KeyCode>();
	
    /// <summary>
    /// Actions the player chose to invert, rebuilt by UpdateSettings and applied in BuildInputCmd
    /// after the dead zone check.
    /// </summary>
    protected List<InputAction.Action> m_invertedActions = new List<InputAction.Action>();
    private InputAction.Action[] m_actionHistory = new InputAction.Action[] { 0, 0, 0, 0, 0, 0, 0, 0 };

    private int m_actionHistoryCount = 0;
    InputAction.Action[] m_actionDebugCode = new InputAction.Action[] { InputAction.Action.Up,
															InputAction.Action.Up,
															InputAction.Action.Down,
															InputAction.Action.Down,
															InputAction.Action.Interact,
															InputAction.Action.Special,
															InputAction.Action.Interact,
															InputAction.Action.Special
															};

    readonly int m_actionHistorySize = 8;

    /// <summary>
    /// Selects which set of bindings BuildInputCmd looks up; left at the enum default until BindSet
    /// is assigned.
    /// </summary>
    protected InputPrefs.Bindset m_bindSet;
    protected InputBindings m_bindings;

    /// <summary>
    /// Axes this device samples, filled once by RegisterAxisDefs during construction.
    /// </summary>
    protected List<AxisDef> m_axisList = new List<AxisDef>();

    protected RumbleAggregate m_rumbleAggregate;

    /// <summary>
    /// Console variable "in_debugdevice"; a value above zero makes the BindSet setter log changes.
    /// </summary>
    private ConsoleVariable m_debugDevice;

    private InputRecording.InputRecordingDevice m_inputRecorder;

    // Map device, e.g. Xbox, Switch, PS4, Generic
    protected MIVIRO.InputOverrideMapping m_inputMappingOverride;

    /// <summary>
    /// Describes one analog axis: its engine index, the action it is registered for, the engine
    /// axis name that FillAxisData reads, and a dead zone. BuildInputCmd takes its dead zone from
    /// the binding instead.
    /// </summary>
    protected class AxisDef
    {
        private int m_index;
        private InputAction.Action m_action;
        private string m_axisName;
        private float m_deadZone;

        public AxisDef(int _index, InputAction.Action _action, string _axis, float _deadzone = 0.10f)
        {
            m_index = _index;
            m_action = _action;
            m_axisName = _axis;
            m_deadZone = _deadzone;
        }

        public int Index
        {
            get { return m_index; }
        }

        public InputAction.Action Action
        {
            get { return m_action; }
        }

        public string Name
        {
            get { return m_axisName; }
        }

        public float DeadZone
        {
            get { return m_deadZone; }
        }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name"></param>
    /// <param name="id"></param>
    /// <param name="bindings"></param>
    public InputDevice(string name, int id, InputBindings bindings)
    {
        m_id = id;
        m_name = name;
        m_bindings = bindings;

        m_previousInputCmd = new InputCmd();
        m_currentInputCmd = new InputCmd();

        // Created before RegisterAxisDefs and the rumble aggregate, so the BindSet setter can read
        // it as soon as construction ends.
        m_debugDevice = new ConsoleVariable("in_debugdevice");

        // A virtual call from the constructor: an override in a subclass runs before that
        // subclass's constructor body. It must come after m_id is set, because the axis names
        // include the id.
        RegisterAxisDefs();

        m_rumbleAggregate = new RumbleAggregate(this);

        m_inputRecorder = new InputRecording.InputRecordingDevice();
    }

    /// <summary>
    /// Returns all the keycodes that are currently pressed
    /// </summary>
    /// <returns></returns>
    public KeyCode[] GetKeys()
    {
        // Returns a snapshot copy, so callers can keep it after the next Update clears m_buttons.
        return m_buttons.ToArray();
    }

    /// <summary>
    /// Returns all the currently values of all the Axis
    /// </summary>
    /// <returns></returns>
    public float[] GetAxis()
    {
        return m_axis.ToArray();
    }

    /// <summary>
    /// Gets/sets the Bindset being used
    /// </summary>
    public InputPrefs.Bindset BindSet
    {
        get { return m_bindSet; }
        set
        {
            m_bindSet = value;

            // Only logs; the new set takes effect on the next BuildInputCmd.
            if (m_debugDevice.Integer > 0)
                Logging.Log("Device bindset set to: " + value.ToString(), false);
        }
    }

    #region Binding Forwarding
    public List<InputBindings.InputBinding> FindAllBindings(InputPrefs.Bindset bindset, InputAction.Action action, float val)
    {
        return m_bindings.FindAllBindings(bindset, action, val);
    }

    public List<InputBindings.InputBinding> FindAllBindings(InputPrefs.Bindset bindset, KeyCode code)
    {
        return m_bindings.FindAllBindings(bindset, code);
    }


    public InputBindings.InputBinding FindBinding(InputPrefs.Bindset bindset, KeyCode code)
    {
        return m_bindings.FindBinding(bindset, code);
    }

    public InputBindings.InputBinding FindPrimaryBinding(KeyCode code)
    {
        return m_bindings.FindBinding(InputPrefs.Bindset.BIND_PRIMARY, code);
    }

    public KeyCode FindPrimaryKeyCode(InputAction.Action action)
    {
        return m_bindings.FindKeyCode(InputPrefs.Bindset.BIND_PRIMARY, action);
    }

    public KeyCode FindPrimaryKeyCode(InputAction.Action action, float val)
    {
        return m_bindings.FindKeyCode(InputPrefs.Bindset.BIND_PRIMARY, action, val);
    }

    public void CreateBinding(InputPrefs.Bindset bindset, InputAction.Action action, float val, KeyCode code)
    {
        m_bindings.CreateBinding(bindset, action, val, code);
    }


    public void DeleteBinding(InputPrefs.Bindset bindset, KeyCode code)
    {
        m_bindings.DeleteBinding(bindset, code);
    }


    public void CopyBindings(ref List<InputBindings.InputBinding>[] arBindings)
    {
        m_bindings.CopyBindings(ref arBindings);
    }

    public void RestoreBindings(ref List<InputBindings.InputBinding>[] arBindings)
    {
        m_bindings.RestoreBindings(ref arBindings);
    }

    public bool CompareBindings(ref List<InputBindings.InputBinding>[] arBindings)
    {
        return m_bindings.CompareBindings(ref arBindings);
    }
    #endregion

    public InputRecording.InputRecordingDevice InputRecording
    {
        get { return m_inputRecorder; }
    }

    /// <summary>
    /// IsConnected()
    /// Figured out whether or not this device is plugged in
    /// </summary>
    /// <returns></returns>
    public virtual bool IsConnected()
    {
        // A device counts as connected only while the engine lists a joystick whose name compares
        // equal to m_name.
        string[] joystickNames = Input.GetJoystickNames();

        foreach (string name in joystickNames)
        {
            if (name.CompareTo(m_name) == 0) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the ID of the device
    /// </summary>
    public int ID
    {
        get { return m_id; }
    }

    /// <summary>
    /// Gets the name of the device
    /// </summary>
    public virtual string Name
    {
        get { return m_name; }
    }

    /// <summary>
    /// Maps the device based on button press
    /// Allow extra devices to map to the traditional Xbox equivalent.  
    /// 
    /// e.g.
    /// PS4 Square would map to "Joystick2Button0"
    /// 
    /// </summary>
    public virtual void MapDeviceByKeyCode(KeyCode key)
    {
        // nothing to do here.
    }

    /// <summary>
    /// Rumble Interface
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    public virtual void OnRumble(float left, float right)
    {
        // do nothing.
    }

    /// <summary>
    /// Rumble Interface
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    public virtual void Rumble(float left, float right, float duration)
    {
        // All three Rumble overloads only queue the request; it is applied when Update calls
        // m_rumbleAggregate.Update.
        m_rumbleAggregate.Rumble(left, right, duration);
    }

    public virtual void Rumble(float left, float right, float duration, AnimationCurve fallOffCurve)
    {
        m_rumbleAggregate.Rumble(left, right, duration, fallOffCurve);
    }

    public virtual void Rumble(RumbleConstants.RumbleSize size, RumbleConstants.RumbleAttack attack, RumbleConstants.RumbleDuration duration)
    {
        m_rumbleAggregate.Rumble(size, attack, duration);
    }

    public void PauseRumble()
    {
        m_rumbleAggregate.Pause();
    }

    public void ResumeRumble()
    {
        m_rumbleAggregate.Resume();
    }

    public void ResetRumble()
    {
        m_rumbleAggregate.Reset();
    }

    /// <summary>
    /// Update device, call once a frame.
    /// </summary>
    public virtual void Update()
    {
		// If we're playing back recorded input, don't reset any axis or button data, just copy the input command.
        if (!m_inputRecorder.IsPlaying())
        {
            // Raw sampling is skipped during playback, so m_buttons and m_axis keep the values
            // from the last live frame.
            DebugTools.BeginProfile("InputDevice.Update/Fill");

            m_buttons.Clear();

            // Buttons and axes must be filled before BuildInputCmd, which reads m_buttons from
            // this frame.
            FillButtonData();

            m_axis.Clear();

            FillAxisData();

            DebugTools.EndProfile();
        }

        if (m_inputRecorder.IsPlaying())
        {
            // Mirrors what BuildInputCmd does itself: it shifts current to previous before taking
            // the recorded command, so down and up edges still work during playback.
            m_previousInputCmd.Copy(m_currentInputCmd);
            m_currentInputCmd.Copy(m_inputRecorder.GetInputCmd());
        }
        else
        {
            DebugTools.BeginProfile("InputDevice.Update/Cmd");

            BuildInputCmd();

            DebugTools.EndProfile();
        }

        // Push the most recently built commands onto the stack
        if (m_inputRecorder.IsRecording())
        {
            // Recording and playing are separate states of one field, so a played-back command is
            // never pushed back into the recording.
            m_inputRecorder.PushInputCmd(m_currentInputCmd);
        }

        DebugTools.BeginProfile("InputDevice.Update/Rumble");

        // Ticked every frame, including during playback, so queued rumble keeps running down.
        m_rumbleAggregate.Update();

        DebugTools.EndProfile();
    }

    void UpdateDebugActions()
    {
        int prevCount = m_actionHistoryCount;

        int count = System.Enum.GetNames(typeof(InputAction.Action)).Length;
        for (int index = 0; index < count; ++index)
        {
            InputAction.Action act = (InputAction.Action)index;
            if (GetActionUp(act))
            {
                m_actionHistory[m_actionHistoryCount] = act;

                m_actionHistoryCount++;
                m_actionHistoryCount %= m_actionHistorySize;
            }
        }

        if (prevCount != m_actionHistoryCount)
        {
            int index = m_actionHistoryCount;
            bool match = false;
            for (int i = 0; i < m_actionHistorySize; ++i)
            {
                if (m_actionDebugCode[i] == m_actionHistory[index])
                {
                    match = true;
                    index++;
                    index %= m_actionHistorySize;
                }
                else
                {
                    match = false;
                    break;
                }
            }

            if (match)
            {
                Logging.Log("++++++++++++++++++++++++++++++++  DEBUG CODE VALID! ++++++++++++++++++++++++++++++++++++", false);
                GameObjectSingleton<GamestateManager>.Instance.ToggleDebugMode();
            }
        }
    }

    public virtual bool IsDeviceYInverted()
    {
        // The base device reports its Y axis as inverted, so ShouldInvert flips Vertical and
        // Vertical2 unless a subclass returns false.
        return true;
    }

    bool ShouldInvert(InputAction.Action action)
    {
        if (!IsDeviceYInverted()) {
            return false;
        }

        switch (action)
        {
            case InputAction.Action.Vertical:
            case InputAction.Action.Vertical2:
                return true;
        }

        return false;
    }

    public virtual float GetAxisValue(int index)
    {
        int mappedIndex;
        // When an override mapping is applied, its axis table can send a logical index to a
        // different engine axis before the name is built; indices without an entry are used
        // unchanged.
        if (m_inputMappingOverride != null && m_inputMappingOverride.m_axisMapping.TryGetValue(index, out mappedIndex))
        {
            index = mappedIndex;
        }

        string axisName = InputBindings.GetAnalogString(m_id, index);
        return InputSystem.GetAxis(axisName, false);
    }

    /// <summary>
    /// Shifts current to previous, then rebuilds current from the axes and buttons. Calling it more
    /// than once per frame would make the previous command equal the current one and lose press
    /// edges.
    /// </summary>
    public virtual void BuildInputCmd()
    {
        // report the values for the virtual axis
        m_previousInputCmd.Copy(m_currentInputCmd);
        m_currentInputCmd.Reset();

        for (int index = 0; index < m_axisList.Count; index++)
        {
            // get the unity bound index
            int unityIndex = m_axisList[index].Index;
            // Axes with no binding in the active bind set are skipped, so an unbound stick
            // contributes nothing.
            InputBindings.InputAxisBinding iab = m_bindings.FindAxisBinding(m_bindSet, unityIndex);
            if (iab == null) {
                continue;
            }

            float axis = GetAxisValue(unityIndex);
            // Order matters: scale, device Y flip, dead zone, then player inversion. Example: raw
            // Vertical 0.5 with scale 1 becomes -0.5 after the device flip; that clears a dead
            // zone of 0.25, and a player inversion of Vertical makes it 0.5 again.
            axis *= iab.Scale;

            if (ShouldInvert(iab.Action))
            {
                axis *= -1.0f;
            }

            // Tested after scaling and flipping, using the binding's dead zone. With scale 1 and
            // dead zone 0.25, a raw value of 0.2 is dropped and the action stays unset.
            if (Mathf.Abs(axis) <= iab.Deadzone) {
                continue;
            }

            if (IsActionInverted(iab.Action))
            {
                m_currentInputCmd.SetAction(iab.Action, axis * -1.0f);
            }
            else
            {
                m_currentInputCmd.SetAction(iab.Action, axis);
            }
        }

        // report on the  large virtual buttons
        for (int i = 0; i < m_buttons.Count; i++)
        {
            // Each held button sets its bound action to the binding's fixed value; buttons with no
            // binding in the active set are ignored.
            InputBindings.InputBinding binding = m_bindings.FindBinding(m_bindSet, m_buttons[i]);
            if (binding != null)
            {
                m_currentInputCmd.SetAction(binding.Action, binding.Value);
            }
        }
    }

    protected void LogInputEvents()
    {
        // Walks every action between None and Count and logs press and release transitions. The
        // four stick axes are skipped because they change almost every frame.
        for (InputAction.Action index = InputAction.Action.None; index < InputAction.Action.Count; ++index)
        {
            switch (index)
            {
                case InputAction.Action.Horizontal:
                case InputAction.Action.Vertical:
                case InputAction.Action.Horizontal2:
                case InputAction.Action.Vertical2:
                    break;
                
                default:
                    if (!m_previousInputCmd.IsActionSet(index) && m_currentInputCmd.IsActionSet(index)) {
                        EventLogger.Instance.Log(EventLogger.EventType.Input, null, index.ToString() + " Pressed");
                    }
                    if (m_previousInputCmd.IsActionSet(index) && !m_currentInputCmd.IsActionSet(index))	{
                        EventLogger.Instance.Log(EventLogger.EventType.Input, null, index.ToString() + " Released");
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Filled with the command from the frame before; GetActionDown, GetActionUp, IsIdle and
    /// LogInputEvents compare it with m_currentInputCmd.
    /// </summary>
    InputCmd m_previousInputCmd;

    public InputCmd PreviousInputCmd
    {
        get { return m_previousInputCmd; }
    }

    InputCmd m_currentInputCmd;

    public InputCmd CurrentInputCmd
    {
        get { return m_currentInputCmd; }
    }

    /// <summary>
    /// Is this controller idle?
    /// </summary>
    /// <returns></returns>
    /// <remarks>
    /// We will potentially have different ways of determining if a controller is idle,
    /// e.g. for driving cars, only acceleration counts as activity.   We'll most likely only use the 
    /// current cmd information, as we want to know if anything is happening.
    /// </remarks>
    public virtual bool IsIdle(float deadzone)
    {
        // Checks both frames, so the device reads as idle only after a full frame with nothing
        // above the threshold following the last input.
        return !(PreviousInputCmd.IsAnyActionSetAboveThreshold(deadzone) || CurrentInputCmd.IsAnyActionSetAboveThreshold(deadzone));
    }

    public bool IsIdle()
    {
        return !(PreviousInputCmd.IsAnyActionSet() || CurrentInputCmd.IsAnyActionSet());
    }

    /// <summary>
    /// Get the signals associated with Actions
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    public bool GetActionDown(InputAction.Action action)
    {
        // only a down action if the current command is down and the previous command is up.
        if (!PreviousInputCmd.IsActionSet(action) && CurrentInputCmd.IsActionSet(action)) {
            // True only on the first frame the action is set in the command.
            return true;
        }

        if (action == InputAction.Action.Special) {
            // For Special, a command edge returns true above; otherwise the result comes only from
            // BELVONIAAndroidInputSystem, so the later checks are never reached for it.
            return BELVONIAAndroidInputSystem.CheckForBackButtonDownUI();
        }

        // Insight also fires from the Tab key directly, whatever the bindings say.
        if (action == InputAction.Action.Insight && Input.GetKeyDown(KeyCode.Tab)) {
            return true;
        }

        return false;
    }

    public bool GetActionUp(InputAction.Action action)
    {
        // am only up when the previous command is down and the current command is up
        if (PreviousInputCmd.IsActionSet(action) && !CurrentInputCmd.IsActionSet(action)) {
            return true;
        }

        if (action == InputAction.Action.Special) {
            // Like GetActionDown, Special falls back to the BELVONIAAndroidInputSystem check when
            // the command shows no release.
            return BELVONIAAndroidInputSystem.CheckForBackButtonUpUI();
        }

        return false;
    }

    public bool GetActionHeld(InputAction.Action action)
    {
        // True on every frame the action is set, including the frame where GetActionDown also
        // returns true.
        if (CurrentInputCmd.IsActionSet(action)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Get a specific action axis value.
    /// </summary>
    public float GetActionValue(InputAction.Action action)
    {
        return CurrentInputCmd.GetActionValue(action);
    }


    /// <summary>
    /// Returns the action value rounded away from zero to a whole number.
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    public int GetSnappedActionValue(InputAction.Action action)
    {
        float val = CurrentInputCmd.GetActionValue(action);
        // Rounds the magnitude up and restores the sign: 0.3 gives 1, -0.3 gives -1, 1.0 gives 1,
        // and 0 gives 0, because the ceiling of 0 is 0.
        return Mathf.CeilToInt(Mathf.Abs(val)) * (val > 0.0f ? 1 : -1);
    }

    /// <summary>
    /// Registers all the axis definitions
    /// </summary>
    protected virtual void RegisterAxisDefs()
    {
        // Registers eight analog axes at indices 0 to 7, all with dead zone 0.25. Indices 0, 1, 3
        // and 4 carry the two sticks; the others are registered with None.
        RegisterAxis(0, InputAction.Action.Horizontal, "joystick" + m_id + "analog1", 0.25f);
        RegisterAxis(1, InputAction.Action.Vertical, "joystick" + m_id + "analog2", 0.25f);
        RegisterAxis(2, InputAction.Action.None, "joystick" + m_id + "analog3", 0.25f);
        RegisterAxis(3, InputAction.Action.Horizontal2, "joystick" + m_id + "analog4", 0.25f);
        RegisterAxis(4, InputAction.Action.Vertical2, "joystick" + m_id + "analog5", 0.25f);
        RegisterAxis(5, InputAction.Action.None, "joystick" + m_id + "analog6", 0.25f);
        RegisterAxis(6, InputAction.Action.None, "joystick" + m_id + "analog7", 0.25f);
        RegisterAxis(7, InputAction.Action.None, "joystick" + m_id + "analog8", 0.25f);
    }

    protected void RegisterAxis(int index, InputAction.Action action, string axisName, float deadZone)
    {
        // Order of registration sets the order of values in m_axis.
        m_axisList.Add(new AxisDef(index, action, axisName, deadZone));
    }

    protected AxisDef GetAxisDefByIndex(int index)
    {
        // Returns the first definition with a matching index, or null if none is registered.
        foreach (AxisDef axisDef in m_axisList)
        {
            if (axisDef.Index == index) {
                return axisDef;
            }
        }

        return null;
    }

    /// <summary>
    /// Build an array of all currnet key codes
    /// </summary>
    protected virtual void FillButtonData()
    {
        // Each joystick owns a block of 20 consecutive key codes. Device 2 starts at
        // Joystick1Button0 + 20 and scans 20 codes up to, but not including, the start of the next
        // device's block.
        int count = 20;
        KeyCode kcStart = KeyCode.Joystick1Button0 + ((m_id - 1) * count);
        KeyCode kcEnd = (KeyCode)((int)kcStart + count);

        for (KeyCode key = kcStart; key < kcEnd; key++)
        {
            if (InputSystem.GetKey(key, false))
            {
                // regardless of controller, we need to map the buttons to controller #1.
                KeyCode any = KeyCodeUtils.ConvertJoystickKeyCodeToAnyJoystickKeyCode(key);

                // Check if we want to map the key to something else depending on the device
                KeyCode mapping;
                // The override can replace a converted key code; keys with no entry are stored
                // unchanged.
                if (m_inputMappingOverride != null && m_inputMappingOverride.m_mapping.TryGetValue(any, out mapping))
                {
                    any = mapping;
                }

                // store the button
                m_buttons.Add(any);
            }
        }
    }

    /// <summary>
    /// Build an array of all current analog values
    /// </summary>
    protected virtual void FillAxisData()
    {
        for (int i = 0; i < m_axisList.Count; i++)
        {
            // Reads by registered axis name, so the values keep the registration order;
            // GetAxisValue instead builds the name from the (possibly remapped) index.
            m_axis.Add(InputSystem.GetAxis(m_axisList[i].Name, false));
        }
    }

    /// <summary>
    /// Update Device Settings
    /// </summary>
    /// <param name="index"></param>
    public virtual void UpdateSettings(int index)
    {
        // A negative index leaves the current inversions in place.
        if (index < 0)
            return;

        m_invertedActions.Clear();
        bool isHInverted, isVInverted, isV2Inverted, isH2Inverted, isVibrationEnabled;
        float height;
        // If the settings can't be read, the list stays empty after the Clear above, so nothing is
        // inverted.
        if (InputAdvancedSettings.GetSettings(index, out isHInverted, out isVInverted, out isH2Inverted, out isV2Inverted, out isVibrationEnabled, out height))
        {
            if (isHInverted)
                m_invertedActions.Add(InputAction.Action.Horizontal);

            if (isVInverted)
                m_invertedActions.Add(InputAction.Action.Vertical);

            if (isH2Inverted)
                m_invertedActions.Add(InputAction.Action.Horizontal2);

            if (isV2Inverted)
                m_invertedActions.Add(InputAction.Action.Vertical2);
        }
    }

    private bool IsActionInverted(InputAction.Action action)
    {
        // Player inversion is ignored while any menu panel is shown, so menus always navigate with
        // the raw direction.
        if (MenuPanel.IsShowingAnyPanel()) {
            return false;
        }

        for (int i = 0; i < m_invertedActions.Count; i++) {
            if (m_invertedActions[i] == action) {
                return true;
            }
        }

        return false;
    }

    public void ApplyInputMappingOverride(MIVIRO.InputOverrideMapping mapping)
    {
        // Passing null clears the override; key and axis lookups then use the engine codes
        // unchanged.
        m_inputMappingOverride = mapping;
    }
}
