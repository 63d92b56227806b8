using System;
using UnityEngine;

/// <summary>
/// Records, in the saved progress, when named actions were last performed (e.g. a prompt shown on
/// closing the start screen), so that conditions can wait a while before the action again.
/// </summary>
public class DateTimeActionPerformedEvaluator : Singleton<DateTimeActionPerformedEvaluator>
{
    /// <summary>
    /// Records that the action was performed now and saves locally.
    /// </summary>
    public void PerformAction(string actionKey)
    {
        Singleton<SaveData>.Instance.ProgressModel.SetActionPerformedTime(actionKey, DateTime.UtcNow);
        Singleton<SaveData>.Instance.SaveModels(SaveData.SaveType.LocalOnly, false);
    }

    /// <summary>
    /// The UTC time the action was last performed; null when it never was.
    /// </summary>
    public DateTime? GetLastTimeActionPerformed(string actionKey)
    {
        return Singleton<SaveData>.Instance.ProgressModel.GetActionPerformedTime(actionKey);
    }

    /// <summary>
    /// How long ago the action was last performed; null when it never was.
    /// </summary>
    public TimeSpan? GetTimeSinceActionPerformed(string actionKey)
    {
        DateTime? lastTime = GetLastTimeActionPerformed(actionKey);
        if (!lastTime.HasValue)
        {
            return null;
        }

        return DateTime.UtcNow - lastTime.Value;
    }
}
