using UnityEngine;

public class BELVONIAAndroidInputSystem : InputSystemBase
{
    public BELVONIAAndroidInputSystem()
    {
    }

    public override string GetName()
    {
        return "BELVONIA Android Input System";
    }

    public override void Init()
    {
        base.Init();
        LoadInputOverrides();
    }

    // Controllers join with a button, a keyboard with any key.
    protected override void PollForJoystickEvents()
    {
        base.PollForJoystickEvents();
        PollForKeyboardEvents();
    }

    // The Android back button (reported as Escape) backs out of the UI.
    static public bool CheckForBackButtonDownUI()
    {
        return Application.platform == RuntimePlatform.Android && InputSystem.GetKeyDown(KeyCode.Escape, false);
    }

    static public bool CheckForBackButtonUpUI()
    {
        return Application.platform == RuntimePlatform.Android && InputSystem.GetKeyUp(KeyCode.Escape, false);
    }
}
