/*
 * Stores and reads a timestamp per key in the progress model, all in UTC. Every PerformAction
 * saves the models straight away.
 */
using System;
using UnityEngine;

// When named actions were last performed (kept in the saved progress), for cooldown conditions.
public class DateTimeActionPerformedEvaluator : Singleton<DateTimeActionPerformedEvaluator>
{
    public void PerformAction(string actionKey)
    {
        Singleton<SaveData>.Instance.ProgressModel.SetActionPerformedTime(actionKey, DateTime.UtcNow);
        Singleton<SaveData>.Instance.SaveModels(SaveData.SaveType.LocalOnly, false);
    }

    public DateTime? GetLastTimeActionPerformed(string actionKey)
    {
        return Singleton<SaveData>.Instance.ProgressModel.GetActionPerformedTime(actionKey);
    }

    public TimeSpan? GetTimeSinceActionPerformed(string actionKey)
    {
        DateTime? lastTime = GetLastTimeActionPerformed(actionKey);
        // The result is null when the action was never recorded. A stored time later than now
        // gives a negative span.
        if (!lastTime.HasValue)
        {
            return null;
        }

        return DateTime.UtcNow - lastTime.Value;
    }
}
