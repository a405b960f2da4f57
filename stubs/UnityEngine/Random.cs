// Stand-in for the Unity engine (UnityEngine): Random, backed by System.Random.
using System;

namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// Calls are locked, so any thread may use this stub; Unity allows only the main thread.
		/// </summary>
		static readonly object s_Lock = new object();
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set
			{
				lock (s_Lock)
				{
					s_Seed = value;
					s_Rng = new System.Random(value);
				}
			}
		}

		// Uniform in [0, 1], both ends included.
		public static float value
		{
			get
			{
				lock (s_Lock)
				{
					return s_Rng.Next(0, 0x1000001) / (float)0x1000000;
				}
			}
		}

		// Inclusive of both ends.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// max is exclusive; returns min when max <= min.
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			lock (s_Lock)
			{
				return s_Rng.Next(min, max);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
						return v;
				}
			}
		}
	}
}
