using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The keyboard and mouse as one input device.
/// Keys go through the same bindings as the controller buttons; the mouse axes are the look axes.
/// </summary>
public class MouseAndKeyboardInputDevice : InputDevice
{
    public const int KEYBOARD_DEVICE_ID = 0;

    // every key and mouse button of the keyboard device
    private static KeyCode[] s_keyCodes;

    private float m_mouseSensitivity = 1.0f;

    public MouseAndKeyboardInputDevice(string name, int id, InputBindings bindings)
        : base(name, id, bindings)
    {
    }

    /// <summary>
    /// The keyboard can't be unplugged the way a controller is.
    /// </summary>
    public override bool IsConnected()
    {
        return true;
    }

    public override bool IsDeviceYInverted()
    {
        return false;
    }

    public static KeyCode[] KeyCodes
    {
        get
        {
            if (s_keyCodes == null)
            {
                List<KeyCode> codes = new List<KeyCode>();
                foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
                {
                    if (code != KeyCode.None && code < KeyCode.JoystickButton0 && !codes.Contains(code))
                    {
                        codes.Add(code);
                    }
                }
                s_keyCodes = codes.ToArray();
            }
            return s_keyCodes;
        }
    }

    /// <summary>
    /// The mouse axes come after the controller axes (0-7); the config binds them to the look actions.
    /// </summary>
    protected override void RegisterAxisDefs()
    {
        RegisterAxis(8, InputAction.Action.Horizontal2, "Mouse X", 0.0f);
        RegisterAxis(9, InputAction.Action.Vertical2, "Mouse Y", 0.0f);
    }

    public override float GetAxisValue(int index)
    {
        AxisDef axisDef = GetAxisDefByIndex(index);
        if (axisDef == null)
        {
            return 0.0f;
        }

        return InputSystem.GetAxis(axisDef.Name, false) * m_mouseSensitivity;
    }

    protected override void FillButtonData()
    {
        KeyCode[] codes = KeyCodes;
        for (int i = 0; i < codes.Length; i++)
        {
            if (InputSystem.GetKey(codes[i], false))
            {
                m_buttons.Add(codes[i]);
            }
        }
    }

    /// <summary>
    /// Keys report the movement actions; the menus read the direction actions, which follow the same keys.
    /// </summary>
    public override void BuildInputCmd()
    {
        base.BuildInputCmd();

        InputCmd cmd = CurrentInputCmd;
        if (cmd.IsActionSet(InputAction.Action.Vertical))
        {
            float vertical = cmd.GetActionValue(InputAction.Action.Vertical);
            if (vertical > 0.0f)
            {
                cmd.SetAction(InputAction.Action.Up, 1.0f);
            }
            else if (vertical < 0.0f)
            {
                cmd.SetAction(InputAction.Action.Down, 1.0f);
            }
        }

        if (cmd.IsActionSet(InputAction.Action.Horizontal))
        {
            float horizontal = cmd.GetActionValue(InputAction.Action.Horizontal);
            if (horizontal > 0.0f)
            {
                cmd.SetAction(InputAction.Action.Right, 1.0f);
            }
            else if (horizontal < 0.0f)
            {
                cmd.SetAction(InputAction.Action.Left, 1.0f);
            }
        }
    }

    /// <summary>
    /// The keyboard player's settings: mouse invert and mouse sensitivity.
    /// </summary>
    public override void UpdateSettings(int index)
    {
        if (index < 0)
            return;

        m_invertedActions.Clear();
        bool isHInverted, isVInverted, isV2Inverted, isH2Inverted, isMouseInverted;
        float sensitivity;
        if (InputAdvancedSettings.GetSettings(index, out isHInverted, out isVInverted, out isH2Inverted, out isV2Inverted, out isMouseInverted, out sensitivity))
        {
            if (isMouseInverted)
                m_invertedActions.Add(InputAction.Action.Vertical2);

            m_mouseSensitivity = sensitivity;
        }
    }
}
