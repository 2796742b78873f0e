/*
 * Asks the player to confirm resetting captain skills and shows the hard-currency price of the
 * reset. Show keeps the init callbacks and calls Refresh, which reads the cost from the
 * CaptainModule in the shared logic and wires the four buttons to those callbacks. The background,
 * the header cross and Escape all run the close callback, while Discard and Apply have their own
 * callbacks.
 */
using System;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Сброс навыков
/// </summary>
public class ResetCaptainSkillsWindow : BaseWindow
{
    #region UI

    public Button BackgroundButton;

    public Button HeadCloseButton;

    public Button DiscardButton;

    public Button ApplyButton;

    public RectTransform CostContainer;

    public PriceViewWidget PriceViewWidget;

    #endregion // UI

    private ResetCaptainSkillsWindowInit _Parametrs;

    #region BaseWindow

    public override void Show<T>(T init)
    {
        _Parametrs = init as ResetCaptainSkillsWindowInit;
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

        // The cost is read again on every Refresh from the shared-logic module resolved through
        // the DI container, so the price shown follows the module's current ResetSkillsHardCost.
        var shared = ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
        var module = shared.GetModule<CaptainModule>();
        this.PriceViewWidget.Hard = module.ResetSkillsHardCost;
        this.PriceViewWidget.Refresh();

        this.InitButton(BackgroundButton, _Parametrs.CloseButtonAction);
        this.InitButton(HeadCloseButton, _Parametrs.CloseButtonAction);
        // Discard is the only button set up with the extra true argument.
        this.InitButton(DiscardButton, _Parametrs.DiscardButtonAction, true);
        this.InitButton(ApplyButton, _Parametrs.ApplyButtonAction);
    }

    public override void Clear()
    {
        this.BackgroundButton.onClick.RemoveAllListeners();
        this.HeadCloseButton.onClick.RemoveAllListeners();
        this.DiscardButton.onClick.RemoveAllListeners();
        this.ApplyButton.onClick.RemoveAllListeners();
    }

    protected override void EscapeAction()
    {
        if (_Parametrs != null && _Parametrs.CloseButtonAction != null)
        {
            _Parametrs.CloseButtonAction();
        }

        base.EscapeAction();
    }

    #endregion // BaseWindow

    public class ResetCaptainSkillsWindowInit
    {
        public Action CloseButtonAction;

        public Action DiscardButtonAction;

        public Action ApplyButtonAction;
    }
}
