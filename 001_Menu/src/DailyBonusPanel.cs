/*
 * Drives the daily-bonus panel. On enable it tries a one-time setup that resolves DailyBonusModule
 * and the SharedTime object, starts the bonus through DailyBonusManager and routes both the claim
 * button and the ViewHost's day widgets to ClaimReward. Setup is skipped, and retried on the next
 * enable, until Backend and DailyBonusManager report they are initialized. Each frame, Update
 * enables the claim button and shows the countdown once StepTimeOfEnd, which is kept in ticks, is
 * earlier than the shared clock.
 */
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DailyBonusPanel : SingletonBehaviour<DailyBonusPanel>
{
    public DailyBonusViewHost ViewHost;
    public Text DayInGameTEXT;
    public Text NextRewardTimerTEXT;
    public Button GetRewardButton;

    private DailyBonusModule _DailyBonusModule;
    private bool _Initialized;

    private DraviBex.ServerClientUtils.SharedTime _SharedTime;


    protected override void OnEnable()
    {
        base.OnEnable();
        Intialize();
    }

    void Intialize()
    {
        if (_Initialized) return;
        if (!Backend.Initialized) return;
        if (SingletonBehaviour<DailyBonusManager>.Instance == null) return;
        if (!SingletonBehaviour<DailyBonusManager>.Instance.Initialized) return;

        _Initialized = true;

        var pm = ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
        _DailyBonusModule = pm.GetModule<DailyBonusModule>();

        _SharedTime = FindObjectOfType<DraviBex.ServerClientUtils.SharedTime>();
        GetRewardButton.onClick.AddListener(ClaimReward);
        SingletonBehaviour<DailyBonusManager>.Instance.StartDailyBonus();
        ViewHost.OnClaimReward += ClaimReward;
    }

    private void ClaimReward()
    {
        if (!_Initialized || _DailyBonusModule == null || _SharedTime == null) return;

        // The time is checked again here because the ViewHost path calls this method without going
        // through the button's interactable state.
        if (_DailyBonusModule.StepTimeOfEnd < _SharedTime.Now.Ticks)
            SingletonBehaviour<DailyBonusManager>.Instance.ClaimDailyBonusReward();
        else
        {
            var message = LocalizedString.GetValue("Windows/RewardNotReadyWindow/RewardNotReady");
            WindowsIntializers.ShowNotification(string.Empty, message);
        }
    }

    void Update()
    {
        if (!_Initialized || _DailyBonusModule == null || _SharedTime == null) return;
        // Nothing updates until the shared clock reads later than Utils.UnixTime.
        if (_SharedTime.Now <= Utils.UnixTime) return;

        var canGetReward = _DailyBonusModule.StepTimeOfEnd < _SharedTime.Now.Ticks;
        GetRewardButton.interactable = canGetReward;

        // Clamped at zero, so an end time already passed shows 00:00:00 instead of a negative
        // span.
        var nextStepTime = new System.TimeSpan(System.Math.Max(0,
            _DailyBonusModule.StepTimeOfEnd - _SharedTime.Now.Ticks));
        DayInGameTEXT.text = Utils.ToSpacedString(_DailyBonusModule.CurrentStep);
        NextRewardTimerTEXT.text = nextStepTime.Hours.ToString("00") + ":" +
                                   nextStepTime.Minutes.ToString("00") + ":" +
                                   nextStepTime.Seconds.ToString("00");
    }
}
