using System;
using System.Collections.Generic;

/// <summary>
/// State machine keyed by an enum: states are registered with AddState, ActiveState switches between them
/// </summary>
public class StatemachineBase<T>
{
	protected Dictionary<int, StateBase> m_states = new Dictionary<int, StateBase>();

	// -1 until a state is made active
	protected int m_currentState = -1;

	public int Count
	{
		get { return m_states.Count; }
	}

	public void AddState(T stateId, StateBase state)
	{
		m_states.Add(Convert.ToInt32(stateId), state);
	}

	/// <summary>
	/// Setting a different state makes it current and calls its OnEnter
	/// </summary>
	public T ActiveState
	{
		get { return (T)Enum.ToObject(typeof(T), m_currentState); }
		set
		{
			int newState = Convert.ToInt32(value);
			if (newState == m_currentState)
			{
				return;
			}

			m_currentState = newState;

			StateBase state;
			if (m_states.TryGetValue(m_currentState, out state))
			{
				state.OnEnter();
			}
		}
	}

	/// <summary>
	/// Updates the current state
	/// </summary>
	public virtual void Update()
	{
		StateBase state;
		if (m_states.TryGetValue(m_currentState, out state))
		{
			state.OnUpdate();
		}
	}
}
