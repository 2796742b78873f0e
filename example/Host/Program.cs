// The host program: does Unity's part for the game and no more. It tells the engine stand-in the
// build's scenes, starts the game's assemblies (their [RuntimeInitializeOnLoadMethod] methods, scene 0
// loaded), then runs frames at Application.targetFrameRate until Application.Quit, or until the
// frame count given on the command line.
// Usage: Host [frames]
using System;
using System.Threading;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        var frames = args.Length > 0 ? int.Parse(args[0]) : -1;

        // One status line when the boot ends, read from what it set up; the game logs the rest itself.
        Backend.OnInitialized += () =>
        {
            var currency = Backend.SharedLogic.GetModule<CurrencyModule>();
            var battleReward = Backend.SharedLogic.GetModule<BattleRewardModule>();
            var rewardLeft = (battleReward.LastBattleReward?.Count ?? 0) + (battleReward.LastBattleLoot?.Count ?? 0);
            Debug.Log("Host: Backend.Initialized: player " + Backend.PlayerID + " \"" + Backend.Nickname + "\"; SharedLogicCore: selected ship "
                + Backend.SelectedShip.ShipModelID + ", soft " + currency.Soft + ", hard " + currency.Hard
                + ", captain level " + Backend.SharedLogic.GetModule<CaptainModule>().Level + "; battle reward left to claim: " + rewardLeft + " items");
        };

        EngineHost.SceneCount = ApplicationManager.SceneIndexes.ClearSkyLevel + 1;
        EngineHost.Start(typeof(ApplicationManager).Assembly, typeof(SharedLogicCore).Assembly);

        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (var frame = 0; !EngineHost.QuitRequested && frame != frames; frame++)
        {
            var frameStart = clock.Elapsed.TotalMilliseconds;
            EngineHost.RunFrame();
            if (Application.targetFrameRate > 0)
            {
                var wait = 1000.0 / Application.targetFrameRate - (clock.Elapsed.TotalMilliseconds - frameStart);
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromMilliseconds(wait));
            }
        }
    }
}
