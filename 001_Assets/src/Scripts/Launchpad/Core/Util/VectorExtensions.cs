using UnityEngine;

namespace ExtensionMethods
{
	public static class VectorExtensions
	{
		/// <summary>
		/// True when the two points are at most tolerance apart
		/// </summary>
		public static bool Within(this Vector3 a, Vector3 b, float tolerance)
		{
			return (a - b).sqrMagnitude <= tolerance * tolerance;
		}
	}
}
