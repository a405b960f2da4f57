/// <summary>
/// A state of a StatemachineBase
/// </summary>
public class StateBase
{
	/// <summary>
	/// Called when the state machine switches to this state
	/// </summary>
	public virtual void OnEnter()
	{
	}

	/// <summary>
	/// Called by the state machine's Update while this state is active
	/// </summary>
	public virtual void OnUpdate()
	{
	}
}
