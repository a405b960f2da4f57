using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every Mecanim-driven object. Wraps the Animator: maps the hashes of the states of each animator layer to
/// AnimState processors and runs their callbacks as the animator moves from state to state, reports those changes
/// (AnimStateChanged), relays animation events and listened curve parameters (AnimEventFired), and gives access to
/// the animator's flags, floats, speed and layer weights.
/// Subclasses call PreUpdate (read the animator, run the states) and PostUpdate (write to the animator) from Update.
/// </summary>
public class BasicAnimation : MonoBehaviour, IPositionReporter, IDebugInfoPublisher
{
	public delegate void ThumbstickEventHandler(BasicAnimation animCtrl, ThumbstickEventArgs args);

	/// <summary>
	/// Curve parameters fire their event when they rise past this value.
	/// </summary>
	private const float CURVE_EVENT_THRESHOLD = 0.5f;

	protected Animator m_anim;

	/// <summary>
	/// One state machine per animator layer (none without an animator).
	/// </summary>
	protected List<AnimStateMachine> m_animFSMs = new List<AnimStateMachine>();

	protected IAnimationInput m_inputProxy;

	protected CurrentDirection m_curDirection = CurrentDirection.DirForward;

	public Action<BasicAnimation, AnimStateArgs> AnimStateChanged;

	public Action<BasicAnimation, AnimEventArgs> AnimEventFired;

	public ThumbstickEventHandler ThumbstickEventOccurred;

	private float m_animSpeed = 1f;
	/// <summary>
	/// Maps a parameter name to its value at the last check, used to detect the rise past the
	/// threshold.
	/// </summary>
	private Dictionary<string, float> m_curveEventListeners = new Dictionary<string, float>();
	/// <summary>
	/// Maps a layer index to its forced weight. A negative weight means the layer was given back to
	/// the controller.
	/// </summary>
	private Dictionary<int, float> m_overrideLayerWeights = new Dictionary<int, float>();

	#region Unity
	protected virtual void Awake()
	{
		m_anim = GetComponent<Animator>();
		// -1 means no override, so PostUpdate writes m_animSpeed.
		OverrideAnimSpeed = -1f;
		// Seeded so the first update has a real previous position rather than the zero vector.
		PreviousPosition = transform.position;
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void Start()
	{
		if (m_anim != null)
		{
			// Machine i drives layer i, so AnimLayerType values index m_animFSMs directly.
			for (int i = 0; i < m_anim.layerCount; i++)
			{
				m_animFSMs.Add(new AnimStateMachine(this, i));
			}
		}
		else
		{
			Logging.LogWarning(name + " has no Animator: its animation states are not created");
		}

		// This is called even without an animator. In that case every AddAnimationState call logs
		// an error and is ignored.
		CreateAnimStates();
	}

	protected virtual void Update()
	{
		if (m_anim == null)
		{
			return;
		}

		// fire the events of the curve parameters that rose past the threshold since the last frame
		if (m_curveEventListeners.Count > 0)
		{
			// Iterates over a copy of the keys because the loop writes values back into the
			// dictionary.
			List<string> listeners = new List<string>(m_curveEventListeners.Keys);
			foreach (string param in listeners)
			{
				float value = m_anim.GetFloat(param);
				float previous = m_curveEventListeners[param];
				m_curveEventListeners[param] = value;
				// Fires on the rising edge only. For example, 0.4 then 0.7 fires once, 0.7 then
				// 0.9 does not, and exactly 0.5 does not count as past.
				if (value > CURVE_EVENT_THRESHOLD && previous <= CURVE_EVENT_THRESHOLD)
				{
					// A curve event takes the same path as an animation event: every layer's
					// states, then AnimEventFired.
					OnAnimationEventFired(param);
				}
			}
		}
	}

	protected virtual void FixedUpdate()
	{
		foreach (AnimStateMachine animFSM in m_animFSMs)
		{
			animFSM.OnFixedUpdate();
		}
	}

	protected virtual void OnDestroy()
	{
	}
	#endregion

	#region Update Cycle
	/// <summary>
	/// Reads the animator: follows the state changes of each layer and runs the states.
	/// </summary>
	protected virtual void PreUpdate()
	{
		if (m_anim == null)
		{
			return;
		}

		foreach (AnimStateMachine animFSM in m_animFSMs)
		{
			animFSM.Update(m_anim);
		}
	}

	/// <summary>
	/// Writes to the animator (the playback speed, overridden for this frame if an override was given) and keeps this
	/// frame's position for the next one.
	/// </summary>
	protected virtual void PostUpdate()
	{
		if (m_anim != null)
		{
			// A non-negative override wins for this frame only.
			m_anim.speed = OverrideAnimSpeed >= 0f ? OverrideAnimSpeed : m_animSpeed;
		}
		// The override lapses unless it is set again before the next PostUpdate.
		OverrideAnimSpeed = -1f;

		// Taken after this frame's movement, so during the next update it holds the position at
		// the end of this one.
		PreviousPosition = transform.position;
	}

	/// <summary>
	/// Reads the stick input of the input proxy.
	/// </summary>
	protected virtual void GetDirectionalInput()
	{
	}

	/// <summary>
	/// Called to construct the animator's state machine processors.
	/// </summary>
	protected virtual void CreateAnimStates()
	{
	}

	public void AddAnimationState(AnimLayerType layer, int stateHash, AnimState state)
	{
		int index = (int)layer;
		// With no animator there are no machines, so every layer is rejected.
		if (index >= m_animFSMs.Count)
		{
			Logging.LogError(name + ": no animator layer " + layer + " for state " + stateHash);
			return;
		}

		m_animFSMs[index].AddState(stateHash, state);
	}

	/// <summary>
	/// Reports a state change of a layer to AnimStateChanged.
	/// </summary>
	public void ReportStateChange(AnimStateChangeType changeType, int stateHash, int otherHash)
	{
		// A change involving hash 0, meaning no state, is not reported.
		if (stateHash != 0 && AnimStateChanged != null)
		{
			AnimStateChanged(this, new AnimStateArgs(changeType, stateHash, otherHash));
		}
	}
	#endregion

	#region Animation Events
	/// <summary>
	/// Listens to a float parameter driven by an animation curve: when it rises past one half, the event of that
	/// name fires.
	/// </summary>
	public void AddCurveEventListener(string paramName)
	{
		// Adding a parameter twice keeps the first entry. Because the current value is stored, a
		// parameter already above 0.5 does not fire on the first check.
		if (!m_curveEventListeners.ContainsKey(paramName))
		{
			m_curveEventListeners.Add(paramName, m_anim != null ? m_anim.GetFloat(paramName) : 0f);
		}
	}

	/// <summary>
	/// Receives an animation event: relays it to the states of every layer and to AnimEventFired.
	/// </summary>
	public virtual void OnAnimationEventFired(string paramName)
	{
		foreach (AnimStateMachine animFSM in m_animFSMs)
		{
			animFSM.OnAnimationEventFired(paramName);
		}

		if (AnimEventFired != null)
		{
			AnimEventFired(this, new AnimEventArgs(paramName));
		}
	}
	#endregion

	#region Animator Access
	public void SetAnimFlag(string paramName, bool value)
	{
		// This and the accessors below require an animator.
		m_anim.SetBool(paramName, value);
	}

	public void SetAnimTrigger(string paramName)
	{
		m_anim.SetTrigger(paramName);
	}

	public void SetAnimFloat(string paramName, float value)
	{
		m_anim.SetFloat(paramName, value);
	}

	public float GetAnimFloat(string paramName)
	{
		return m_anim.GetFloat(paramName);
	}

	/// <summary>
	/// Sets the playback speed of the animator (unless it is overridden).
	/// </summary>
	public void SetAnimSpeed(float speed)
	{
		m_animSpeed = speed;
		// Applied at once as well as in PostUpdate, with the same precedence for a non-negative
		// override.
		m_anim.speed = OverrideAnimSpeed >= 0f ? OverrideAnimSpeed : m_animSpeed;
	}

	/// <summary>
	/// A playback speed that wins over SetAnimSpeed for the next update (set it every frame it should hold); negative
	/// for none.
	/// </summary>
	public float OverrideAnimSpeed { get; set; }

	/// <summary>
	/// Moves the playhead of the current state to a fraction of its length.
	/// </summary>
	public void ForceAnimationPct(float pct)
	{
		m_anim.ForceStateNormalizedTime(pct);
	}

	public int GetLayerIndex(string layerName)
	{
		if (m_anim != null)
		{
			for (int i = 0; i < m_anim.layerCount; i++)
			{
				if (m_anim.GetLayerName(i) == layerName)
				{
					return i;
				}
			}
		}
		// -1 when no layer has that name, or when there is no animator.
		return -1;
	}

	/// <summary>
	/// Forces the weight of a layer; a negative weight gives the layer back to the controller.
	/// </summary>
	public void OverrideLayerWeight(int layerIndex, float weight)
	{
		// A negative weight is stored but leaves the animator's weight as it was.
		// GetOverrideLayerWeight then returns that stored value.
		m_overrideLayerWeights[layerIndex] = weight;
		if (weight >= 0f)
		{
			m_anim.SetLayerWeight(layerIndex, weight);
		}
	}

	/// <summary>
	/// The forced weight of a layer, or -1 when it is not forced.
	/// </summary>
	public float GetOverrideLayerWeight(int layerIndex)
	{
		float weight;
		if (m_overrideLayerWeights.TryGetValue(layerIndex, out weight))
		{
			return weight;
		}
		// -1 only for a layer that was never forced.
		return -1f;
	}

	public int CurrentStateHash
	{
		// Layer 0 only. The hashes for the other layers are kept in m_animFSMs.
		get { return m_anim.GetCurrentAnimatorStateInfo(0).nameHash; }
	}

	public int NextStateHash
	{
		get { return m_anim.IsInTransition(0) ? m_anim.GetNextAnimatorStateInfo(0).nameHash : 0; }
	}

	/// <summary>
	/// How far the current state of the main layer has played, 0 to 1.
	/// </summary>
	public float CurrentStateElapsedPct
	{
		get { return ElapsedPct(m_anim.GetCurrentAnimatorStateInfo(0)); }
	}

	protected static float ElapsedPct(AnimatorStateInfo info)
	{
		// A looping state wraps and a non-looping one clamps. For example, normalizedTime 2.3
		// gives 0.3 when looping, and 1.4 gives 1 when not.
		return info.loop ? Mathf.Repeat(info.normalizedTime, 1f) : Mathf.Clamp01(info.normalizedTime);
	}
	#endregion

	#region Direction
	public bool IsForwardDirection
	{
		get { return m_curDirection == CurrentDirection.DirForward; }
		// True only for DirForward.
		set { m_curDirection = value ? CurrentDirection.DirForward : CurrentDirection.DirBackward; }
	}

	public CurrentDirection CurDirection
	{
		get { return m_curDirection; }
	}

	/// <summary>
	/// The position at the end of the previous update.
	/// </summary>
	public Vector3 PreviousPosition { get; protected set; }
	#endregion

	#region Reporting
	public virtual Vector3 ReportPosition()
	{
		return transform.position;
	}

	public virtual void ReportDebugInfo(DebugInfo dbg)
	{
		if (m_anim == null)
		{
			dbg.AddField("Animator", "None");
			return;
		}

		dbg.AddField("Current State", CurrentStateHash);
		dbg.AddField("Next State", NextStateHash);
		dbg.AddField("State Elapsed", CurrentStateElapsedPct, 2);
		dbg.AddField("Anim Speed", m_anim.speed, 2);
		dbg.AddField("Forward", IsForwardDirection);
	}
	#endregion
}
