/*
 * Creates a single manager on load through RuntimeInitializeOnLoadMethod. It also holds a setup
 * routine that configures Google Play Games to request email, a server auth code and an ID token,
 * then activates it as the platform.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class GooglePlayManager : MonoBehaviour
{
    public static GooglePlayManager Instance;

    [RuntimeInitializeOnLoadMethod]
    public static void Initialize()
    {
        Instance = ApplicationBehaviourConstructor.InstantiateBehaviour<GooglePlayManager>();
    }

    private void Start ()
    {
    }

    private static void Setup()
    {
        var config = new PlayGamesClientConfiguration.Builder()
            .RequestEmail()
            .RequestServerAuthCode(false)
            .RequestIdToken()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);

        // Turns on verbose plugin logging.
        PlayGamesPlatform.DebugLogEnabled = true;

        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
    }

    private static void Authenticate()
    {
    }
}
