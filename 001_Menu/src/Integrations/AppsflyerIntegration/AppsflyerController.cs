namespace Integrations.AppsflyerIntegration
{
    /// <summary>
    /// Install attribution. The key is the app's AppsFlyer dev key, which the source does not hold.
    /// </summary>
    public static class AppsflyerController
    {
        private const string DevKey = "";

        public static void Init()
        {
            AppsFlyer.setAppsFlyerKey(DevKey);
            AppsFlyer.trackAppLaunch();
        }
    }
}
