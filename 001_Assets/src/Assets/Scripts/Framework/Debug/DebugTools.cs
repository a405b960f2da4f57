using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug helpers: a nested profiler, asserts and line drawing (Debug.DrawLine).
/// </summary>
public static partial class DebugTools
{
	private struct ProfileSample
	{
		public string m_name;
		public long m_startTicks;
	}

	private static readonly System.Diagnostics.Stopwatch s_clock = System.Diagnostics.Stopwatch.StartNew();

	// each thread profiles on its own stack
	[System.ThreadStatic]
	private static Stack<ProfileSample> s_profileStack;
	[System.ThreadStatic]
	private static Dictionary<string, float> s_profileTimes;

	#region Profiling

	public static void BeginProfile(string name)
	{
		if (s_profileStack == null)
			s_profileStack = new Stack<ProfileSample>();

		ProfileSample sample;
		sample.m_name = name;
		sample.m_startTicks = s_clock.ElapsedTicks;
		s_profileStack.Push(sample);
	}

	public static void EndProfile()
	{
		if (s_profileStack == null || s_profileStack.Count == 0)
		{
			Logging.LogError("DebugTools.EndProfile - no matching BeginProfile");
			return;
		}

		ProfileSample sample = s_profileStack.Pop();
		float ms = (s_clock.ElapsedTicks - sample.m_startTicks) * 1000.0f / System.Diagnostics.Stopwatch.Frequency;

		if (s_profileTimes == null)
			s_profileTimes = new Dictionary<string, float>();
		s_profileTimes[sample.m_name] = ms;
	}

	/// <summary>
	/// Number of profile samples currently open on this thread.
	/// </summary>
	public static int ProfileDepth
	{
		get { return s_profileStack == null ? 0 : s_profileStack.Count; }
	}

	/// <summary>
	/// Duration in milliseconds of the last completed sample with this name on this thread, -1 if none.
	/// </summary>
	public static float GetProfileTime(string name)
	{
		float ms;
		if (s_profileTimes != null && s_profileTimes.TryGetValue(name, out ms))
			return ms;
		return -1.0f;
	}

	#endregion

	#region Asserts

	public static void Assert(bool condition)
	{
		if (!condition)
			Logging.LogError("Assertion failed");
	}

	public static void Assert(bool condition, string message)
	{
		if (!condition)
			Logging.LogError("Assertion failed: " + message);
	}

	public static void Break(string message)
	{
		Logging.LogError(message);
		Debug.Break();
	}

	#endregion

	#region Drawing

	/// <summary>
	/// Circle in the xy plane.
	/// </summary>
	public static void DrawCircle(Vector3 center, float radius, int segments, Color color)
	{
		DrawCircleOnZ(center, radius, segments, color);
	}

	/// <summary>
	/// Circle in the xy plane (around the z axis).
	/// </summary>
	public static void DrawCircleOnZ(Vector3 center, float radius, int segments, Color color)
	{
		DrawCircle(center, Vector3.right * radius, Vector3.up * radius, segments, color);
	}

	/// <summary>
	/// Circle in the xz plane (around the y axis).
	/// </summary>
	public static void DrawCircleOnY(Vector3 center, float radius, int segments, Color color)
	{
		DrawCircle(center, Vector3.right * radius, Vector3.forward * radius, segments, color);
	}

	/// <summary>
	/// Three circles, one around each axis.
	/// </summary>
	public static void DrawWireSphere(Vector3 center, float radius, int segments, Color color)
	{
		DrawCircleOnZ(center, radius, segments, color);
		DrawCircleOnY(center, radius, segments, color);
		DrawCircle(center, Vector3.up * radius, Vector3.forward * radius, segments, color);
	}

	/// <summary>
	/// Rectangle in the xy plane.
	/// </summary>
	public static void DrawBoxOnZ(Vector3 center, float width, float height, Color color)
	{
		Vector3 halfX = Vector3.right * (width * 0.5f);
		Vector3 halfY = Vector3.up * (height * 0.5f);

		Vector3 topLeft = center - halfX + halfY;
		Vector3 topRight = center + halfX + halfY;
		Vector3 bottomRight = center + halfX - halfY;
		Vector3 bottomLeft = center - halfX - halfY;

		Debug.DrawLine(topLeft, topRight, color);
		Debug.DrawLine(topRight, bottomRight, color);
		Debug.DrawLine(bottomRight, bottomLeft, color);
		Debug.DrawLine(bottomLeft, topLeft, color);
	}

	private static void DrawCircle(Vector3 center, Vector3 axisA, Vector3 axisB, int segments, Color color)
	{
		float step = Mathf.PI * 2.0f / segments;
		Vector3 prev = center + axisA;
		for (int i = 1; i <= segments; ++i)
		{
			float angle = step * i;
			Vector3 next = center + axisA * Mathf.Cos(angle) + axisB * Mathf.Sin(angle);
			Debug.DrawLine(prev, next, color);
			prev = next;
		}
	}

	#endregion
}
