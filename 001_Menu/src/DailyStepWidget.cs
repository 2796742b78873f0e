/*
 * Shows one day of the daily bonus and its claim state. Start builds the reward view from
 * RewardDef: a RewardViewWidget for most item types, or a ShipNodeWidget for ships. It also
 * gathers the view's images and texts. RequestRefreshStatus only stores the step, and the next
 * Update turns it into one of three states: "Done" for earlier days, "Select" for the current day
 * (the only state where the button is clickable), and "Wait" for later days, which desaturates the
 * reward. RewardDef must be set before Start runs.
 */
using System;
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

public class DailyStepWidget : MonoBehaviour
{
    public Action OnClaimReward;
    public Transform ItemContainer;
    public Transform FrameContainer;
    public ShipNodeWidget ShipNode;
    public RewardViewWidget RewardViewWidget;
    public DailyBonusRewardDef RewardDef { get; set; }
    public Material DesaturationMaterial;

    private Dictionary<string, ItemDef> _ItemDict;
    private Button _Button;
    private List<Image> _Images;
    private List<Text> _Texts;
    private string _CurrentState;

    private bool _Dirty;
    private int _CurrentStep;

    private void Start()
    {
        Build();
    }

    private void Build()
    {
        if (_ItemDict == null)
            _ItemDict = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.ItemDefDict;

        if (_Button == null)
        {
            _Button = GetComponent<Button>();
            _Button.onClick.AddListener(WidgetClick);
            // Stays disabled until RefreshStatus picks the Select state.
            _Button.interactable = false;
        }

        var itemDef = _ItemDict[RewardDef.ItemId];
        // Item types without a case here get no reward view.
        switch (itemDef.ItemType)
        {
            case ItemType.Currency:
            case ItemType.Energy:
            case ItemType.Equip:
            case ItemType.Loot:
            case ItemType.Material:
            case ItemType.Modificator:
                var widget = Instantiate(RewardViewWidget, ItemContainer);
                widget.RefreshView(RewardDef.ItemId, RewardDef.ItemCount);
                break;
            case ItemType.Ship:
                var shipWidget = Instantiate(ShipNode, ItemContainer);
                shipWidget.ShipId = RewardDef.ItemId;
                shipWidget.Initialize();
                break;
        }

        _Images = new List<Image>();
        _Texts = new List<Text>();
        // Collected after the reward view is instantiated, so the lists cover its graphics when
        // ReplaceMaterials runs.
        ItemContainer.GetComponentsInChildren(_Images);
        ItemContainer.GetComponentsInChildren(_Texts);
    }

    public void RequestRefreshStatus(int currentStep)
    {
        _Dirty = true;
        _CurrentStep = currentStep;
    }

    private void Update()
    {
        // Applying the status from Update means it never runs before Start has created _Button,
        // because Unity runs Start before the first Update.
        if (_Dirty)
            RefreshStatus(_CurrentStep);
    }

    private void RefreshStatus(int currentStep)
    {
        _Dirty = false;
        _Button.interactable = false;
        if (RewardDef.Step < currentStep)
        {
            ActivateState("Done");
        }
        else if (RewardDef.Step == currentStep)
        {
            ActivateState("Select");
            _Button.interactable = true;
        }
        else
        {
            ActivateState("Wait");
        }

        // GetComponentInChildren skips inactive objects, so this finds the Text in the state child
        // just activated, or on the container itself.
        FrameContainer.GetComponentInChildren<Text>().text = Utils.ToSpacedString(RewardDef.Step);
    }

    private void WidgetClick()
    {
        if (OnClaimReward != null)
            OnClaimReward();
    }

    private void ActivateState(string state)
    {
        // Repeating the current state does nothing, so materials are swapped only when the state
        // changes.
        if (_CurrentState == state) return;
        _CurrentState = state;
        for (int i = 0; i < FrameContainer.childCount; i++)
        {
            var childObject = FrameContainer.GetChild(i).gameObject;
            var activateChild = FrameContainer.GetChild(i).name == state;
            childObject.SetActive(activateChild);
        }

        // Passing null gives each graphic back its default material.
        if (state == "Wait")
            ReplaceMaterials(DesaturationMaterial);
        else
            ReplaceMaterials(null);
    }

    private void ReplaceMaterials(Material material)
    {
        _Images.ForEach(a => { a.material = material; });
        _Texts.ForEach(a => { a.material = material; });
    }
}
