/*
 * Reports whether the active input device is a controller, compares that with m_isController and
 * writes the result to the parent condition. Any device that is not a MouseAndKeyboardInputDevice
 * counts as a controller.
 */
using UnityEngine;

public class CES2ConditionTaskInputType : CESConditionTask
{
    public bool m_isController;
    public bool m_useSecondaryDevice;

    
    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.InputType;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_input_device.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Input) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.InputType);
    }


    public override void Init (CES2Condition parent)
    {
        base.Init(parent);
    }

    public override void CheckConditions()
    {
        m_parent.ConditionSatisfied = false;

        InputDevice inputDevice = InputSystem.MasterInputDevice;
        // The secondary device is used only when requested and present; otherwise the master
        // device is checked.
        if (m_useSecondaryDevice && (InputSystem.SecondaryInputDevice != null))
        {
            inputDevice = InputSystem.SecondaryInputDevice;
        }

        // With no device at all, the condition stays false.
        if (inputDevice == null)
        {
            return;
        }
        bool isController = (inputDevice is MouseAndKeyboardInputDevice == false);

        m_parent.ConditionSatisfied = (m_isController == isController);
    }
}
