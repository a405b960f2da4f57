using UnityEngine;

/// <summary>
/// Abstract base class for System Services
/// </summary>
public abstract class SystemService
{
	protected SystemService()
	{
	}

	/// <summary>
	/// Called once upon startup
	/// <summary>
	public virtual void OnStart()
	{
	}

	/// <summary>
	/// Called once upon startup, before rendering begins with all context available.
	/// <summary>
	public virtual void OnLateStart()
	{
	}

	/// <summary>
	/// SystemServices calls this in the same order as the start calls.
	/// </summary>
	public virtual void OnShutdown()
	{
	}

	/// <summary>
	/// Called once per frame, before rendering
	/// <summary>
	public virtual void OnUpdate()
	{
	}

	/// <summary>
	/// Draws only when the owner calls it; SystemServices.OnDrawDebugGUI calls only its own base.
	/// </summary>
	public virtual void OnDrawDebugGUI()
	{
	}
}
