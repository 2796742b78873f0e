/*
 * Window that asks the player to buy missing blueprints. Show takes a BuyBlueprintsWindowInit;
 * Refresh fills the preview, the hard-currency price and the message, and wires four buttons to
 * the caller's actions, each of which also hides the window. Clear undoes Refresh by destroying
 * the preview and removing the button listeners.
 */
using System;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class BuyBlueprintsWindow : BaseWindow
{
    public Button BackgroundButton;
    public Button HeadCloseButton;
    public Button DiscardButton;
    public Button ApplyButton;
    public Text MainText;

    public RectTransform CostContainer;
    public PriceViewWidget PriceViewWidget;
    public RectTransform HostBlueprint;
    public BlueprintPreview BlueprintPreview;

    private BuyBlueprintsWindowInit _Parametrs;

    public override void Show<T>(T init)
    {
        // A null or wrongly typed init returns before anything is shown.
        _Parametrs = init as BuyBlueprintsWindowInit;

        if (_Parametrs == null)
        {
            return;
        }

        Refresh();

        base.Show(init);
    }

    public override void Refresh()
    {
        if (_Parametrs == null)
        {
            return;
        }

        ISharedLogic sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
        CaptainModule captainModule = sharedLogic.GetModule<CaptainModule>();

        // Each Refresh instantiates a new preview under HostBlueprint, shown for a count of 1.
        var preview = Instantiate(BlueprintPreview, HostBlueprint);
        preview.Refresh(_Parametrs.BlueprintDef.Id, 1);

        // The price is the per-blueprint hard cost times the needed count, for example 5 × 3 = 15.
        PriceViewWidget.Hard = _Parametrs.BlueprintDef.HardCost * _Parametrs.NeedCount;
        PriceViewWidget.Refresh();

        MainText.text = string.Format(LocalizedString.GetValue("Windows/BuyBlueprint/NeedBlueprintsMessage"), _Parametrs.NeedCount);
       
        InitButton(BackgroundButton, _Parametrs.CloseButtonAction, false, true);
        InitButton(HeadCloseButton, _Parametrs.CloseButtonAction, false, true);
        // Only the discard button is hidden when its action is null; the other buttons then just
        // hide the window.
        InitButton(DiscardButton, _Parametrs.DiscardButtonAction, true, true);
        InitButton(ApplyButton, _Parametrs.ApplyButtonAction, false, true);
    }

    public override void Clear()
    {
        var preview = HostBlueprint.GetComponentInChildren<BlueprintPreview>();
        if (preview != null)
        {
            Destroy(preview.gameObject);
        }

        BackgroundButton.onClick.RemoveAllListeners();
        HeadCloseButton.onClick.RemoveAllListeners();
        DiscardButton.onClick.RemoveAllListeners();
        ApplyButton.onClick.RemoveAllListeners();
    }


    protected override void EscapeAction()
    {
        // Escape runs the close action before hiding, as the close buttons do.
        if (_Parametrs != null && _Parametrs.CloseButtonAction != null)
        {
            _Parametrs.CloseButtonAction();
        }

        base.EscapeAction();
    }


    /// <summary>
    /// Callbacks and data passed to Show. NeedCount drives both the price and the message.
    /// </summary>
    public class BuyBlueprintsWindowInit
    {
        public Action CloseButtonAction;
        public Action DiscardButtonAction;
        public Action ApplyButtonAction;
        public BlueprintDef BlueprintDef;
        public int NeedCount;
    }
}
