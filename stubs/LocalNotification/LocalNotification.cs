// Stand-in for the Android local notification plugin's LocalNotification: no system notifications here, so scheduling
// and clearing are written to the log.
using UnityEngine;

public static class LocalNotification
{
    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel)
    {
        Debug.Log("Local notification " + id + " in " + delayMs + " ms: " + title + " - " + message);
    }

    public static void ClearNotifications()
    {
        Debug.Log("Local notifications cleared");
    }
}
