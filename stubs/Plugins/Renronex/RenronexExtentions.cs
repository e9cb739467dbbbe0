// Stand-in for the studio's native bridge: local notifications are kept in a list instead of being scheduled on a device.
using System.Collections.Generic;

public static class RenronexExtentions
{
    /// <summary>A notification waiting to be shown.</summary>
    public class LocalNotification
    {
        /// <summary>When it fires, in seconds since 1970-01-01 UTC.</summary>
        public long FireTime;
        public string Message;
        public int Badge;
    }

    /// <summary>The notifications scheduled since the last ClearLocalNotifications.</summary>
    public static readonly List<LocalNotification> Scheduled = new List<LocalNotification>();

    public static void ScheduleLocalNotification(long unixTime, string message, int badge)
    {
        Scheduled.Add(new LocalNotification { FireTime = unixTime, Message = message, Badge = badge });
    }

    public static void ScheduleLocalNotification(int unixTime, string message, int badge)
    {
        ScheduleLocalNotification((long)unixTime, message, badge);
    }

    public static void ClearLocalNotifications()
    {
        Scheduled.Clear();
    }
}
