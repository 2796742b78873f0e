/*
 * Lays out the current daily bonus as a grid of DailyStepWidget rows and keeps their states in
 * step with DailyBonusModule. Refresh runs a lazy setup, rebuilds the widgets only when the
 * module's CurrentDailyBonus id changes, and then passes CurrentStep to every widget. Clicks on
 * any widget are forwarded through OnClaimReward. With AutoUpdate on, it refreshes on enable and
 * on each OnStepChanged event, and it drops that subscription on destroy.
 */
using System;
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusViewHost : MonoBehaviour
{
    public DailyStepWidget NormalDayWigdet;
    public DailyStepWidget LastDayWidget;

    public GameObject Spacer;
    public bool AutoUpdate = true;

    public Action OnClaimReward;
    private DailyBonusModule _DailyBonusModule;

    private List<DailyBonusRewardDef> _DailyBonusRewardDef;
    private readonly List<DailyStepWidget> _DayWidgets = new List<DailyStepWidget>();
    private List<Transform> _RowsTransform = new List<Transform>();
    private bool _IsInitialized;

    private string _CurrentDailyBonusPool;

    private void OnEnable()
    {
        if (Backend.Initialized && AutoUpdate)
            Refresh();
    }

    private void Intialize()
    {
        if (_IsInitialized) return;
        _IsInitialized = true;

        var pm = ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
        _DailyBonusModule = pm.GetModule<DailyBonusModule>();
        if (AutoUpdate)
            _DailyBonusModule.OnStepChanged.Subscribe(Refresh);

        _DailyBonusRewardDef = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.DailyBonusRewardDefs;
    }

    public void Refresh()
    {
        Intialize();

        // The cached id starts as null, so the first Refresh always builds.
        if (_CurrentDailyBonusPool != _DailyBonusModule.CurrentDailyBonus)
        {
            _CurrentDailyBonusPool = _DailyBonusModule.CurrentDailyBonus;
            Rebuild();
        }

        RefreshRewards();
    }

    private void Rebuild()
    {
        _DayWidgets.Clear();
        // The rows are the HorizontalLayoutGroups under this object; they are gathered once and
        // reused by later rebuilds.
        if (Utils.IsNullOrEmpty(_RowsTransform))
        {
            var hlgs = GetComponentsInChildren<HorizontalLayoutGroup>();
            Utils.ForEach(hlgs, x => { _RowsTransform.Add(x.transform); });
        }

        foreach (var row in _RowsTransform)
        for (var i = 0; i < row.childCount; i++)
            Destroy(row.GetChild(i).gameObject);

        var dailyBonusId = _DailyBonusModule.CurrentDailyBonus;
        var rewardDefsList = _DailyBonusRewardDef.FindAll(x => x.DailyBonusId == dailyBonusId);
        // Sorting by Step puts the list in day order.
        if (rewardDefsList.Count > 0)
            rewardDefsList.Sort((x, y) => { return x.Step.CompareTo(y.Step); });

        for (var i = 0; i < rewardDefsList.Count; i++)
        {
            // Each row holds seven days. At i = 6 a Spacer goes in first, followed by the
            // LastDayWidget, and i = 7 starts row 1. There must be at least one row for every
            // seven defs.
            if ((i + 1) % 7 == 0)
                Instantiate(Spacer, _RowsTransform[i / 7]);

            DailyStepWidget widget = null;
            widget = Instantiate((i + 1) % 7 != 0 ? NormalDayWigdet : LastDayWidget, _RowsTransform[i / 7]);

            widget.RewardDef = rewardDefsList[i];
            widget.OnClaimReward += ClaimReward;
            _DayWidgets.Add(widget);
        }
    }

    public void RefreshRewards()
    {
        var currentStep = _DailyBonusModule.CurrentStep;
        // Widgets only mark themselves dirty here; each applies the step on its next Update.
        _DayWidgets.ForEach(a => { a.RequestRefreshStatus(currentStep); });
    }

    private void ClaimReward()
    {
        if (OnClaimReward != null)
            OnClaimReward();
    }

    private void OnDestroy()
    {
        if (_DailyBonusModule != null)
            _DailyBonusModule.OnStepChanged.Unsubscribe(Refresh);

        _DailyBonusModule = null;
    }
}
