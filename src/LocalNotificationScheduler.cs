using System;
using System.Collections.Generic;
using UnityEngine;

// Schedules the device's local notifications (UTC times) and keeps what it has scheduled.
public class LocalNotificationScheduler : Singleton<LocalNotificationScheduler>
{
    public class ScheduledNotification
    {
        public DateTime FireTime;
        public string Title;
        public string Body;
    }

    private List<ScheduledNotification> m_scheduledNotifications = new List<ScheduledNotification>();

    public void ScheduleNotification(DateTime fireTimeUtc, string title, string body)
    {
        m_scheduledNotifications.Add(new ScheduledNotification { FireTime = fireTimeUtc, Title = title, Body = body });
    }
}
