using UnityEngine;
using System;

/// <summary>
/// Passes every message of the engine's log on to the game's listeners (e.g. support breadcrumbs
/// for errors), while this object is enabled.
/// </summary>
public class DebugLogDelegator : Singleton<DebugLogDelegator>
{
    public event Action<string, string, LogType> OnLog;

    private void OnEnable()
    {
        Application.logMessageReceived += HandleLogMessageReceived;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= HandleLogMessageReceived;
    }

    private void HandleLogMessageReceived(string log, string stack, LogType type)
    {
        if (OnLog != null)
        {
            OnLog(log, stack, type);
        }
    }
}
