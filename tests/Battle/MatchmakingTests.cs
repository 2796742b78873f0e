using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServerProtocol;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Battle
{
    /// <summary>
    /// A battle from the menu: a match found through MatchmakingClient against the stand-in
    /// matchmaking server, the Photon stand-in playing the room and its server plugin, and the
    /// loading and level scenes filled with the test's loading panels and level as they load.
    /// </summary>
    public class MatchmakingTests : BattleTest
    {
        private readonly StringWriter _Log = new StringWriter();

        public MatchmakingTests()
        {
            Console.SetOut(_Log);
            EngineHost.SceneCount = 6;
            SceneManager.sceneLoaded += FillScene;
        }

        public override void Dispose()
        {
            SceneManager.sceneLoaded -= FillScene;
            base.Dispose();
            EngineHost.SceneCount = 1;
        }

        /// <summary>
        /// The loading scene gets its panels, a level scene the test level.
        /// </summary>
        private static void FillScene(Scene scene, LoadSceneMode mode)
        {
            if (scene.buildIndex == ApplicationManager.SceneIndexes.LevelLoading)
            {
                Panels("LoadingUI", "FadePanel", "FindingMatchPanel", "LoadingGamePanel").AddComponent<GameLoadingUIManager>();
            }
            else if (ApplicationManager.IsLevelIndex(scene.buildIndex))
            {
                // The level is loaded beside the loading scene, which stays active meanwhile.
                Scene active = SceneManager.GetActiveScene();
                SceneManager.SetActiveScene(scene);
                Object.Instantiate(Resources.Load<GameObject>("Prefabs/Battle/Level"));
                SceneManager.SetActiveScene(active);
            }
        }

        private static GameObject Panels(string name, params string[] panels)
        {
            var root = new GameObject(name, typeof(RectTransform));
            root.SetActive(false);
            foreach (string panel in panels)
                new GameObject(panel, typeof(RectTransform), typeof(CanvasGroup)).transform.SetParent(root.transform);
            root.SetActive(true);
            return root;
        }

        /// <summary>
        /// The program's application manager, and the menu with its fade panel.
        /// </summary>
        private static void OpenMenu()
        {
            typeof(ApplicationManager).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ApplicationBehaviourConstructor.InstantiateBehaviour<ApplicationManager>());
            Panels("MenuUI", "PortPanel", "FadePanel").AddComponent<UIManager>();
            EngineHost.RunFrame(0.05f);
        }

        [Fact]
        public void FindMatch_FromTheMenu_LoadsTheLevel_AndStartsTheBattleAfterTheCountdown()
        {
            MMServerConfig.Instance.Port = FreePort();
            StartServer("MatchmakingServer.dll", MMServerConfig.Instance.Port);
            OpenMenu();

            ApplicationManager.NavigateToGame();
            Assert.True(RunFramesUntil(() => PhotonNetwork.inRoom && NetworkManager.Instance.MatchData.TeamData.All(a => a.ShipViewId > 0)));

            // The room carries the match both ways: the clients' ship view ids come back in the match
            // data the room's server republishes.
            var match = ServerProtocol.Serializer.Deserialize<MatchData>((byte[])PhotonNetwork.room.CustomProperties[NetworkManager.MatchDataPropertyKey]);
            Assert.Equal(ApplicationManager.SceneIndexes.Level + match.MapIndex, ApplicationManager.TargetLevelIndex);
            PlayerData player = match.TeamData.Single(a => !a.IsBot);
            Assert.Equal(PhotonNetwork.player.UserId, player.UserId);
            Assert.Equal(global::Backend.Nickname, player.Nickname);
            Assert.Equal("ship_a", player.ShipData.ShipModelID);
            Assert.Equal(1, player.TeamIndex);
            // Six ships a team, one per spawn point, each with its own user id.
            Assert.Equal(12, match.TeamData.Select(a => a.UserId).Distinct().Count());
            foreach (int team in new[] { 1, 2 })
                Assert.Equal(Enumerable.Range(0, 6), match.TeamData.Where(a => a.TeamIndex == team).Select(a => a.SpawnPointIndex).OrderBy(a => a));

            // Once loaded and spawned, the level replaces the loading scene and counts down to the start.
            RunUntil(() => !ApplicationManager.StateLoading);
            Assert.Equal(ApplicationManager.TargetLevelIndex, SceneManager.GetActiveScene().buildIndex);
            Assert.False(SceneManager.GetSceneByBuildIndex(ApplicationManager.SceneIndexes.LevelLoading).IsValid());
            Assert.Equal(12, ShipController.AllShips.Count);
            Assert.Equal(1, Local.TeamIndex);
            Assert.False(GameManager.Instance.GameInProgress);
            RunFor(1f);
            Assert.True(BattlePreparationPanel.Instance.gameObject.activeSelf);
            Assert.StartsWith("00:0", BattlePreparationPanel.Instance.TimerText.text);
            Assert.Contains("GameAnalytics design event: Loading:" + ApplicationManager.TargetLevelName, _Log.ToString());

            RunUntil(() => GameManager.Instance.GameInProgress, 10f);
            RunFor(0.5f);
            Assert.False(BattlePreparationPanel.Instance.gameObject.activeSelf);
            Assert.Equal("09:59", TimeView.Instance.TimerText.text);
        }

        [Fact]
        public void FindMatch_WithTheMatchmakerDown_AbortsTheLoadingBackToTheMenu()
        {
            MMServerConfig.Instance.Port = FreePort();
            OpenMenu();

            ApplicationManager.NavigateToGame();
            Assert.True(RunFramesUntil(() => SceneManager.GetActiveScene().buildIndex == ApplicationManager.SceneIndexes.Menu));
            RunFor(0.5f);

            Assert.Equal(ApplicationState.Menu, ApplicationManager.State);
            Assert.False(ApplicationManager.StateLoading);
            Assert.Null(global::Backend.MMStatus);
            Assert.False(PhotonNetwork.connected);
            Assert.Equal(1, SceneManager.sceneCount);
            // The failure is shown once the menu's windows manager is made.
            FieldInfo onCreated = typeof(WindowsManager).GetField("OnCreated", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.NotNull(onCreated.GetValue(null));
            onCreated.SetValue(null, null);
        }
    }
}
