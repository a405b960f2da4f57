using UnityEngine;

/// <summary>
/// Triggers on camera-extents game events according to the player's horizontal offscreen state.
/// </summary>
public class CES2EventTaskCameraExtentsReached : CESEventTask
{
	/// <summary>
	/// Whether the player must be offscreen for the event to trigger.
	/// </summary>
	public bool	m_cameraExtentViolated = true;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.CameraExtentsReached;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_camera_extents.png";
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Camera) + "/" + CES2Event.GetTaskTypeName(EventTaskType.CameraExtentsReached);
	}

	/// <summary>
	/// Initialize the task, setting the reference to the event and listening for camera extents events.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);

		// Subscribe to the game event
		GameEventManager.Instance.Subscribe(OnGameEvent, EventSourceType.Any);
	}

	private void OnCameraExtentsReached(GameObject camBehaviorObj, PlayerExtentsArgs args)
	{
		if(m_parent.IsSystemActive && m_parent.IsActivated)
		{
			// Equality works both ways: with m_cameraExtentViolated false, the event triggers when
			// the player is reported onscreen in X. Only the X flag is compared.
			if(args.m_playerOffscreenX == m_cameraExtentViolated)
			{
				m_parent.EventTriggered = true;
			}
		}
	}

	private void OnGameEvent(GameEvent evt, GameObject obj, GameEventArgs args)
	{
		switch(evt)
		{
		case GameEvent.CameraExtentsReached:
			if(args as PlayerExtentsArgs != null)
			{
				OnCameraExtentsReached(obj, args as PlayerExtentsArgs);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Terminate this instance of the Task.
	/// </summary>
	public override void Term()
	{
		GameEventManager.Instance.Unsubscribe(OnGameEvent);
	}
}
