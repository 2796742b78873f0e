/*
 * Singleton profile header showing the player's nick, captain level and experience bar, plus a
 * premium-account countdown. On enable it clears the countdown text and starts a coroutine that
 * waits for the backend. The coroutine then resolves the account-info and captain modules from the
 * DI container, refreshes, and finds the SharedTime object. Refresh is public and does nothing
 * until both modules are set. Update recomputes the premium state every frame once SharedTime is
 * found and its Now is later than Utils.UnixTime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using DraviBex;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.ServerClientUtils;

public class ProfileWidget : SingletonBehaviour<ProfileWidget>
{
    public Text PlayerNick;
    public Slider ExpProgressBar;
    public Text Level;
    public Text CurrentExp;

    public RectTransform PremiumAccountContainer;
    public Text PremuumAccountCount;

    public Color PremiumColor;
    public Color BaseColor;
    
    private bool _Initialized;

    private AccountInfoModule _AccountInfoModule;
    private CaptainModule _CaptainModule;
    private SharedTime _SharedTime;

    protected override void OnEnable()
    {
        PremuumAccountCount.text = string.Empty;
        
        StartCoroutine(Initialize());
        // Harmless before initialization because Refresh returns early without modules; after that
        // it re-syncs the view on each enable.
        Refresh();
    }

    private IEnumerator Initialize()
    {
        if (!_Initialized)
        {
            if (!Backend.Initialized)
            yield return new WaitUntil(() => Backend.Initialized);

            // Set before the modules are resolved, but within the same frame, so other code never
            // observes the flag without the modules.
            _Initialized = true;
            var sLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
            _AccountInfoModule = sLogic.GetModule<AccountInfoModule>();
            _CaptainModule = sLogic.GetModule<CaptainModule>();

            Refresh();

            // If no SharedTime exists in the scene, Update never shows premium state.
            _SharedTime = FindObjectOfType<SharedTime>();
        }
    }

    public void Refresh()
    {
        if (_AccountInfoModule == null || _CaptainModule == null)
            return;

        var nick = _AccountInfoModule.Username;
        if (string.IsNullOrEmpty(nick))
        {
            // An empty or null username shows a fixed prompt instead of a blank name.
            PlayerNick.text = "SET PLAYER NAME";
        }
        else
            PlayerNick.text = nick;

        var level = _CaptainModule.Level;
        var currentExp = _CaptainModule.Experience;
        var nextLvlExp = _CaptainModule.CalculateNextLevelExperience(level);

        Level.text = level.ToString();
        CurrentExp.text = currentExp + "/" + nextLvlExp;
        // Fraction toward the next level: 150 of 600 experience gives 0.25.
        ExpProgressBar.normalizedValue = (float) currentExp / (float) nextLvlExp;
    }

    private void Update()
    {
        if (_Initialized && _AccountInfoModule != null && _SharedTime != null)
        {
            // Skips the frame while SharedTime.Now is not later than Utils.UnixTime.
            if (_SharedTime.Now <= Utils.UnixTime) return;

            var timeLeft = _AccountInfoModule.GetPremiumAccountTimeLeft(_SharedTime.Now);
            var isActive = timeLeft > 0;
            PremiumAccountContainer.gameObject.SetActive(isActive);
            PlayerNick.color = isActive ? PremiumColor : BaseColor;
                
            // The TimeSpan constructor takes timeLeft as ticks.
            var timeSpan = new System.TimeSpan(timeLeft);

            if (isActive)
            {
                // Days are shown rounded up: 2 days 5 hours displays 3; under a day it falls back
                // to whole hours, then minutes.
                if (timeSpan.Days > 0)
                    PremuumAccountCount.text = string.Format(LocalizedString.GetValue("Time/Days"), timeSpan.Days + 1);
                else if (timeSpan.Hours > 0)
                    PremuumAccountCount.text = string.Format(LocalizedString.GetValue("Time/Hours"), timeSpan.Hours);
                else
                    PremuumAccountCount.text = string.Format(LocalizedString.GetValue("Time/Minutes"), timeSpan.Minutes);                
            }
        }
    }
}
