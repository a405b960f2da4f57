using UnityEngine;

/// <summary>
/// Triggers when m_captureTrigger reports an occupancy change of m_type.
/// </summary>
public class CES2EventTaskCaptureOccupancy : CESEventTask
{
	public CaptureTrigger m_captureTrigger;

	/// <summary>
	/// Fill out the type of occupancy event to listen for.
	/// </summary>
	public OccupancyArgs.EventType m_type;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.CaptureOccupancy;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_magnet.png";
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.CaptureOccupancy);
	}

	/// <summary>
	/// Adds references to the specified task. Currently object referencing employed to remap object links on serialization by CESListForEventTask
	/// </summary>
	/// <param name="theObject">Object holding the reference mappings.</param>
	/// <param name="referenceList">List the references are added to.</param>
	public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
	{
		m_captureTrigger = theObject.ValidateCESMapping<CaptureTrigger>("m_captureTrigger", m_captureTrigger);
		if(m_captureTrigger)
		{
			referenceList.Add(new CESReferenceObject(m_captureTrigger.gameObject, CESObjectType.Event));
		}
	}

	/// <summary>
	/// Initialize the task, setting the reference to the event and listening for occupancy events.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);

		GameEventManager.Instance.Subscribe(OnOccupancyEvent, GameEvent.CaptureOccupancy);
	}

	public override void Term()
	{
		// The base teardown runs before this task drops its own subscription.
		base.Term();
		GameEventManager.Instance.Unsubscribe(OnOccupancyEvent, GameEvent.CaptureOccupancy);
	}

	/// <summary>
	/// Unlike most tasks, this handler does not check IsSystemActive or IsActivated. It can trigger
	/// at any time between Init and Term.
	/// </summary>
	private void OnOccupancyEvent(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		OccupancyArgs occArgs = args as OccupancyArgs;
		if(occArgs == null)
		{
			return;
		}

		// The instigator must be the trigger's own GameObject. With no trigger assigned, the task
		// never triggers.
		if (m_captureTrigger != null && m_captureTrigger.gameObject == instigator && occArgs.m_type == m_type)
		{
			m_parent.EventTriggered = true;
		}
	}
}
