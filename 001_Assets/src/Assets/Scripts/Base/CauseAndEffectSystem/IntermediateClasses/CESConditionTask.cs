using UnityEngine;

/// <summary>
/// Container for logic that is required for established trigger conditions
/// </summary>
public abstract class CESConditionTask : CESTask {

	protected CES2Condition				m_parent;

	public abstract ConditionTaskType GetTaskType();
	/// <summary>
	/// Called from CES2Condition.Update each update while the parent is activated and enabled.
	/// Reset is called on every accepted change of the parent's IsActivated.
	/// </summary>
	public abstract void CheckConditions ();

	/// <summary>
	/// Perform any initialization necessary before use.
	/// </summary>
	/// <param name="parent">a reference to the parent CES2Condition</param>
	public virtual void Init(CES2Condition parent) {
		SetParent(parent);
	}

	public void SetParent(CES2Condition parent) {
		m_parent = parent;
	}

    /// <summary>
    /// Reset any management variables.
    /// </summary>
    public virtual void Reset() {}

    public override Color GetExtraColor() {
		return Color.black;
	}
}
