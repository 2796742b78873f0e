/*
 * Drives one match on the game scene. Start treats the scene as opened directly (debug mode) when
 * the application is not in its loading state, forces the game state, and subscribes to
 * NetworkManager.OnStartGame. PrepareGame shows a countdown panel shortened by the time already
 * passed on the server, and OnStartGame sets GameStarted and GameInProgress, which raises
 * GameProgressChangedEvent. FinishGame and LeaveGame both call StopGame first, then show results
 * or return to the menu, and report to analytics. SetPlayerType swaps the controller component on
 * a ship.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonProtocol;
using Integrations.GameAnalyticsIntegrations;
using DraviBex.SharedLogicClient;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The negative order makes its Awake, Start and Update run before those of scripts with the
/// default order.
/// </summary>
[DefaultExecutionOrder(-200)]
public class GameManager : SingletonBehaviour<GameManager>
{
    public const int TargetScore = 1000;
    public const float PrepareCountdown = 10f;
    public const float GameDuration = 600f;

    public event Action<bool> GameProgressChangedEvent;

    public bool GameStarted { get; private set; }

    private bool _GameInProgress;

    public bool GameInProgress
    {
        get { return _GameInProgress; }
        set
        {
            // Returning early makes GameProgressChangedEvent fire only on a real change.
            if (_GameInProgress == value)
                return;

            _GameInProgress = value;

            if (GameProgressChangedEvent != null)
                GameProgressChangedEvent.Invoke(value);
        }
    }

    public Dictionary<int, int> TeamScores;

    private void Start()
    {
        // When the loading state is not active, the scene was not reached through
        // ApplicationManager's loading flow.
        bool isDebug = !ApplicationManager.StateLoading;
        NetworkManager.Instance.SetDebugMode(isDebug);

        if (isDebug)
        {
            ApplicationManager.SetTargetLevelIndex(SceneManager.GetActiveScene().buildIndex);
            ApplicationManager.ForceState(ApplicationState.Game);
        }

        NetworkManager.Instance.OnStartGame += OnStartGame;
        // Time.timeScale is global and survives scene loads, and StopGame sets it to 0, so it is
        // restored here.
        Time.timeScale = 1f;

        VisualEffect.PrewarmSystem();
        Caches.LoadGameCaches();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        NetworkManager.Instance.OnStartGame -= OnStartGame;

        NetworkManager.Instance.SetDebugMode(false);
    }

    private void Update()
    {
        // Only in debug builds, pressing V during a match ends it as a draw.
        if (Debug.isDebugBuild && GameInProgress && Input.GetKeyDown(KeyCode.V))
            FinishGame(Constants.NeitherTeam, EndGameReason.Draw);
    }

    private void OnStartGame()
    {
        GameStarted = true;
        GameInProgress = true;

        if (TimeView.Instance == null)
            Debug.LogError("TimeView instance is null");
        else
            TimeView.Instance.Initialize();

        GAController.OnStartGame();
    }

    public void PrepareGame(int serverTimestamp)
    {
        StartCoroutine(PrepareGameTask(serverTimestamp));
    }

    private IEnumerator PrepareGameTask(int serverTimestamp)
    {
        // This waits for the UI so that GetPanel below can find the panel.
        yield return new WaitUntil(() => UIManager.Initialized);

        var duration = PrepareCountdown;
        int currentServerTimestamp = PhotonNetwork.ServerTimestamp;

        // A server timestamp of zero or less is treated as unavailable, and the full countdown is
        // kept.
        if (currentServerTimestamp > 0)
        {
            // Elapsed milliseconds are turned into seconds; for example, 2500 ms already passed
            // leaves a countdown of 10 - 2.5 = 7.5 seconds.
            float deltaSeconds = (currentServerTimestamp - serverTimestamp) / Constants.MillisecondsInSecond;
            duration -= deltaSeconds;
        }

        // A stale timestamp yields 0 and a timestamp ahead of the server clock is capped at 10
        // seconds.
        duration = Mathf.Clamp(duration, 0f, PrepareCountdown);

        // The panel is shown only outside debug mode, before the match starts, and while time
        // remains.
        bool showPreparation = !NetworkManager.Instance.DebugMode && !GameInProgress && duration > 0f;
        CanvasGroup battlePreparationPanel = UIManager.Instance.GetPanel("BattlePreparationPanel");
        // The toggle runs either way, so a false value hides the panel as well.
        Instance.StartCoroutine(UIAnimationTools.ActivateCanvasGroup(battlePreparationPanel, showPreparation));

        if (!showPreparation)
            yield break;

        yield return new WaitUntil(() => BattlePreparationPanel.Instance != null);

        BattlePreparationPanel.Instance.Initialize(duration);
    }

    public void FinishGame(int winnerTeam, EndGameReason endGameReason)
    {
        Debug.Log("FinishGame");

        // Stopping first sets GameInProgress to false and freezes time before the results are
        // computed and shown.
        StopGame();

        BattleResult result = CalcBattleResult(winnerTeam, endGameReason);

        UIManager.Instance.SetCurrentPanel("VictoryDefeatPanel");
        VictoryDefeatPanel.Instance.SetResult(result);

        Debug.LogFormat("Total Damage {0}", result.Damage);
        Debug.LogFormat("Reward Quality {0}", result.RewardQuality);

        GAController.OnFinishGame(result);
    }

    public void LeaveGame()
    {
        StopGame();
        ApplicationManager.NavigateToMenu();

        GAController.OnLeaveGame();
    }

    public void StopGame()
    {
        GameInProgress = false;
        Time.timeScale = 0f;
    }

    private static BattleResult CalcBattleResult(int winnerTeam, EndGameReason endGameReason)
    {
        BattleStats battleStats = PlayerController.LocalPlayer.BattleStats;

        // The local player wins only when their ship's team equals winnerTeam, so a draw passed as
        // NeitherTeam normally counts as a loss.
        battleStats.SetWinner(PlayerController.LocalPlayer.ShipController.TeamIndex == winnerTeam);

        // The reward is computed after the winner flag is set, because it reads the same result
        // data.
        decimal rewardQuality = SharedLogicCommand.BattleRewardModule.CalculateBattleReward(battleStats.PlayerBattleResultData);

        var battleResult = new BattleResult
        {
            BattleResultData = battleStats.PlayerBattleResultData,
            Damage = (int) battleStats.Damage,
            RewardQuality = rewardQuality,
            EndGameReason = endGameReason
        };
        return battleResult;
    }

    public static void SetPlayerType(ShipController ship, PlayerType type)
    {
        // For a type other than Player or AI, both flags are true, so both controllers are removed
        // and none is added.
        bool destroyPlayer = type != PlayerType.Player;
        bool destroyAI = type != PlayerType.AI;

        PlayerController player = ship.GetComponent<PlayerController>();
        AIController ai = ship.GetComponent<AIController>();

        if (destroyPlayer && player)
            Destroy(player);

        if (destroyAI && ai)
            Destroy(ai);

        switch (type)
        {
            case PlayerType.Player:
                // The reference fetched earlier is tested, so an existing controller of the wanted
                // type is kept rather than duplicated.
                if (!player)
                    ship.gameObject.AddComponent<PlayerController>();
                break;
            case PlayerType.AI:
                if (!ai)
                    ship.gameObject.AddComponent<AIController>();
                break;
        }
    }
}
