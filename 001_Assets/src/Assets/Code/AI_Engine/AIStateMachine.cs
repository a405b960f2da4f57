using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds at most one current state. States are registered once per id and switched by id.
/// </summary>
public class AIStateMachine
{		
	#region Properties
	
	// Keeps the current state handler for the machine.
	private AIState m_currentState = null;
	
	
	public int CurrentStateID 
	{
		get { return m_currentState.StateID; }
	}

	// Flag for forcing a certain state or preventing more from transitioning
	public bool Locked { get; set; }

	// Map of AI states to names to link them to IDs.
	private Dictionary<int, AIState> m_aiStateDefs = new Dictionary<int, AIState>();
	
	
	#endregion
	
	
	#region Public functions
	
	public AIStateMachine()
	{
		Locked = false;
	}
	
	public void AddState(int stateId, AIState state)
	{
		// Dictionary.Add throws on a duplicate id, so each id can be registered only once.
		m_aiStateDefs.Add(stateId, state);
	}
	
	/// <summary>
	/// Updates the etities within the current state.
	/// </summary>
	public void Update()
	{
		if(m_currentState != null)
		{
			m_currentState.OnUpdate();
		}
	}
	
	/// <summary>
	/// Go to the given state.
	/// </summary>
	public void GotoState(int newStateId)
	{
		// Cancel any state changing if we're locked.
		if (Locked) 
		{
			return;
		}
		
		// Don't repeat the same state
		if(m_currentState != null)
		{
			if(newStateId == m_currentState.StateID)
			{
				return;
			}
			else
			{
				// notify state we're leaving before transitioning
				m_currentState.OnExit();
			}
		}
		
		
		AIState newState;
		// Try and setup the given state.
		if(m_aiStateDefs.TryGetValue(newStateId, out newState))
		{						
			// set current to new state.
			int oldStateID = (m_currentState != null) ? m_currentState.StateID : -1;
			// The current state is assigned before OnEnter runs, so IsInState and CurrentStateID
			// already report the new state inside OnEnter.
			m_currentState = newState;

			// fire enter state event.
			m_currentState.OnEnter(oldStateID);
		}
	}


	#region Event forwarding


	public void OnAnimationEventFired(string paramName)
	{
		if(m_currentState == null)
		{
			return;
		}

		m_currentState.OnAnimationEventFired(paramName);
	}


	public void OnReachedDestination(bool arriving)
	{
		if(m_currentState == null)
		{
			return;
		}

		m_currentState.OnReachedDestination(arriving);		
	}


	#endregion

	public bool IsInState(int stateID) 
	{
		// if no current state, not in it
		if (m_currentState == null) 
		{
			return false;
		}
		// otherwise, compare IDs.
		return (m_currentState.StateID == stateID);
	}
	#endregion	
}
