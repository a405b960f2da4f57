// Stand-in for the Unity engine (UnityEngine): the Mecanim Animator (parameters, IK targets, layer weights and
// the state each layer was told to play, with time advancing), the legacy Animation component, its states,
// clips and events. No animation data is evaluated: these hold what the game sets and give back what it reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AvatarIKGoal
	{
		LeftFoot = 0,
		RightFoot = 1,
		LeftHand = 2,
		RightHand = 3
	}

	public struct AnimatorStateInfo
	{
		int m_nameHash;
		string m_name;
		int m_layer;
		float m_normalizedTime;
		float m_length;
		bool m_loop;

		internal AnimatorStateInfo(int nameHash, string name, int layer, float normalizedTime, float length)
		{
			m_nameHash = nameHash;
			m_name = name;
			m_layer = layer;
			m_normalizedTime = normalizedTime;
			m_length = length;
			m_loop = true;
		}

		/// <summary>Hash of the state's full name ("Layer.State"), or the hash the state was played by.</summary>
		public int nameHash { get { return m_nameHash; } }

		/// <summary>Plays since the state began: the integer part counts loops.</summary>
		public float normalizedTime { get { return m_normalizedTime; } }

		/// <summary>Seconds of one play of the state (1 here).</summary>
		public float length { get { return m_length; } }
		public bool loop { get { return m_loop; } }
	}

	public class Animator : Behaviour
	{
		sealed class StateSlot
		{
			public int hash;
			public string name;
			public float normalizedTime;
		}

		sealed class Layer
		{
			public readonly StateSlot current = new StateSlot();
			public StateSlot next;
			public float transitionDuration;
			public float transitionElapsed;
			public float weight;
		}

		const float StateLength = 1f;

		[SerializeField] bool m_applyRootMotion;
		[SerializeField] float m_speed = 1f;

		readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> m_ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
		readonly Dictionary<int, bool> m_triggers = new Dictionary<int, bool>();
		readonly List<Layer> m_layers = new List<Layer>();
		readonly Vector3[] m_ikPositions = new Vector3[4];
		readonly Quaternion[] m_ikRotations = { Quaternion.identity, Quaternion.identity, Quaternion.identity, Quaternion.identity };
		readonly float[] m_ikPositionWeights = new float[4];
		readonly float[] m_ikRotationWeights = new float[4];
		Vector3 m_lookAtPosition;
		float m_lookAtWeight, m_lookAtBodyWeight, m_lookAtHeadWeight = 1f, m_lookAtEyesWeight, m_lookAtClampWeight = 0.5f;

		public Animator()
		{
			Layer baseLayer = new Layer();
			baseLayer.weight = 1f;
			m_layers.Add(baseLayer);
		}

		// ----- hashing -----

		static readonly uint[] s_crcTable = MakeCrcTable();

		static uint[] MakeCrcTable()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}

		/// <summary>A stable 32-bit hash of the name: the CRC-32 of its UTF-8 bytes, the same on every run.</summary>
		public static int StringToHash(string name)
		{
			if (name == null)
				return 0;
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
				crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return unchecked((int)(crc ^ 0xFFFFFFFFu));
		}

		// ----- settings -----

		public bool applyRootMotion { get { return m_applyRootMotion; } set { m_applyRootMotion = value; } }
		public float speed { get { return m_speed; } set { m_speed = value; } }

		/// <summary>No animation is evaluated, so the root does not move by itself.</summary>
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }

		// ----- parameters -----

		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

		public float GetFloat(int id)
		{
			float v;
			m_floats.TryGetValue(id, out v);
			return v;
		}

		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { m_floats[id] = value; }

		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }

		public int GetInteger(int id)
		{
			int v;
			m_ints.TryGetValue(id, out v);
			return v;
		}

		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { m_ints[id] = value; }

		/// <summary>A bool parameter, or a trigger (true from SetTrigger until ResetTrigger).</summary>
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }

		public bool GetBool(int id)
		{
			bool v;
			if (m_bools.TryGetValue(id, out v))
				return v;
			m_triggers.TryGetValue(id, out v);
			return v;
		}

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { m_bools[id] = value; }

		/// <summary>Sets the trigger; there is no state machine to consume it, so it stays set until ResetTrigger.</summary>
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { m_triggers[id] = true; }

		// ----- IK -----

		static int Goal(AvatarIKGoal goal)
		{
			int i = (int)goal;
			if (i < 0 || i > 3)
				throw new ArgumentOutOfRangeException("goal");
			return i;
		}

		public Vector3 GetIKPosition(AvatarIKGoal goal) { return m_ikPositions[Goal(goal)]; }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { m_ikPositions[Goal(goal)] = goalPosition; }
		public Quaternion GetIKRotation(AvatarIKGoal goal) { return m_ikRotations[Goal(goal)]; }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { m_ikRotations[Goal(goal)] = goalRotation; }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { m_ikPositionWeights[Goal(goal)] = Mathf.Clamp01(value); }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { m_ikRotationWeights[Goal(goal)] = Mathf.Clamp01(value); }

		public void SetLookAtPosition(Vector3 lookAtPosition) { m_lookAtPosition = lookAtPosition; }

		public void SetLookAtWeight(float weight) { SetLookAtWeight(weight, 0f, 1f, 0f, 0.5f); }

		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
		{
			m_lookAtWeight = Mathf.Clamp01(weight);
			m_lookAtBodyWeight = Mathf.Clamp01(bodyWeight);
			m_lookAtHeadWeight = Mathf.Clamp01(headWeight);
			m_lookAtEyesWeight = Mathf.Clamp01(eyesWeight);
			m_lookAtClampWeight = Mathf.Clamp01(clampWeight);
		}

		/// <summary>Stand-in read-back of what SetLookAtPosition/SetLookAtWeight set.</summary>
		internal Vector3 LookAtPosition { get { return m_lookAtPosition; } }
		internal float LookAtWeight { get { return m_lookAtWeight; } }

		// ----- layers -----

		internal static string LayerName(int layer)
		{
			return layer <= 0 ? "Base Layer" : "Layer " + layer;
		}

		/// <summary>The layers known: 1, and more once a higher layer is played or weighted.</summary>
		public int layerCount { get { return m_layers.Count; } }

		public string GetLayerName(int layerIndex) { return LayerName(layerIndex); }

		Layer LayerAt(int index, bool create)
		{
			if (index < 0)
				index = 0;
			if (index >= m_layers.Count)
			{
				if (!create)
					return null;
				while (m_layers.Count <= index)
					m_layers.Add(new Layer());
			}
			return m_layers[index];
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			LayerAt(layerIndex, true).weight = weight;
		}

		// ----- states -----

		static void Assign(StateSlot slot, int layer, string stateName)
		{
			string full = stateName.IndexOf('.') >= 0 ? stateName : LayerName(layer) + "." + stateName;
			slot.name = full;
			slot.hash = StringToHash(full);
		}

		/// <summary>Makes the named state current on the layer (-1 is layer 0) at normalizedTime, ending any transition.
		/// A short name ("Idle") is taken as in that layer ("Base Layer.Idle").</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			int index = layer < 0 ? 0 : layer;
			Layer l = LayerAt(index, true);
			Assign(l.current, index, stateName ?? "");
			StartCurrent(l, normalizedTime);
		}

		static void StartCurrent(Layer l, float normalizedTime)
		{
			l.current.normalizedTime = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
			l.next = null;
			l.transitionElapsed = 0f;
			l.transitionDuration = 0f;
		}

		/// <summary>Starts a transition to the state on the layer (-1 is layer 0): it is the "next" state for
		/// transitionDuration seconds of frame time, then becomes current. A duration of 0 or less switches at once.</summary>
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = 0f)
		{
			int index = layer < 0 ? 0 : layer;
			StateSlot slot = new StateSlot();
			Assign(slot, index, stateName ?? "");
			BeginTransition(LayerAt(index, true), slot, transitionDuration, normalizedTime);
		}

		static void BeginTransition(Layer l, StateSlot slot, float duration, float normalizedTime)
		{
			slot.normalizedTime = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
			if (duration <= 0f)
			{
				l.current.hash = slot.hash;
				l.current.name = slot.name;
				l.current.normalizedTime = slot.normalizedTime;
				l.next = null;
				l.transitionDuration = 0f;
				l.transitionElapsed = 0f;
				return;
			}
			l.next = slot;
			l.transitionDuration = duration;
			l.transitionElapsed = 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = LayerAt(layerIndex, false);
			if (l == null)
				return new AnimatorStateInfo();
			return new AnimatorStateInfo(l.current.hash, l.current.name, Math.Max(0, layerIndex), l.current.normalizedTime, StateLength);
		}

		/// <summary>The state being transitioned to; an empty info (nameHash 0) when not in transition.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			Layer l = LayerAt(layerIndex, false);
			if (l == null || l.next == null)
				return new AnimatorStateInfo();
			return new AnimatorStateInfo(l.next.hash, l.next.name, Math.Max(0, layerIndex), l.next.normalizedTime, StateLength);
		}

		public bool IsInTransition(int layerIndex)
		{
			Layer l = LayerAt(layerIndex, false);
			return l != null && l.next != null;
		}

		/// <summary>Sets the normalized time of every layer's current state.</summary>
		public void ForceStateNormalizedTime(float normalizedTime)
		{
			foreach (Layer l in m_layers)
				l.current.normalizedTime = normalizedTime;
		}

		/// <summary>Advances the states by deltaTime, as Unity's manual Animator.Update does.</summary>
		public void Update(float deltaTime)
		{
			Advance(deltaTime);
		}

		/// <summary>States advance by deltaTime × speed (one normalized unit per length second); transitions count plain deltaTime.</summary>
		internal void Advance(float deltaTime)
		{
			float scaled = deltaTime * m_speed / StateLength;
			foreach (Layer l in m_layers)
			{
				l.current.normalizedTime += scaled;
				if (l.next == null)
					continue;
				l.next.normalizedTime += scaled;
				l.transitionElapsed += deltaTime;
				if (l.transitionElapsed >= l.transitionDuration)
				{
					l.current.hash = l.next.hash;
					l.current.name = l.next.name;
					l.current.normalizedTime = l.next.normalizedTime;
					l.next = null;
					l.transitionElapsed = 0f;
					l.transitionDuration = 0f;
				}
			}
		}

		/// <summary>Called by the frame loop once per frame after Update: advances every enabled Animator on an active
		/// object, and also the legacy Animation components and the particle systems, by deltaTime.</summary>
		internal static void AdvanceAll(float deltaTime)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Animator)))
			{
				Animator a = (Animator)o;
				if (a.enabled)
					a.Advance(deltaTime);
			}
			Animation.AdvanceAll(deltaTime);
			ParticleSystem.AdvanceAll(deltaTime);
		}
	}

	// ----- legacy animation -----

	public class AnimationEvent
	{
		public AnimationEvent()
		{
			functionName = "";
			stringParameter = "";
			messageOptions = SendMessageOptions.RequireReceiver;
		}

		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public SendMessageOptions messageOptions { get; set; }
	}

	public class AnimationClip : Object
	{
		[SerializeField] float m_length;
		[SerializeField] List<AnimationEvent> m_events = new List<AnimationEvent>();

		public AnimationClip()
		{
		}

		/// <summary>Seconds of the clip (0 for a blank clip; settable here as there is no curve data).</summary>
		public float length { get { return m_length; } set { m_length = Math.Max(0f, value); } }
	}

	public class AnimationState
	{
		internal Animation m_owner;
		float m_time;
		float m_speed = 1f;
		float m_weight;
		bool m_enabled;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_owner = owner;
			this.clip = clip;
			this.name = name;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public float speed { get { return m_speed; } set { m_speed = value; } }
		public float weight { get { return m_weight; } set { m_weight = value; } }

		/// <summary>Seconds into the state.</summary>
		public float time { get { return m_time; } set { m_time = value; } }

		/// <summary>The clip's length (0 without a clip).</summary>
		public float length { get { return clip != null ? clip.length : 0f; } }

		/// <summary>time over length (0 for a state of no length).</summary>
		public float normalizedTime
		{
			get { float l = length; return l > 0f ? m_time / l : 0f; }
			set { m_time = value * length; }
		}

		/// <summary>Playing: enabled and not yet at its end.</summary>
		internal bool Playing { get { return m_enabled && length > 0f && m_time < length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_clip;
		[SerializeField] List<AnimationClip> m_clips = new List<AnimationClip>();
		[SerializeField] List<string> m_clipNames = new List<string>();
		List<AnimationState> m_states;

		List<AnimationState> States
		{
			get
			{
				if (m_states == null)
				{
					m_states = new List<AnimationState>();
					for (int i = 0; i < m_clips.Count; i++)
						m_states.Add(new AnimationState(this, m_clips[i], m_clipNames[i]));
					if (m_clip != null && FindState(m_clip.name) == null)
						m_states.Add(new AnimationState(this, m_clip, m_clip.name));
				}
				return m_states;
			}
		}

		AnimationState FindState(string name)
		{
			foreach (AnimationState s in m_states)
				if (s.name == name)
					return s;
			return null;
		}

		/// <summary>The state of that name: one added by AddClip, else a clip-less state made on first use (so settings can be kept).</summary>
		public AnimationState this[string name]
		{
			get
			{
				List<AnimationState> states = States;
				AnimationState s = FindState(name);
				if (s == null)
				{
					s = new AnimationState(this, null, name);
					states.Add(s);
				}
				return s;
			}
		}

		/// <summary>True while any state plays (enabled and short of its clip's end).</summary>
		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.Playing)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			List<AnimationState> states = States;
			AnimationState s = FindState(name);
			return s != null && s.Playing;
		}

		/// <summary>Plays the default clip; false when there is none.</summary>
		public bool Play()
		{
			return m_clip != null && Play(m_clip.name);
		}

		/// <summary>Plays the named state alone (rewound unless it was already playing); false, and nothing changes,
		/// when no clip or state of that name was added.</summary>
		public bool Play(string animation)
		{
			List<AnimationState> states = States;
			AnimationState target = FindState(animation);
			if (target == null)
				return false;
			foreach (AnimationState s in states)
			{
				if (s == target)
					continue;
				s.enabled = false;
				s.time = 0f;
				s.weight = 0f;
			}
			if (!target.Playing)
				target.time = 0f;
			target.enabled = true;
			target.weight = 1f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			List<AnimationState> states = States;
			AnimationState s = FindState(name);
			if (s != null)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		/// <summary>Nothing is evaluated.</summary>
		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return States.ToArray().GetEnumerator();
		}

		/// <summary>Moves the enabled states on by deltaTime × speed; a state that reaches its clip's end stops.</summary>
		internal void Advance(float deltaTime)
		{
			if (m_states == null)
				return;
			foreach (AnimationState s in m_states)
			{
				if (!s.enabled)
					continue;
				s.time += deltaTime * s.speed;
				if (s.length <= 0f || s.time >= s.length)
				{
					s.time = s.length;
					s.enabled = false;
				}
			}
		}

		internal static void AdvanceAll(float deltaTime)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Animation)))
			{
				Animation a = (Animation)o;
				if (a.enabled)
					a.Advance(deltaTime);
			}
		}
	}
}
