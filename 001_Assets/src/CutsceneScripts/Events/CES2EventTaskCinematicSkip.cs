using UnityEngine;

public class CES2EventTaskCinematicSkip : CESEventTask
{
	public Checkpoint m_checkpoint;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.CinematicSkip;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_cancel_cinematic.png";
	}

	/// <summary>
	/// Initialize the task, setting the reference to the event.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Cinematic) + "/" + CES2Event.GetTaskTypeName(EventTaskType.CinematicSkip);
	}

	/// <summary>
	/// An opportunity for the task to update its own state every frame while the Director is Active. This is the only non Event-driven task update to avoid CPU cycles.
	/// </summary>
	public override void DoUpdate()
	{
		base.DoUpdate();

		// Once skipped, further input is ignored so the teardown below runs only once.
		if (m_parent.EventTriggered)
		{
			return;
		}

		if (GameObjectSingleton<GamestateManager>.Instance.IsGamePaused() || GameObjectSingleton<GamestateManager>.Instance.IsGameLoading())
		{
			return;
		}

		UIManager uiManager = Game.AcquireComponent<UIManager>();
		InputDevice device = InputSystem.MasterInputDevice;
		// Skipping takes two presses. The first press shows the prompt, and a later CANCEL or
		// Special press while it is showing confirms. Special appears in both lists, so pressing
		// it twice is enough.
		if(uiManager.IsShowingCinematicSkip())
		{
			if (InputSystem.GetButtonDown("CANCEL") || (device != null && device.GetActionDown(InputAction.Action.Special)))
			{		
				m_parent.EventTriggered = true;
				// Cinematic mode is cleared and the prompt hidden before AI is restored, so the
				// game leaves the cutscene state in this frame.
				GameObjectSingleton<GamestateManager>.Instance.CinematicMode = false;
				uiManager.HideCinematicSkip();
				GameObjectSingleton<GamestateManager>.Instance.StartCoroutine(BELVONIACinematicUtils.FixAIPausedAfterCinematicCoroutine());
				return;
			}
		}

		if (InputSystem.GetButtonDown("UI_ENTER") || (device != null && (device.GetActionDown(InputAction.Action.Jump) || device.GetActionDown(InputAction.Action.Special) || device.GetActionDown(InputAction.Action.Interact) || device.GetActionDown(InputAction.Action.Toggle))))
		{
			uiManager.ShowCinematicSkip();
		}
	}
}
