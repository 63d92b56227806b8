/*
 * Subscribes to Application.logMessageReceived in OnEnable and drops it in OnDisable, so a
 * disabled or destroyed delegator forwards nothing. Listeners get the message, its stack trace and
 * its type.
 */
using UnityEngine;
using System;

// Passes the engine's log messages on, while enabled.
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
