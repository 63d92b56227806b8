using UnityEngine;

/// <summary>
/// The game's logging, passed on to the engine's log (which DebugLogDelegator listens to).
/// </summary>
public static class DebugLog
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
