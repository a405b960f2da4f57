using UnityEngine;

/// <summary>
/// Game wide logging. Everything goes to the Unity log; messages are also echoed
/// to the debug console unless the caller asks otherwise.
/// The *InEditor variants only log inside the editor.
/// </summary>
public class Logging
{
	public static void Log(string message)
	{
		Log(message, true);
	}

	public static void Log(string message, bool echoToConsole)
	{
		Debug.Log(message);
		if (echoToConsole)
		{
			DebugConsole.Print(message);
		}
	}

	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
		DebugConsole.Print("Warning: " + message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
		DebugConsole.Print("Error: " + message);
	}

	public static void LogError(string format, params object[] args)
	{
		LogError(string.Format(format, args));
	}

	public static void LogInEditor(string message)
	{
#if UNITY_EDITOR
		Debug.Log(message);
#endif
	}

	public static void LogWarningInEditor(string message)
	{
#if UNITY_EDITOR
		Debug.LogWarning(message);
#endif
	}

	public static void LogErrorInEditor(string message)
	{
#if UNITY_EDITOR
		Debug.LogError(message);
#endif
	}

	/// <summary>
	/// Swallows the message (keeps a variable in use without logging it).
	/// </summary>
	public static void LogNoOp(string message)
	{
	}
}
