// Stand-in for the Unity engine (UnityEngine): AnimationCurve and Keyframe, Hermite curve evaluation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		float m_Time;
		float m_Value;
		float m_InTangent;
		float m_OutTangent;

		public Keyframe(float time, float value)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = 0f;
			m_OutTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		// Always sorted by time.
		readonly List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			SetKeys(keys);
		}

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set { SetKeys(value); }
		}

		public int length { get { return m_Keys.Count; } }

		public Keyframe this[int index]
		{
			get { return m_Keys[index]; }
		}

		void SetKeys(Keyframe[] keys)
		{
			m_Keys.Clear();
			if (keys == null)
				return;
			m_Keys.AddRange(keys);
			SortKeys();
		}

		void SortKeys()
		{
			// Stable insertion sort by time.
			for (int i = 1; i < m_Keys.Count; i++)
			{
				Keyframe k = m_Keys[i];
				int j = i - 1;
				while (j >= 0 && m_Keys[j].time > k.time)
				{
					m_Keys[j + 1] = m_Keys[j];
					j--;
				}
				m_Keys[j + 1] = k;
			}
		}

		// Inserts the key in time order; returns its index, or -1 if a key already exists at that time.
		public int AddKey(Keyframe key)
		{
			int index = 0;
			while (index < m_Keys.Count && m_Keys[index].time < key.time)
				index++;
			if (index < m_Keys.Count && m_Keys[index].time == key.time)
				return -1;
			m_Keys.Insert(index, key);
			return index;
		}

		// Adds a key with smooth tangents computed from its neighbours.
		public int AddKey(float time, float value)
		{
			int index = AddKey(new Keyframe(time, value));
			if (index >= 0)
				SmoothTangentsAt(index);
			return index;
		}

		void SmoothTangentsAt(int index)
		{
			int count = m_Keys.Count;
			if (count < 2)
				return;
			Keyframe key = m_Keys[index];
			float slope;
			if (index == 0)
				slope = Slope(m_Keys[0], m_Keys[1]);
			else if (index == count - 1)
				slope = Slope(m_Keys[count - 2], m_Keys[count - 1]);
			else
				slope = 0.5f * Slope(m_Keys[index - 1], key) + 0.5f * Slope(key, m_Keys[index + 1]);
			key.inTangent = slope;
			key.outTangent = slope;
			m_Keys[index] = key;
		}

		static float Slope(Keyframe a, Keyframe b)
		{
			float dt = b.time - a.time;
			if (Math.Abs(dt) < 1e-8f)
				return 0f;
			return (b.value - a.value) / dt;
		}

		public float Evaluate(float time)
		{
			int count = m_Keys.Count;
			if (count == 0)
				return 0f;
			Keyframe first = m_Keys[0];
			if (count == 1 || time <= first.time)
				return first.value;
			Keyframe last = m_Keys[count - 1];
			if (time >= last.time)
				return last.value;

			// Binary search for the segment [lo, lo + 1] containing time.
			int lo = 0;
			int hi = count - 1;
			while (hi - lo > 1)
			{
				int mid = (lo + hi) / 2;
				if (m_Keys[mid].time <= time)
					lo = mid;
				else
					hi = mid;
			}
			Keyframe a = m_Keys[lo];
			Keyframe b = m_Keys[hi];
			float dt = b.time - a.time;
			if (dt <= 0f)
				return a.value;
			float m0 = a.outTangent * dt;
			float m1 = b.inTangent * dt;
			// An infinite tangent means a stepped curve: hold the left value.
			if (float.IsInfinity(m0) || float.IsNaN(m0) || float.IsInfinity(m1) || float.IsNaN(m1))
				return a.value;
			float t = (time - a.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * a.value + h10 * m0 + h01 * b.value + h11 * m1;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			// Equal start and end times give an infinite or NaN tangent and two keys at one time
			// in this stub, while Unity returns a curve with a single key at timeStart in that
			// case.
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(
				new Keyframe(timeStart, valueStart, 0f, tangent),
				new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
	}
}
