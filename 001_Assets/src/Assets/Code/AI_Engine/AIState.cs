using System;
using UnityEngine;

public abstract class AIState
{	
	#region member data

	protected int m_id;

	protected GameObject m_actor;
	protected BaseAI m_ai;

		
	#endregion
	
	#region public functions

	protected AIState(int stateId, GameObject obj) 
	{
		m_id	= stateId;
		m_actor	= obj;
		// The actor must carry a BaseAI component. Without one, m_ai is null and OnEnter and
		// OnExit throw.
		m_ai = m_actor.GetComponent<BaseAI>();
	}

	/// <summary>
	/// Get this state's ID.
	/// </summary>
	public int StateID 
	{ 
		get { return m_id; }
	}

	/// <summary>
	/// Called when entering the state.
	/// </summary>
	public virtual void OnEnter(int previousStateID = -1) 
	{
		// Send enter state notification.
		if (m_ai.AIStateChanged != null)
		{
			// previousStateID is not forwarded. Listeners only learn which state was entered
			// (true) or left (false).
			m_ai.AIStateChanged(m_ai, new StateChangeArgs(m_id, true));
		}
	}

	/// <summary>
	/// Called to update the actor.
	/// </summary>
	public virtual void OnUpdate() 
	{
	}
	
	/// <summary>
	/// Called when the state is about to switch to a different state.
	/// </summary>
	public virtual void OnExit()
	{
		// Send exit state notification.
		if (m_ai.AIStateChanged != null)
		{
			m_ai.AIStateChanged(m_ai, new StateChangeArgs(m_id, false));
		}
	}

	// Optional event handlers

	public virtual void OnAnimationEventFired(string paramName)
	{
	}

	public virtual void OnReachedDestination(bool arriving)
	{
	}

	#endregion	
}

public class DestinationArgs : EventArgs
{
	public Vector3 m_pos;
	public bool m_arriving;

	public DestinationArgs(Vector3 pos, bool arv = true)
	{
		m_pos = pos;
		m_arriving = arv;
	}
}

public class StateChangeArgs : EventArgs
{
	public int m_stateID;
	public bool m_entered;

	public StateChangeArgs(int id, bool entered)
	{
		m_stateID = id;
		m_entered = entered;
	}
}

/// <summary>
/// Passes stun status (i.e. stun started or stun stopped).
/// </summary>
public class StunnedArgs : GameEventArgs
{
	
	public bool m_started = false;

	public StunnedArgs(bool start) {
		m_started = start;
	}
}
