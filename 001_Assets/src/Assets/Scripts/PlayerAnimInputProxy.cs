/// <summary>
/// Reads one local player's controller into the per-frame input queries of the animation
/// controller. Each query first calls Setup, which resolves the SessionUser for the 1-based
/// controller index and, until that user's device is found, retries and sets the device's bind set
/// by character type. CanAcceptInput then reports no input when there is no user, player input is
/// ignored or the game is paused. Jump and interact start requests also consume one-shot force
/// flags on the animation controller, so code can trigger them without a button press.
/// </summary>
public class PlayerAnimInputProxy : IAnimationInput
{
    private CharacterAnimBase m_animCtrl;
    private SessionUser m_user;
    private InputSystem inputSystem;
    /// <summary>
    /// 1-based; user lookup and GetPlayerIndex subtract 1, so controller 1 is index 0.
    /// </summary>
    private int m_controllerIdx = 1;
       
    public PlayerAnimInputProxy(int nControllerIdx, CharacterAnimBase animCtrl)
    {
        m_controllerIdx = nControllerIdx;
        m_animCtrl = animCtrl;

        // May leave m_user null; every query calls Setup again to retry.
        Setup();
    }

    public SessionUser GetUser()
    {
        return m_user;
    }

    public int GetPlayerIndex()
    {
        return m_controllerIdx - 1;
    }

    private void Setup()
    {
        if (inputSystem == null)
        {
            inputSystem = Game.Acquire<InputSystem>();
        }

        // Setup the user index
        if (m_user != null && (inputSystem.InputInterface.GetInputDevice(m_user.DeviceID) != null))
        {
            // User and device both present: nothing to redo, so the bind set is only reassigned
            // after the device or user went missing.
            return;
        }

        SessionManager sessionMgr = Game.Acquire<SessionManager>();
        m_user = sessionMgr.GetUserAtIndex(m_controllerIdx - 1);

        // Could be null in the prefab
        if (m_user == null)
        {
            return;
        }

        // Girl and any other controller use the primary bindings, Fox and FoxBoy the secondary
        // ones.
        if (m_animCtrl is GirlAnimController)
        {
            InputDevice inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
            if (inputDevice != null)
            {
                inputDevice.BindSet = InputPrefs.Bindset.BIND_PRIMARY;
            }
        }
        else if (m_animCtrl is FoxAnimController || m_animCtrl is FoxBoyAnimController)
        {
            InputDevice inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
            if (inputDevice != null)
            {
                inputDevice.BindSet = InputPrefs.Bindset.BIND_SECONDARY;
            }
        }
        else
        {
            InputDevice inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
            if (inputDevice != null)
            {
                inputDevice.BindSet = InputPrefs.Bindset.BIND_PRIMARY;
            }
        }
    }

    private bool CanAcceptInput()
    {
        // With any of these true, every query reports no input: zero axes and false buttons.
        if ((m_user == null) || InputSystem.IsPlayerInputIgnored() || GameObjectSingleton<GamestateManager>.Instance.IsGamePaused())
        {
            return false;
        }

        return true;
    }

    public float GetDesiredSpeed()
    {
        Setup();

        if (!CanAcceptInput())
            return 0f;

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);

        if (inputDevice != null)
        {
            // Horizontal axis is the desired speed; GetDesiredStance reads the vertical axis.
            return inputDevice.GetActionValue(InputAction.Action.Horizontal);
        }

        return 0f;
    }

    public float GetDesiredStance()
    {
        Setup();

        if (!CanAcceptInput())
            return 0f;

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            return inputDevice.GetActionValue(InputAction.Action.Vertical);
        }

        return 0f;
    }

    // Attempt to jump
    public bool IsJumpRequested()
    {
        Setup();

        if (!CanAcceptInput())
        {
            return false;
        }

        // Read and cleared so a forced jump is reported once; when input is not accepted the flag
        // is left set and fires once input returns.
        bool bForceJump = m_animCtrl.ForceJump;
        m_animCtrl.ForceJump = false;

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            // A forced jump or a fresh press on the device both count.
            bForceJump |= inputDevice.GetActionDown(InputAction.Action.Jump);
        }

        return bForceJump;
    }

    public bool IsJumpHeld()
    {
        Setup();

        if (!CanAcceptInput())
        {
            return false;
        }

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            return inputDevice.GetActionHeld(InputAction.Action.Jump);
        }

        return false;
    }

    // Attempt to stop the jump
    public bool IsJumpStopRequested()
    {
        Setup();

        if (!CanAcceptInput())
            return false;

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            // Jump stop is the release of the jump button.
            return inputDevice.GetActionUp(InputAction.Action.Jump);
        }

        return false;
    }

    // Attempt to start an interaction
    public bool IsInteractRequested()
    {
        Setup();

        if (!CanAcceptInput())
        {
            return false;
        }

        bool bForce = m_animCtrl.ForceInteractionStart;
        m_animCtrl.ForceInteractionStart = false;

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            bForce |= inputDevice.GetActionDown(InputAction.Action.Interact);
        }

        return bForce;
    }

    // Attempt to hold an interaction
    public bool IsInteractHeld()
    {
        Setup();

        if (!CanAcceptInput())
        {
            return false;
        }

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            return inputDevice.GetActionHeld(InputAction.Action.Interact);
        }

        return false;
    }

    // Check whether an interaction usage has been granted
    public bool IsInteractGranted(InteractUsage usage)
    {
        // Skips Setup and CanAcceptInput, so grants are reported even while paused or with no
        // user.
        return m_animCtrl.IsInteractGranted(usage);
    }

    // Attempt to stop an interaction
    public bool IsInteractStopRequested(bool reset = true)
    {
        Setup();

        if (!CanAcceptInput())
        {
            return false;
        }

        // Passing reset false lets a caller check for a forced stop without consuming it.
        bool bForce = m_animCtrl.ForceInteractionStop;
        if (reset)
        {
            m_animCtrl.ForceInteractionStop = false;
        }

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            bForce |= inputDevice.GetActionUp(InputAction.Action.Interact);
        }

        return bForce;
    }

    // Attempt to do special (this is the brace button for now)
    public bool IsSpecialRequested()
    {
        // Checked before Setup so a disallowed brace reports nothing; the stop query below has no
        // such check and still reports a release.
        if (!GameObjectSingleton<GamestateManager>.Instance.AllowBrace)
        {
            return false;
        }

        Setup();

        if (!CanAcceptInput())
        {
            return false;
        }

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            return inputDevice.GetActionDown(InputAction.Action.Special);
        }

        return false;
    }

    public bool IsSpecialStopRequested()
    {
        Setup();

        if (!CanAcceptInput())
        {
            return false;
        }

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            return inputDevice.GetActionUp(InputAction.Action.Special);
        }

        return false;
    }

    // Attempt to do special (this is the brace button for now)
    public bool IsSpecialHeld()
    {
        if (!GameObjectSingleton<GamestateManager>.Instance.AllowBrace)
        {
            return false;
        }

        Setup();

        if (!CanAcceptInput())
        {
            return false;
        }

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            return inputDevice.GetActionHeld(InputAction.Action.Special);
        }

        return false;
    }

    public bool IsToggleRequested()
    {
        Setup();

        if (!CanAcceptInput())
        {
            return false;
        }

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            return inputDevice.GetActionDown(InputAction.Action.Toggle);
        }

        return false;
    }

    public bool IsInputIgnored()
    {
        // Only the global ignore flag; user and pause state are not consulted.
        return InputSystem.IsPlayerInputIgnored();
    }

    // Returns whether the direction the character is holding
    // should be considered when starting a traversal
    // i.e. should the character move in the direction of the interaction or in the direction the player is holding the stick
    public bool UseDirectionToStartTraversal()
    {
        // Human players steer traversal starts with the stick direction.
        return true;
    }

    public bool IsAI()
    {
        return false;
    }

    public float GetSecondaryStickHorz()
    {
        Setup();

        if (!CanAcceptInput())
            return 0f;

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            // Secondary stick axes come from the Horizontal2 and Vertical2 actions.
            return inputDevice.GetActionValue(InputAction.Action.Horizontal2);
        }

        return 0.0f;
    }

    public float GetSecondaryStickVert()
    {
        Setup();

        if (!CanAcceptInput())
            return 0f;

        var inputDevice = inputSystem.InputInterface.GetInputDevice(m_user.DeviceID);
        if (inputDevice != null)
        {
            return inputDevice.GetActionValue(InputAction.Action.Vertical2);
        }

        return 0.0f;
    }
}
