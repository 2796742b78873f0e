/*
 * Tracks the daily bonus step and opens the daily bonus window once the current step's end time
 * has passed. Initialize waits for the backend, UI and definitions, then resolves the module,
 * reward table and SharedTime; if at least one match has been played, it asks the module to
 * complete a step when no valid bonus exists. Update checks once per second while the port panel
 * is open, and _StepComlited keeps the window from reopening until the module reports a new step.
 * ClaimDailyBonusReward finds the reward for the current bonus id and step, claims and shows it,
 * and schedules a notification for the step's remaining time.
 */
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.ServerClientUtils;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Integrations.GameAnalyticsIntegrations;
public class DailyBonusManager : SingletonBehaviour<DailyBonusManager>
{
    private DailyBonusModule _DailyBonusModule;
    private List<DailyBonusRewardDef> _DailyBonusRewardDefs;
    private SharedTime _SharedTime;

    /// <summary>
    /// Set once the window is shown for an ended step; cleared by OnStepChanged and by OnEnable.
    /// </summary>
    private bool _StepComlited = false;

    /// <summary>
    /// Starts at 0, so the first frame that passes the checks in Update tests the step at once.
    /// </summary>
    private float _UpdateTimer;
    private const float _UpdatePeriod = 1f;

    public bool Initialized { get; private set; }

    protected override void OnEnable()
    {
        base.OnEnable();

        _StepComlited = false;
        _UpdateTimer = 0f;

        StartCoroutine(Initialize());
    }

    private IEnumerator Initialize()
    {
        if (!Initialized)
        {
            yield return new WaitUntil(() => Backend.Initialized);
            yield return new WaitUntil(() => UIManager.Initialized);
            yield return new WaitUntil(() => DefinitionsContainer.Instance != null);

            Initialized = true;

            _SharedTime = FindObjectOfType<SharedTime>();
            var container = UnityDI.ContainerHolder.Container;
            var sharedLogic = container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
            _DailyBonusModule = sharedLogic.GetModule<DailyBonusModule>();
            _DailyBonusRewardDefs = DefinitionsContainer.Instance.Defs.DailyBonusRewardDefs;

            _DailyBonusModule.OnStepChanged.Subscribe(OnStepChanged);
            if (GAController.MatchCount > 0)
                StartDailyBonus();
        }
    }

    public void StartDailyBonus()
    {
        // A bonus counts as invalid when its id is empty or its step is negative; only then is
        // CompleteStep sent.
        if (!IsValidDailyBonus())
            SharedLogicCommand.DailyBonusModule.CompleteStep();
    }

    public void ClaimDailyBonusReward()
    {
        string currentDailyBonus = _DailyBonusModule.CurrentDailyBonus;
        int currentStep = _DailyBonusModule.CurrentStep;
        DailyBonusRewardDef dailyBonusReward = _DailyBonusRewardDefs.Find
                    (x => x.DailyBonusId == currentDailyBonus && x.Step == currentStep);

        InventoryItemData inventoryDto = new InventoryItemData()
        {
            ItemId = dailyBonusReward.ItemId,
            Count = dailyBonusReward.ItemCount
        };

        List<InventoryItemData> inventories = new List<InventoryItemData>()
        {
            inventoryDto
        };

        PurchaseManager.ClaimDailyBonusReward();
        WindowsIntializers.DailyBonusRewardNotificationWindow(inventories);

        // Both values are ticks of 100 ns; e.g. a difference of 36,000,000,000 ticks gives 3600
        // seconds, with the cast dropping any fraction.
        int duration = (int)new System.TimeSpan(_DailyBonusModule.StepTimeOfEnd - _SharedTime.Now.Ticks).TotalSeconds;
        SystemNotificationsController.Instance.DailyBonusNotification(duration);
    }

    private bool IsValidDailyBonus()
    {
        return !string.IsNullOrEmpty(_DailyBonusModule.CurrentDailyBonus) &&
                _DailyBonusModule.CurrentStep >= 0;
    }

    private void Update()
    {
        if (!Initialized || _DailyBonusModule == null || _SharedTime == null)
            return;

        if (!IsValidDailyBonus())
            return;

        if (_SharedTime.Now <= Utils.UnixTime)
            return;

        if (UIManager.Instance.CurrentPanel == null || UIManager.Instance.CurrentPanel.name != "PortPanel")
            return;

        // Unscaled time keeps the countdown running while Time.timeScale is 0.
        _UpdateTimer -= Time.unscaledDeltaTime;
        if (_UpdateTimer <= 0f)
        {
            _UpdateTimer = _UpdatePeriod;

            bool stepEnded = _DailyBonusModule.StepTimeOfEnd < _SharedTime.Now.Ticks;
            // The flag makes the window open only on the first check after the end time, not every
            // second after it.
            if (stepEnded && !_StepComlited)
            {
                _StepComlited = true;

                WindowsIntializers.ShowDailyBonusWindow();
            }
        }
    }

    private void OnStepChanged()
    {
        // Lets the end of the next step open the window again.
        _StepComlited = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (_DailyBonusModule != null)
            _DailyBonusModule.OnStepChanged.Unsubscribe(OnStepChanged);

        _DailyBonusModule = null;
    }
}
