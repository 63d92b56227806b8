/*
 * When the app pauses, schedules a local notification for each lock condition that sits at the
 * player's next level and does not yet pass. Each notification is timed for now plus that
 * condition's remaining wait, and both of its text arguments use the same named text.
 */
using UnityEngine;
using System;

public class MapTemplateLockConditionNotifications : MonoBehaviour
{
    private void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            AllAreaData allAreaData = ZalviZo.Singleton<AreaDataManager>.Instance.GetAllAreaData(null);

            MapTemplateLockCondition[] lockConditions = allAreaData.GetMapTemplate().m_lockConditions;

            foreach(MapTemplateLockCondition lockCondition in lockConditions)
            {
                // Null is passed as the level set to the progress and lock-condition calls here.
                if(ZalviZo.Singleton<SaveData>.Instance.ProgressModel.GetNextLevelToComplete(null) == lockCondition.m_atLevel && !lockCondition.Passes(null))
                {
                    ZalviZo.Singleton<LocalNotificationScheduler>.Instance.ScheduleNotification(DateTime.UtcNow + lockCondition.GetTimeRemaining(null), ZalviZo.Singleton<ZalviZo.LanguageProvider>.Instance.GetNamedTextImmediate("notification_gate_open"), ZalviZo.Singleton<ZalviZo.LanguageProvider>.Instance.GetNamedTextImmediate("notification_gate_open"));
                }
            }
        }
    }
}
