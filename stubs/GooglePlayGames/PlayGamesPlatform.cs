// Stand-in for Google Play Games (GPGS 0.9.x) PlayGamesPlatform: there are no Google Play services here, so the
// platform sets up and the player is never signed in.
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform _Instance = new PlayGamesPlatform();

        public static bool DebugLogEnabled
        {
            get { return Logger.DebugLogEnabled; }
            set { Logger.DebugLogEnabled = value; }
        }

        public static PlayGamesPlatform Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// The configuration's requests go unused: no one signs in here.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Logger.d("Initializing the Google Play Games platform.");
        }

        public static void Activate()
        {
            Logger.d("Activating the Google Play Games platform.");
        }

        /// <summary>
        /// No Google Play account can sign in here.
        /// </summary>
        public bool IsAuthenticated()
        {
            return false;
        }

        public void SignOut()
        {
            Logger.d("Signing out of Google Play Games.");
        }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static bool DebugLogEnabled { get; set; }

        public static void d(string message)
        {
            if (DebugLogEnabled)
                UnityEngine.Debug.Log("[Play Games Plugin] " + message);
        }
    }
}
