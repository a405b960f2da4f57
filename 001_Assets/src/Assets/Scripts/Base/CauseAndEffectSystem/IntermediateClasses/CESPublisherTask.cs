using UnityEngine;

/// <summary>
/// Container for logic to publish values as determined by its task type
/// </summary>
public abstract class CESPublisherTask : CESTask {

	protected CES2Publisher				m_parent;

	public abstract PublisherTaskType GetTaskType();
	public abstract float PublishValue();

	/// <summary>
	/// Perform any initialization necessary before use.
	/// </summary>
	/// <param name="parent">a reference to the parent CES2Publisher</param>
	public virtual void Init(CES2Publisher parent) {
		SetParent(parent);
        // Lets CES2Publisher.Init skip its own call when this task was already initialised during
        // base.Init. Overrides must call base, and parent must not be null.
        m_parent.TaskIsInitialized = true;
	}

	public void SetParent(CES2Publisher parent) {
		m_parent = parent;
	}

	/// <summary>
	/// Called when subscribed to an existing publisher replacing an existing subscription.
	/// </summary>
	public virtual void OnInterrupt() {}

	public override Color GetExtraColor() {
		return Color.white;
	}
    
	public override bool HasExtraText() {
		return true;
	}
	/// <summary>
	/// Runs the parent's full PublishValue, task plus arithmetic, on every call and shows two
	/// decimals.
	/// </summary>
	public override string GetExtraText() {
		if (m_parent == null)
			return string.Empty;
		return m_parent.PublishValue().ToString("N2");
	}
}
