using UnityEngine;

public class CES2EventTaskCheckpointEvent : CESEventTask
{
	public Checkpoint m_checkpoint;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.CheckpointEvent;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_save.png";
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.CheckpointEvent);
	}

	/// <summary>
	/// Adds references to the specified task. Currently object referencing employed to remap object links on serialization by CESListForEventTask
	/// </summary>
	/// <param name="theObject">Object holding the reference mappings.</param>
	/// <param name="referenceList">List the references are added to.</param>
	public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
	{
		m_checkpoint = theObject.ValidateCESMapping<Checkpoint>("m_checkpoint", m_checkpoint);
		if(m_checkpoint)
		{
			referenceList.Add(new CESReferenceObject(m_checkpoint.gameObject, CESObjectType.Event));
		}
	}

	/// <summary>
	/// Initialize the task, setting the reference to the event and listening for checkpoint events.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);

		if(m_checkpoint != null)
		{
			// With no checkpoint assigned, nothing is subscribed and the task never completes.
			m_checkpoint.CheckpointOccurred += OnCheckpointEvent;
		}
	}

	public void OnCheckpointEvent(Checkpoint ckpt)
	{
		// Requires the parent to be attached to a system, so a checkpoint fired while detached is
		// ignored and the subscription stays.
		if(m_checkpoint == ckpt && m_parent != null && m_parent.System != null)
		{
			// One-shot: the handler removes itself on the first match.
			m_checkpoint.CheckpointOccurred -= OnCheckpointEvent;
			// Sets IsComplete directly rather than EventTriggered, and does not check IsActivated.
			m_parent.IsComplete = true;
		}
	}
}
