/*
 * Drives the app-wide switch between menu and game and runs the game loading sequence. A behaviour
 * created at startup hosts the coroutines, while static fields hold the state, the scene-presence
 * flags and the running load coroutine. NavigateToGame starts GameLoadTask. It shows the loading
 * scene, waits for the network connection and a room with a target level, and loads the level
 * additively. It then waits for MarkLoadingComplete and the local ship before clearing
 * StateLoading. Every failed step goes through AbortLoading, which returns to the menu, stops the
 * load coroutine once the loading and level scenes are gone, and shows the reason.
 */
using System.Collections;
using BackendTools;
using Integrations.AppsflyerIntegration;
using Integrations.GameAnalyticsIntegrations;
using Tools.GameSettings;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ApplicationManager : MonoBehaviour
{
    /// <summary>
    /// Build indices. Level is the first level scene and ArcticLevel shares its value, so
    /// IsLevelIndex treats every index from 3 upward as a level.
    /// </summary>
    public static class SceneIndexes
    {
        public const int GameInitialization = 0;
        public const int Menu = 1;
        public const int LevelLoading = 2;
        public const int Level = 3;

        public const int ArcticLevel = 3;
        public const int AtlanticLevel = 4;
        public const int ClearSkyLevel = 5;
    }

    private const float GameServerInitialConnectTimeout = 10.0f;
    private const float FinishLoadingTimeout = 20.0f;

    private static ApplicationState _State;
    public static bool _StateLoading;

    private static ApplicationManager _Instance;
    private static bool _CanFinishLoading;
    private static string _AbortLoadingReason;
    private static bool _AbortLoadingInProgress;
    private static bool _LevelSceneLoaded;
    private static bool _LoadingSceneLoaded;
    private static Coroutine _GameLoadTask;

    public static void SetActiveScene(int sceneBuildIndex)
    {
        SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(sceneBuildIndex));
    }

    /// <summary>
    /// Assumes every scene from Level to the end of the build list is a level: with 6 scenes in
    /// build settings this gives 6 - 3 = 3.
    /// </summary>
    public static int LevelScenesCount => SceneManager.sceneCountInBuildSettings - SceneIndexes.Level;

    public static GraphicsController GraphicsController => ContainerHolder.Container.Resolve<GraphicsController>();

    public static bool ApplicationPaused { get; private set; }

    public static event System.Action OnApplicationStateChanged;

    /// <summary>
    /// The setter raises OnApplicationStateChanged only on an actual change, so assigning the
    /// current state again notifies nobody.
    /// </summary>
    public static ApplicationState State
    {
        get { return _State; }
        private set
        {
            if (_State == value)
                return;

            _State = value;
            if (OnApplicationStateChanged != null)
                OnApplicationStateChanged();
        }
    }

    public static event System.Action OnStateLoadingChanged;

    /// <summary>
    /// Same change-only rule as State; EnableOnLoadingComplete listens here to re-show objects when
    /// loading ends.
    /// </summary>
    public static bool StateLoading
    {
        get { return _StateLoading; }
        private set
        {
            if (_StateLoading != value)
            {
                _StateLoading = value;
                if (OnStateLoadingChanged != null)
                    OnStateLoadingChanged();
            }
        }
    }

    public static int TargetLevelIndex { get; private set; }

    /// <summary>
    /// Runs on startup without any scene object; the created instance hosts every coroutine started
    /// by this class, so it must exist before NavigateToGame or AbortLoading.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Initialize()
    {
        _Instance = ApplicationBehaviourConstructor.InstantiateBehaviour<ApplicationManager>();
        DIHelper.InitApplicationDI();
        AppsflyerController.Init();
    }

    void Awake()
    {
        SetupApplication();
    }

    static void SetupApplication()
    {
        Application.targetFrameRate = 30;
        State = ApplicationState.Menu;
        Application.runInBackground = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // These handlers keep _LoadingSceneLoaded and _LevelSceneLoaded matching the scenes
        // present, which Terminate waits on.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        var sceneIndex = scene.buildIndex;
        if (sceneIndex == SceneIndexes.LevelLoading)
            _LoadingSceneLoaded = true;
        else if (IsLevelIndex(sceneIndex))
            _LevelSceneLoaded = true;
    }

    static void OnSceneUnloaded(Scene scene)
    {
        var sceneIndex = scene.buildIndex;
        if (sceneIndex == SceneIndexes.LevelLoading)
            _LoadingSceneLoaded = false;
        else if (IsLevelIndex(sceneIndex))
            _LevelSceneLoaded = false;
    }

    void OnApplicationPause(bool pause)
    {
        ApplicationPaused = pause;
    }

    public static void ForceState(ApplicationState state)
    {
        State = state;
    }

    static IEnumerator ActivateMenuPanel(string panelName)
    {
        SingletonBehaviour<UIManager>.Instance.SetCurrentPanel(panelName);
        // Finishes only once the UI manager reports a current panel with the requested name.
        yield return new WaitUntil(() => SingletonBehaviour<UIManager>.Instance.CurrentPanel != null
                                         && SingletonBehaviour<UIManager>.Instance.CurrentPanel.name == panelName);
    }

    static IEnumerator ActivateLoadingPanel(string panelName)
    {
        // Waits for GameLoadingUIManager to be initialized before requesting the panel, then until
        // that panel is current.
        yield return new WaitUntil(() => GameLoadingUIManager.Initialized);
        SingletonBehaviour<GameLoadingUIManager>.Instance.SetCurrentPanel(panelName);
        yield return new WaitUntil(() => SingletonBehaviour<GameLoadingUIManager>.Instance != null
                                         && SingletonBehaviour<GameLoadingUIManager>.Instance.CurrentPanel != null
                                         && SingletonBehaviour<GameLoadingUIManager>.Instance.CurrentPanel.name ==
                                         panelName);
    }

    public static void NavigateToGame()
    {
        State = ApplicationState.Game;
        StateLoading = true;
        // The handle is kept so Terminate can stop the sequence part-way.
        _GameLoadTask = _Instance.StartCoroutine(GameLoadTask());
    }

    public static void NavigateToMenu()
    {
        State = ApplicationState.Menu;
        StateLoading = false;
        // Single-mode load of the initialization scene unloads everything else, so
        // GameInitialization runs again and reloads the menu.
        SceneManager.LoadScene(SceneIndexes.GameInitialization);
    }

    public static void SetTargetLevelIndex(int targetLevelIndex)
    {
        TargetLevelIndex = targetLevelIndex;
    }

    /// <summary>
    /// False for the -1 set at the start of GameLoadTask, so loading waits until a level index is
    /// supplied.
    /// </summary>
    public static bool TargetLevelDefined => IsLevelIndex(TargetLevelIndex);

    public static bool IsLevelIndex(int sceneIndex)
    {
        return sceneIndex >= SceneIndexes.Level;
    }

    /// <summary>
    /// For example 4 gives "Atlantic", -1 gives "Undefined", and 6 logs an error and also returns
    /// "Undefined".
    /// </summary>
    public static string TargetLevelName
    {
        get
        {
            string levelName = "Undefined";
            if (TargetLevelDefined)
            {
                switch (TargetLevelIndex)
                {
                    case SceneIndexes.ArcticLevel:
                        levelName = "Arctic";
                        break;
                    case SceneIndexes.AtlanticLevel:
                        levelName = "Atlantic";
                        break;
                    case SceneIndexes.ClearSkyLevel:
                        levelName = "ClearSky";
                        break;
                    default:
                        Debug.LogError("Target level name is undefined");
                        break;
                }
            }

            return levelName;
        }
    }

    /// <summary>
    /// GameLoadTask resets this flag when it starts, so a call only counts after loading has begun;
    /// the task waits at most 20 seconds for it.
    /// </summary>
    public static void MarkLoadingComplete()
    {
        _CanFinishLoading = true;
    }

    public static void AbortLoading(string reason)
    {
        // Ignored outside loading and while an abort is running, so only the first reason is
        // shown.
        if (!StateLoading || _AbortLoadingInProgress)
            return;

        Debug.LogError("AbortLoading: " + reason);

        _AbortLoadingInProgress = true;
        _AbortLoadingReason = reason;
        MatchmakingClient.Terminate();
        _Instance.StartCoroutine(Terminate());
    }

    static IEnumerator Terminate()
    {
        // Subscribing before LoadScene ensures the switch to the menu is seen. The single-mode
        // load unloads the loading and level scenes, and only after both flags clear is the load
        // task stopped and a new abort allowed.
        SceneManager.activeSceneChanged += OnActiveSceneChangedNotification;
        State = ApplicationState.Menu;
        StateLoading = false;
        SceneManager.LoadScene(SceneIndexes.Menu);
        yield return new WaitUntil(() => !_LevelSceneLoaded && !_LoadingSceneLoaded);
        _Instance.StopCoroutine(_GameLoadTask);
        _AbortLoadingInProgress = false;
    }

    static void OnActiveSceneChangedNotification(Scene oldScene, Scene newScene)
    {
        // Reacts only to the menu becoming active and unsubscribes, so the notification shows once
        // per abort; without a windows manager yet, display waits for its creation.
        if (newScene.buildIndex != SceneIndexes.Menu)
            return;

        SceneManager.activeSceneChanged -= OnActiveSceneChangedNotification;
        if (SingletonBehaviour<WindowsManager>.Instance == null)
            WindowsManager.OnCreated += ShowAbortLoadingNotification;
        else
            ShowAbortLoadingNotification();
    }

    static void ShowAbortLoadingNotification()
    {
        // Removing a handler that was never added does nothing, so this is harmless on the direct
        // call and prevents a repeat after OnCreated.
        WindowsManager.OnCreated -= ShowAbortLoadingNotification;
        string message = "Loading failed: " + _AbortLoadingReason;
        WindowsIntializers.ShowNotification(string.Empty, message);
        _AbortLoadingReason = null;
    }

    static IEnumerator GameLoadTask()
    {
        // Unscaled time keeps the timeouts and the reported duration independent of
        // Time.timeScale.
        var loadingStarted = Time.unscaledTime;
        _CanFinishLoading = false;
        // Clears any previous target so the matchmaking wait below ends only once a new level
        // index is set.
        TargetLevelIndex = -1;
        yield return ActivateMenuPanel("FadePanel");
        // Single-mode load replaces the menu and completes on a later frame, hence the two skipped
        // frames before using the loading UI.
        SceneManager.LoadScene(SceneIndexes.LevelLoading);
        yield return null;
        yield return null;

        yield return ActivateLoadingPanel("FindingMatchPanel");

        var checkStarted = Time.unscaledTime;

        yield return new WaitUntil(() => PhotonNetwork.connectedAndReady
                                         || Time.unscaledTime - checkStarted > GameServerInitialConnectTimeout);
        if (!PhotonNetwork.connectedAndReady)
        {
            AbortLoading("Game server connection timeout");
            yield break;
        }

        Backend.FindMatch();

        // No timeout here: the wait ends only with a defined level while in a room, or on
        // disconnection.
        yield return new WaitUntil(() => (TargetLevelDefined && PhotonNetwork.inRoom) || !PhotonNetwork.connected);

        if (!PhotonNetwork.connected || !PhotonNetwork.inRoom)
        {
            AbortLoading("Game server connection lost");
            yield break;
        }

        yield return ActivateLoadingPanel("LoadingGamePanel");

        // Additive, so the loading scene and its panel stay visible while the level loads.
        yield return SceneManager.LoadSceneAsync(TargetLevelIndex, LoadSceneMode.Additive);

        if (!PhotonNetwork.connectedAndReady || !PhotonNetwork.inRoom)
        {
            AbortLoading("Game server connection lost");
            yield break;
        }

        NetworkManagerHelper.SendPlayerLoaded();

        // Makes the level the active scene, so objects created afterwards go into it rather than
        // into the loading scene.
        SetActiveScene(TargetLevelIndex);

        checkStarted = Time.unscaledTime;
        yield return new WaitUntil(() => _CanFinishLoading || Time.unscaledTime - checkStarted > FinishLoadingTimeout);
        if (!_CanFinishLoading)
        {
            AbortLoading("Loading timeout");
            yield break;
        }

        yield return SceneManager.UnloadSceneAsync(SceneIndexes.LevelLoading);
        // Clearing StateLoading after the loading scene is gone lets objects hidden by
        // EnableOnLoadingComplete reappear in the level.
        StateLoading = false;

        yield return new WaitUntil(() => PlayerInitialized);

        // Reports the time since the sequence began, matchmaking included.
        GAController.OnLoadingFinished(Time.unscaledTime - loadingStarted);
    }

    static bool PlayerInitialized => ShipController.LocalPlayerShip != null && ShipController.LocalPlayerShip.Initialized;
}
