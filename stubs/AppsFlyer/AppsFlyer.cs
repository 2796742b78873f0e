// Stand-in for the AppsFlyer Unity plugin (install attribution): the members the game calls. It
// sends nothing and only logs what the plugin would report.
using UnityEngine;

public static class AppsFlyer
{
    private static string _DevKey;

    public static void setAppsFlyerKey(string key)
    {
        _DevKey = key;
    }

    public static void trackAppLaunch()
    {
        Debug.Log("AppsFlyer: app launch tracked (dev key set: " + !string.IsNullOrEmpty(_DevKey) + ")");
    }
}
