/*
 * Enables or disables the PrototypePlayerIdleHighlightBehavior component obtained from Game in one
 * step, then completes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CES2ActionTaskSetIdleHighlightEnabled : CESActionTask
{
    public bool m_enable = true;
	
	public override ActionTaskType GetTaskType()
    {
        return ActionTaskType.SetIdleHighlightEnabled;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_action_setIdleHighlightEnabled.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.SetIdleHighlightEnabled);
    }

	public override void DoWork()
	{
		var idleHighlightController = Game.AcquireComponent<Miviro.PrototypePlayerIdleHighlightBehavior>();
        if (idleHighlightController != null)
        {
			idleHighlightController.enabled = m_enable;
		}
		
		// Completion does not depend on finding the component, so a missing controller does not
		// hold the action open.
		m_parent.ActionCompleted = true;
	}
}
