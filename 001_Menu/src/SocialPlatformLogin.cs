/*
 * Signs the player in to Google Play Games and links that identity to the backend through a
 * RequestQueue. On a successful sign-in, the username is set and the platform id is sent without
 * overwrite. If the server rejects it, the returned player id is stored and the profile for the
 * platform id is fetched. After that the id is sent again with overwrite. The base class keeps an
 * auto-login flag in PlayerPrefs under a key each subclass supplies, builds both requests, and
 * raises OnStateChanged after sign-in and logout.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using MessagePack;
using DraviBex;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogicClient;
using S;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public sealed class GooglePlayLogin : SocialPlatformLogin
{
    public GooglePlayLogin(RequestQueue requestQueue) : base(requestQueue)
    {
    }

    protected override string AutoLoginEnabledKey
    {
        get { return "AutoLoginGooglePlayEnabled"; }
    }

    public override bool LoggedIn
    {
        get { return PlayGamesPlatform.Instance.IsAuthenticated(); }
    }

    public override void Login(bool forced)
    {
        // Nothing happens in the editor, where SocialPlatformId falls back to a fixed debug id.
        if (Application.isEditor)
        {
            return;
        }

        // A forced login turns auto-login back on, so a user action overrides an earlier failure
        // or logout.
        if (forced)
        {
            AutoLoginEnabled = true;
        }

        if (!AutoLoginEnabled)
        {
            return;
        }

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(OnAuthenticateResponse);
    }

    public override void Logout()
    {
        AutoLoginEnabled = false;
        PlayGamesPlatform.Instance.SignOut();
        OnStateChanged();
    }

    private void OnAuthenticateResponse(bool success, string result)
    {
        Debug.Log("Authenticated: " + success);
        if (success)
        {
            SharedLogicCommand.AccountInfoModule.SetUsername(Social.localUser.userName, false);
            RequestSocialPlatformId(false, OnSocialPlatformIdResponse);
            OnStateChanged();
        }
        else
        {
            // A failed sign-in turns auto-login off, so later non-forced Login calls return early
            // until a forced one.
            AutoLoginEnabled = false;
        }
    }

    /// <summary>
    /// Player id the server returns when the platform id is already tied to another account; only
    /// UseOtherSocialPlatformId reads it.
    /// </summary>
    private System.Guid _NewSocialPlatformPlayerId;

    private void OnSocialPlatformIdResponse(Response response, DataCollection collection)
    {
        byte[] data = collection.Data;
        SetFacebookIdResponse Response = MessagePackSerializer.Deserialize<SetFacebookIdResponse>(data);
        if (Response.Success)
        {
            Debug.Log("SetSocialPlatformId done");
        }
        else
        {
            _NewSocialPlatformPlayerId = new System.Guid(Response.NewPlayerId);
            RequestProfile(OnProfileResponse);
        }
    }

    private void OnProfileResponse(Response response, DataCollection dataCollection)
    {
        byte[] data = dataCollection.Data;
        GetProfileByFacebookIdResponse Response = MessagePackSerializer.Deserialize<GetProfileByFacebookIdResponse>(data);
        if (Response.ResultCode != GetProfileByFacebookIdCode.Ok)
        {
            Debug.LogError("Get profile by facebook result: " + Response.ResultCode);
            return;
        }

        // This flow always passes true, keeping the current account.
        ChooseAccount(true);
    }

    private void ChooseAccount(bool useCurrent)
    {
        if (useCurrent)
        {
            UseCurrentSocialPlatformId();
        }
        else
        {
            UseOtherSocialPlatformId();
        }
    }

    private void UseCurrentSocialPlatformId()
    {
        // Overwrite is true here, and the reply is ignored.
        RequestSocialPlatformId(true, delegate { });
    }

    private void UseOtherSocialPlatformId()
    {
        RequestQueue.PlayerId = _NewSocialPlatformPlayerId;
        Debug.Log("Progress transfered.");
        // After switching PlayerId the application quits.
        Application.Quit();
    }
}

public abstract class SocialPlatformLogin
{
    private const string SetIdRequestKey = "SetFacebookId";
    private const string GetProfileRequestKey = "GetProfileByFacebookId";

    protected RequestQueue RequestQueue;

    protected SocialPlatformLogin(RequestQueue requestQueue)
    {
        RequestQueue = requestQueue;
    }

    protected bool AutoLoginEnabled
    {
        // Defaults to 1, so auto-login is on until something turns it off; the setter saves
        // PlayerPrefs at once.
        get { return PlayerPrefs.GetInt(AutoLoginEnabledKey, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(AutoLoginEnabledKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    protected abstract string AutoLoginEnabledKey { get; }

    protected string SocialPlatformId
    {
        get
        {
            return
                Application.isEditor ? "DebugId" : Social.localUser.id;
        }
    }

    protected void RequestSocialPlatformId(bool overwrite, System.Action<Response, DataCollection> onResponse)
    {
        RequestQueue.SendRequest(SetIdRequestKey,
            new Request() { SetFacebookIdRequest = new SetFacebookIdRequest { FacebookId = SocialPlatformId, Forced = overwrite } }, onResponse);
    }

    protected void RequestProfile(System.Action<Response, DataCollection> onResponse)
    {
        RequestQueue.SendRequest(GetProfileRequestKey,
            new Request() { GetProfileByFacebookIdRequest = new GetProfileByFacebookIdRequest { FacebookId = SocialPlatformId } }, onResponse);
    }

    /// <summary>
    /// Starts as an empty delegate so it can be invoked without a null check.
    /// </summary>
    public System.Action OnStateChanged = () => { };
    public abstract bool LoggedIn { get; }

    public abstract void Login(bool forced);
    public abstract void Logout();
}
