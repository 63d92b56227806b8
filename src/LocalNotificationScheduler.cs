using System;
using System.Collections.Generic;
using UnityEngine;

// Schedules the device's local notifications (UTC times) and keeps what it has scheduled.
public class LocalNotificationScheduler : Singleton<LocalNotificationScheduler>
{
    public class ScheduledNotification
    {
        public int Id;
        public DateTime FireTime;
        public string Title;
        public string Body;
    }

    private List<ScheduledNotification> m_scheduledNotifications = new List<ScheduledNotification>();
    private int m_nextId = 1;

    public int ScheduleNotification(DateTime fireTimeUtc, string title, string body)
    {
        ScheduledNotification notification = new ScheduledNotification();
        notification.Id = m_nextId++;
        notification.FireTime = fireTimeUtc;
        notification.Title = title;
        notification.Body = body;

        m_scheduledNotifications.Add(notification);

        return notification.Id;
    }

    public List<ScheduledNotification> GetScheduledNotifications()
    {
        return new List<ScheduledNotification>(m_scheduledNotifications);
    }

    public void CancelAllNotifications()
    {
        m_scheduledNotifications.Clear();
    }
}
