/*
 * Singleton that schedules local device notifications. It calls ClearNotifications at start and
 * whenever the app resumes from pause. DailyBonusNotification looks up a localized header and
 * message and schedules them under id 1 after the given delay.
 */
using UnityEngine;

public class SystemNotificationsController : SingletonBehaviour<SystemNotificationsController>
{
    public static Color32 NotificationColor
    {
        get { return new Color32(0xEA, 0x43, 0x35, 0xFF); }
    }

    private void Start()
    {
        LocalNotification.ClearNotifications();
    }

    private void OnApplicationPause(bool pause)
    {
        // Runs only on resume; pausing leaves scheduled notifications in place.
        if (!pause)
        {
            LocalNotification.ClearNotifications();
        }
    }

    private void ScheduleNotification(int id, long delay, string header, string message)
    {
        // The delay is multiplied by 1000 before scheduling, so a delay of 60 is passed on as
        // 60000.
        LocalNotification.SendNotification(id, delay * 1000, header, message, NotificationColor, true, true, true, "app_icon", null, "default");
    }

    public void DailyBonusNotification(long delay)
    {
        var header = LocalizedString.GetValue("Notifications/DailyBonus/Header");
        var message = LocalizedString.GetValue("Notifications/DailyBonus/ClaimReward");
        ScheduleNotification(1, delay, header, message);
    }
}
