/*
 * Runs the RequestQueue from the shared dependency container against a backend server started on a
 * free local port, and records each notice the queue asks its event processor to show. The
 * constructor points Config.ServerUrl at that port, so each test starts the server itself or
 * leaves it down to test an unreachable one. Tests send requests, then run frames with
 * RunFramesUntil until a callback fires, a notice is recorded or the server's log shows a line. An
 * empty Calls list means no notice was raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.ClientConfig;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.Utils;
using MessagePack;
using Tests.Menu;
using Tests.SharedLogic;
using UnityDI;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Tests.BackendClient
{
    /// <summary>
    /// The real RequestQueue, registered as Backend registers it, against the stand-in backend server
    /// on a free port; what the queue reports is recorded in place of BackendEventProcessor's windows.
    /// </summary>
    public class RequestQueueTests : GameTest
    {
        /// <summary>
        /// Each notice the queue raises becomes one name appended to Calls, so a test can check
        /// which notices came, in what order and how many times.
        /// </summary>
        private class RecordingEventProcessor : RequestQueueEventProcessor
        {
            public readonly List<string> Calls = new List<string>();

            protected override string MarketUri => "";
            protected override void ShowConnectionProblem() => Calls.Add("ConnectionProblem");
            protected override void CloseConnectionProblemMessage() => Calls.Add("Close");
            protected override void ShowNoResponse(Exception exception) => Calls.Add("NoResponse");
            protected override void HashCheckMismatch(string debugInfo) => Calls.Add("HashMismatch");
            protected override void ShowOldVersionAndroid() => Calls.Add("OldVersionAndroid");
            protected override void ShowOldVersionIos() => Calls.Add("OldVersionIos");
            protected override void ShowMaintenanceMessagebox() => Calls.Add("Maintenance");
            protected override void ShowDefenitionsUpdatedMessage() => Calls.Add("DefinitionsUpdated");
            protected override void ShowDefaultCriticalServerError(string message) => Calls.Add("Error");
            protected override void TryShowStatusMessage() => Calls.Add("TryShowStatus");
            protected override void UpdateStatusMessageText(string message) => Calls.Add("UpdateStatus");
            protected override void HideStatusMessage() => Calls.Add("HideStatus");
        }

        /// <summary>
        /// A device whose player is signed in to Google Play, which the stand-in never is.
        /// </summary>
        private class SignedInPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public string userName => "Sailor";
            public string id => "g-42";
            /// <summary>
            /// Both overloads report success before Authenticate returns, without waiting for a
            /// frame.
            /// </summary>
            public void Authenticate(Action<bool> callback) => callback(true);
            public void Authenticate(Action<bool, string> callback) => callback(true, null);
        }

        /// <summary>
        /// Chosen once per test by FreePort and used both for the server and for Config.ServerUrl,
        /// so the two agree.
        /// </summary>
        private readonly int _Port;
        private readonly RequestQueue _Queue;
        private readonly RecordingEventProcessor _Events;

        public RequestQueueTests()
        {
            _Port = FreePort();

            var container = ContainerHolder.Container;
            container.RegisterSingleton<RequestQueue>();
            container.RegisterUnityScriptableObject<Config>();
            container.RegisterUnitySingleton<UpdateProvider>();
            container.RegisterUnitySingleton<SharedTime>();
            container.Resolve<Config>().ServerUrl = "http://127.0.0.1:" + _Port + "/";
            _Queue = container.Resolve<RequestQueue>();
            _Events = new GameObject("BackendEventProcessor").AddComponent<RecordingEventProcessor>();
        }

        /// <summary>
        /// No options starts the normal server; the maintenance test passes --maintenance.
        /// </summary>
        private void StartServer(params string[] options)
        {
            StartServer("BackendServer.dll", _Port, options);
        }

        private static S.Request InitRequest()
        {
            return new S.Request { InitRequest = new S.InitRequest() };
        }

        [Fact]
        public void InitRequest_LoadsTheDefaultProfile_AndCommandsFollowIt()
        {
            StartServer();
            S.UserProfile profile = null;
            SharedLogicCore core = null;
            // The callback sets core last, after the profile is deserialized from the response
            // bytes, so once the wait on core ends, profile is set as well.
            _Queue.SendRequest("InitRequest", InitRequest(), (response, data) =>
            {
                profile = MessagePackSerializer.Deserialize<S.UserProfile>(data.Data);
                core = SharedLogicFixture.Register(profile);
            });
            RunFramesUntil(() => core != null);

            // The queue's PlayerId has to equal the UserId in the profile the server sent, and the
            // default profile holds 5000 soft currency.
            Assert.Equal(_Queue.PlayerId, new Guid(profile.UserId));
            Assert.Equal(5000, core.GetModule<CurrencyModule>().Soft);
            // The shared time is accepted anywhere within a minute either side of the machine's
            // UTC clock.
            Assert.InRange(UnityEngine.Object.FindObjectOfType<SharedTime>().Now, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));

            // Setting the username runs a shared-logic command that the queue sends to the server;
            // the test waits for the server's log line, then checks it is prefixed by this queue's
            // PlayerId.
            SharedLogicCommand.AccountInfoModule.SetUsername("captain", false);
            RunFramesUntil(() => ServerLogged("command -28088123"));
            Assert.True(ServerLogged(_Queue.PlayerId + ": command -28088123"));
            // The success path must raise no notice at all.
            Assert.Empty(_Events.Calls);
        }

        [Fact]
        public void UnreachableServer_ShowsConnectionProblemAfterRetries_ClosedOnNextSuccess()
        {
            // The real BackendEventProcessor is added next to the recorder, with definitions and
            // windows loaded, so the test can also check the window that appears.
            MenuFixture.Definitions(new Definitions());
            MenuFixture.Windows();
            new GameObject("Notices").AddComponent<BackendEventProcessor>();
            var answered = false;
            _Queue.SendRequest("InitRequest", InitRequest(), (response, data) => answered = true);
            RunFramesUntil(() => _Events.Calls.Count > 0);
            // Reported on the third try, the tries being a second apart.
            Assert.Equal(new[] { "ConnectionProblem" }, _Events.Calls);
            Assert.InRange(Time.unscaledTime, 2f, 3f);
            // The notice waits out the first five seconds of the game, can't be closed, and its
            // button tries again at once.
            RunFramesUntil(() => UnityEngine.Object.FindObjectsOfType<NotificationWindow>().Any(a => a.IsVisible));
            Assert.InRange(Time.unscaledTime, 5f, 6f);
            var notice = MenuFixture.Shown<NotificationWindow>();
            Assert.Equal("SystemConnectionProblemCaption", notice.HeadText.text);
            Assert.False(notice.CloseButton.gameObject.activeSelf);

            // The server starts only now, so the retry from the confirm button is the first try
            // that can reach it.
            StartServer();
            // The button's listeners are invoked directly, as no pointer input arrives; the notice
            // hides at once, before any frame runs.
            notice.ConfirmButton.onClick.Invoke();
            Assert.False(notice.IsVisible);
            RunFramesUntil(() => answered);

            Assert.True(answered);
            // Distinct lets either notice be recorded more than once; only their order of first
            // appearance is checked.
            Assert.Equal(new[] { "ConnectionProblem", "Close" }, _Events.Calls.Distinct());
        }

        [Fact]
        public void ErrorCode_ShowsItsMessage_AndFreezesTheQueue()
        {
            // Every request to this server is answered with the maintenance error.
            StartServer("--maintenance");
            MenuFixture.Definitions(new Definitions());
            MenuFixture.Windows();
            new GameObject("Notices").AddComponent<BackendEventProcessor>();
            var answered = false;
            _Queue.SendRequest("InitRequest", InitRequest(), (response, data) => answered = true);
            // A second request waits behind the first; neither callback may run.
            _Queue.SendRequest("InitRequest", InitRequest(), (response, data) => answered = true);
            RunFramesUntil(() => _Events.Calls.Count > 0);
            // The condition is never true, so frames run until the 1f limit ends the wait, giving
            // a retry or the second request time to show up.
            RunFramesUntil(() => false, 1f);

            // Exactly one notice, although two requests were queued.
            Assert.Equal(new[] { "Maintenance" }, _Events.Calls);
            Assert.Equal("SystemServerMaintenanceCaption", MenuFixture.Shown<NotificationWindow>().HeadText.text);
            Assert.False(answered);
        }

        [Fact]
        public void GooglePlaySignIn_LinksTheAccount_AndAnotherPlayerTakesItOver()
        {
            StartServer();
            var core = SharedLogicFixture.Register(SharedLogicFixture.NewProfile());
            // No one is signed in on the stand-in: the sign-in stops signing in by itself.
            new GooglePlayLogin(_Queue).Login(true);
            // Besides stopping, the failed sign-in sets the auto-login pref to 0.
            Assert.Equal(0, PlayerPrefs.GetInt("AutoLoginGooglePlayEnabled"));

            // Social.Active is swapped for the signed-in platform and restored in finally, so a
            // failed wait does not leave later tests signed in.
            ISocialPlatform platform = Social.Active;
            Social.Active = new SignedInPlatform();
            Guid first = _Queue.PlayerId;
            // A new random id stands for a second player on the same device.
            Guid second = Guid.NewGuid();
            try
            {
                new GooglePlayLogin(_Queue).Login(true);
                RunFramesUntil(() => ServerLogged(first + ": linked to g-42"));
                // The account is linked to the first player, so the second one asks for its
                // profile, then keeps playing as itself and takes the link over.
                _Queue.PlayerId = second;
                new GooglePlayLogin(_Queue).Login(true);
                RunFramesUntil(() => ServerLogged(second + ": linked to g-42"));
            }
            finally
            {
                Social.Active = platform;
            }

            Assert.True(ServerLogged(first + ": linked to g-42"));
            Assert.True(ServerLogged(second + ": linked to g-42"));
            // After linking, auto-login is on again and the account's Username is the platform's
            // userName.
            Assert.Equal(1, PlayerPrefs.GetInt("AutoLoginGooglePlayEnabled"));
            Assert.Equal("Sailor", core.GetModule<AccountInfoModule>().Username);
            Assert.Empty(_Events.Calls);
        }
    }
}
