using UnityEngine;

/// <summary>
/// Container for logic required when event is triggered
/// </summary>
public abstract class CESEventTask : CESTask {

	protected CES2Event				m_parent;

	public abstract EventTaskType GetTaskType();

	/// <summary>
	/// Perform any initialization necessary before use.
	/// </summary>
	/// <param name="parent">a reference to the parent CES2Event</param>
	public virtual void Init(CES2Event parent) {
		SetParent(parent);
	}

	/// <summary>
	/// Also called by CES2Event.CreateTask and CopyTask, so m_parent is set before Init runs.
	/// </summary>
	public void SetParent(CES2Event parent) {
		m_parent = parent;
	}

	public override Color GetExtraColor() {
		return Color.white;
	}
}
