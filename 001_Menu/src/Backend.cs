/*
 * Bootstraps the client backend when Unity loads and then serves as a static access point to the
 * player's state. InitializeBackend registers services in the DI container, creates a persistent
 * event-processor object, sends an init request and starts a Google Play login. When the init
 * response arrives, OnUserStateLoaded builds the shared logic from the returned profile, caches
 * its modules, sets Initialized and raises OnInitialized. The ship, premium and nickname getters
 * read those cached modules, so they only work after initialization.
 */
using System;
using BackendTools;
using CommonProtocol;
using MessagePack;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using UnityDI;
using UnityEngine;
using S;

public static class Backend
{
    /// <summary>
    /// This is set to true only at the end of OnUserStateLoaded, after the shared logic and modules
    /// are ready.
    /// </summary>
    public static bool Initialized { get; private set; }

    private static RequestQueue _RequestQueue;
    private static ShipModule _ShipModule;
    private static AccountInfoModule _AccountInfoModule;

    /// <summary>
    /// The event fires each time an init response is handled. Handlers attached after that are not
    /// called for it, so check Initialized first.
    /// </summary>
    public static event Action OnInitialized;
        
    /// <summary>
    /// Until OnUserStateLoaded runs, _ShipModule is null and this getter throws a
    /// NullReferenceException. The same applies to PremiumAccountActive and Nickname.
    /// </summary>
    public static ShipData SelectedShip
    {
        get
        {
            return _ShipModule.SelectedShip;
        }
    }

    public static bool PremiumAccountActive
    {
        get
        {
            return _AccountInfoModule.PremiumAccountActive;
        }
    }

    public static string Nickname
    {
        get
        {
            return _AccountInfoModule.Username;
        }
    }

    public static SharedLogicCore SharedLogic { get; private set; }      

    public static Guid PlayerID
    {
        get
        {
            return _RequestQueue.PlayerId;
        }
    }

    public static string MMStatus
    {
        get
        {
            return MatchmakingClient.Instance.Status;
        }
    }
    
    /// <summary>
    /// With the default load type, Unity calls this once, after the first scene has loaded.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void InitializeBackend()
    {
        var container = ContainerHolder.Container;

        InitMessagePack();
        DIHelper.InitLocalizationDI();

        // These registrations must come before the AddComponent call below. AddComponent runs the
        // processor's Awake at once, and Awake injects RequestQueue and Config.
        container.RegisterSingleton<RequestQueue>();
        container.RegisterUnitySingleton<CommandProcessor>();
        container.RegisterUnityScriptableObject<DraviBex.ClientConfig.Config>();

        container.RegisterUnitySingleton<DraviBex.Utils.UpdateProvider>();
        container.RegisterUnitySingleton<SharedTime>();
        container.RegisterUnitySingleton<NetworkState>();

        var backendEventProcessor = new GameObject("BackendEventProcessor");            
        backendEventProcessor.AddComponent<BackendEventProcessor>();
        UnityEngine.Object.DontDestroyOnLoad(backendEventProcessor);

        _RequestQueue = container.Resolve<RequestQueue>();

        SendInitRequest();
        LogInGooglePlay();
    }

    private static void InitMessagePack()
    {
    }

    private static void LogInGooglePlay()
    {
        var googlePlayLogin = new GooglePlayLogin(_RequestQueue);
        googlePlayLogin.Login(true);
    }
           
    private static void SendInitRequest()
    {
        Debug.Log("Player ID: " + _RequestQueue.PlayerId);
        Debug.Log("Device ID: " + SystemInfo.deviceUniqueIdentifier);

        var request = new S.Request { InitRequest = new S.InitRequest() };
        // The response is handled later by OnUserStateLoaded. The login below is started without
        // waiting for it.
        _RequestQueue.SendRequest("InitRequest", request, OnUserStateLoaded);            
    }

    /// <summary>
    /// This deserializes the returned bytes into a UserProfile and combines them with the
    /// container's definitions. It registers the core as ISharedLogic so that later resolves get
    /// this same instance. Modules are cached before Initialized and the event, so handlers can use
    /// the getters.
    /// </summary>
    private static void OnUserStateLoaded(S.Response response, S.DataCollection dataCollection)
    {
        var data = dataCollection.Data;
        var profile = MessagePackSerializer.Deserialize<UserProfile>(data);
        var definitionsContainer = ContainerHolder.Container.Resolve<DefinitionsContainer>();
        SharedLogic = new SharedLogicCore(profile, definitionsContainer.Defs);
        ContainerHolder.Container.RegisterInstance<ISharedLogic>(SharedLogic);

        var accountInfoModule = SharedLogic.GetModule<AccountInfoModule>();
        _ShipModule = SharedLogic.GetModule<ShipModule>();
        _AccountInfoModule = SharedLogic.GetModule<AccountInfoModule>();

        new CommandProcessorEventHandler();
        PurchaseManager.TransferBattleReward();
        PhotonNetwork.playerName = accountInfoModule.Username;
        Initialized = true;

        if (OnInitialized != null)
        {
            OnInitialized();
        }
    }

    /// <summary>
    /// The client connects before it asks for a match.
    /// </summary>
    public static void FindMatch()
    {
        MatchmakingClient.Instance.Connect();
        MatchmakingClient.Instance.RequestMatch();
    }
}
