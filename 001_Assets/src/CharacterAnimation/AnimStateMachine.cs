using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The AnimState processors of one animator layer. Each frame it compares the layer's current and next (transition
/// target) state hashes with those of the previous frame and runs the callbacks of the states that were entered or
/// left, then updates the current state and the state being transitioned to.
/// </summary>
public class AnimStateMachine
{
	private BasicAnimation m_owner;
	private int m_layer;
	/// <summary>
	/// Keyed by state name hash. Hash 0 stands for no state and is never looked up.
	/// </summary>
	private Dictionary<int, AnimState> m_states = new Dictionary<int, AnimState>();
	private int m_currentHash;
	/// <summary>
	/// 0 while the layer is not in transition.
	/// </summary>
	private int m_nextHash;

	public AnimStateMachine(BasicAnimation owner, int layer)
	{
		m_owner = owner;
		m_layer = layer;
	}

	public int Layer
	{
		get { return m_layer; }
	}

	public int CurrentStateHash
	{
		get { return m_currentHash; }
	}

	public int NextStateHash
	{
		get { return m_nextHash; }
	}

	public AnimState CurrentState
	{
		get { return GetState(m_currentHash); }
	}

	public AnimState NextState
	{
		get { return GetState(m_nextHash); }
	}

	public void AddState(int stateHash, AnimState state)
	{
		if (m_states.ContainsKey(stateHash))
		{
			// The later registration replaces the earlier one.
			Logging.LogWarning("Animation state " + stateHash + " registered twice on layer " + m_layer + " of " + m_owner.name);
		}
		m_states[stateHash] = state;
	}

	public AnimState GetState(int stateHash)
	{
		AnimState state;
		if (stateHash != 0 && m_states.TryGetValue(stateHash, out state))
		{
			return state;
		}
		return null;
	}

	/// <summary>
	/// Follows the animator's state changes on this layer and updates the active states.
	/// </summary>
	public void Update(Animator anim)
	{
		int currentHash = anim.GetCurrentAnimatorStateInfo(m_layer).nameHash;
		// 0 for no transition, the same convention as m_nextHash.
		int nextHash = anim.IsInTransition(m_layer) ? anim.GetNextAnimatorStateInfo(m_layer).nameHash : 0;

		int prevCurrent = m_currentHash;
		int prevNext = m_nextHash;

		if (currentHash != prevCurrent)
		{
			// Last frame's transition target became current, which is a normal completion. Only
			// Exit and Enter run here, because the transition callbacks ran when the transition
			// began.
			if (currentHash == prevNext)
			{
				// the transition in progress completed
				Exit(prevCurrent, currentHash);
				Enter(currentHash, prevCurrent);
			}
			else
			{
				// the state changed with no transition seen: a transition target that was abandoned is left, and
				// the new state is entered at once
				if (prevNext != 0)
				{
					// The abandoned target was never current, so it gets Exit with no
					// ExitTransition.
					Exit(prevNext, currentHash);
				}
				else
				{
					// The old state never began an outgoing transition, so it gets one here to
					// keep every exit in the same order.
					ExitTransition(prevCurrent, currentHash);
				}
				// The new state gets its whole entry in the order of an observed transition:
				// EnterTransition, then the old state's Exit, then Enter.
				EnterTransition(currentHash, prevCurrent);
				Exit(prevCurrent, currentHash);
				Enter(currentHash, prevCurrent);
			}
			// The pending transition is now resolved. The comparison below therefore starts from
			// no transition, and a target seen this frame is entered as a new transition.
			prevNext = 0;
		}
		m_currentHash = currentHash;

		if (nextHash != prevNext)
		{
			if (prevNext != 0)
			{
				// the transition was interrupted before its target became current
				Exit(prevNext, currentHash);
			}
			else if (nextHash != 0)
			{
				// Only a fresh transition begins the current state's exit. After an interrupted
				// target, the current state has already had its ExitTransition and gets no second
				// one.
				ExitTransition(currentHash, nextHash);
			}

			if (nextHash != 0)
			{
				// This runs both for a new transition and for a target that replaced an
				// interrupted one.
				EnterTransition(nextHash, currentHash);
			}
		}
		m_nextHash = nextHash;

		// The current state updates first. If it returns false, the transition target is skipped
		// this frame.
		AnimState current = GetState(m_currentHash);
		if (current != null && !current.OnUpdate())
		{
			return;
		}

		AnimState next = GetState(m_nextHash);
		// A transition into itself, or one processor registered under both hashes, is updated only
		// once.
		if (next != null && next != current)
		{
			next.OnUpdate();
		}
	}

	/// <summary>
	/// Only the current state receives physics steps, never a transition target.
	/// </summary>
	public void OnFixedUpdate()
	{
		AnimState current = GetState(m_currentHash);
		if (current != null)
		{
			current.OnFixedUpdate();
		}
	}

	/// <summary>
	/// The current state goes first, then a distinct transition target. Capsule hits and
	/// intersections follow the same rule.
	/// </summary>
	public void OnAnimationEventFired(string paramName)
	{
		AnimState current = GetState(m_currentHash);
		if (current != null)
		{
			current.OnAnimationEventFired(paramName);
		}

		AnimState next = GetState(m_nextHash);
		if (next != null && next != current)
		{
			next.OnAnimationEventFired(paramName);
		}
	}

	public void OnCapsuleHit(ActorControllerHit hit)
	{
		AnimState current = GetState(m_currentHash);
		if (current != null)
		{
			current.OnCapsuleHit(hit);
		}

		AnimState next = GetState(m_nextHash);
		if (next != null && next != current)
		{
			next.OnCapsuleHit(hit);
		}
	}

	public void OnCapsuleIntersection()
	{
		AnimState current = GetState(m_currentHash);
		if (current != null)
		{
			current.OnCapsuleIntersection();
		}

		AnimState next = GetState(m_nextHash);
		if (next != null && next != current)
		{
			next.OnCapsuleIntersection();
		}
	}

	private void EnterTransition(int stateHash, int otherHash)
	{
		AnimState state = GetState(stateHash);
		if (state != null)
		{
			state.OnEnterTransition();
		}
		// The change is reported even when no processor is registered for the hash.
		m_owner.ReportStateChange(AnimStateChangeType.EnterTransition, stateHash, otherHash);
	}

	private void Enter(int stateHash, int otherHash)
	{
		AnimState state = GetState(stateHash);
		if (state != null)
		{
			state.OnEnter();
		}
		m_owner.ReportStateChange(AnimStateChangeType.Enter, stateHash, otherHash);
	}

	private void ExitTransition(int stateHash, int otherHash)
	{
		AnimState state = GetState(stateHash);
		if (state != null)
		{
			state.OnExitTransition();
		}
		m_owner.ReportStateChange(AnimStateChangeType.ExitTransition, stateHash, otherHash);
	}

	private void Exit(int stateHash, int otherHash)
	{
		AnimState state = GetState(stateHash);
		if (state != null)
		{
			state.OnExit();
		}
		m_owner.ReportStateChange(AnimStateChangeType.Exit, stateHash, otherHash);
	}
}
