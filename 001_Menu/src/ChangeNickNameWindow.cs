/*
 * Shows the username-change dialog. Show keeps the init callbacks and calls Refresh. Refresh reads
 * the account module from the DI container to choose between the free and paid layouts, fills in
 * the price and the current name, and wires the buttons. CheckInputValue runs on every edit and
 * alone decides whether Apply can be pressed. GetInputValue hands callers the same trimmed text
 * that was validated, and Clear resets the fields and drops every listener.
 */
using System;
using DraviBex.SharedLogic;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogic.Modules;

public class ChangeNickNameWindow : BaseWindow
{
    public Button BackgroundButton;
    public Button HeadCloseButton;
    public Button DiscardButton;
    public Button ApplyButton;
    public RectTransform Purchase;
    public RectTransform Free;
    public PriceViewWidget PriceViewWidget;
    public Text Error;
    public InputField Input;
    public Image ErrorIcon;
    public Color NickValidColor;
    public Color NickIsInvalidColor;
    private ChangeNickNameWindowInit _Parametrs;

    public override void Show<T>(T init)
    {
        // A null init or an init of another type casts to null, so the window is not shown at all
        // because base.Show is skipped.
        _Parametrs = init as ChangeNickNameWindowInit;

        if (_Parametrs == null)
        {
            return;
        }

        // Content and button wiring are filled in before the base class shows the window.
        Refresh();
        base.Show(init);
    }

    public override void Refresh()
    {
        if (_Parametrs == null)
        {
            return;
        }

        var shareLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
        var accMod = shareLogic.GetModule<AccountInfoModule>();

        // Exactly one of the two sections is active: the paid one when the free change is used up,
        // otherwise the free one.
        Purchase.gameObject.SetActive(!accMod.CanChangeUsernameForFree);
        Free.gameObject.SetActive(accMod.CanChangeUsernameForFree);

        PriceViewWidget.Hard = accMod.ChangeUsernameHardCost;
        PriceViewWidget.Refresh();

        Input.text = accMod.Username;
        // The prefilled text equals the current username, so validation takes the unchanged branch
        // and Apply stays disabled until the player edits the name.
        CheckInputValue(Input.text);

        // Removing listeners first keeps a single CheckInputValue subscription when Refresh runs
        // more than once.
        Input.onValueChanged.RemoveAllListeners();
        Input.onValueChanged.AddListener(CheckInputValue);

        InitButton(BackgroundButton, _Parametrs.CloseButtonAction, false);
        InitButton(HeadCloseButton, _Parametrs.CloseButtonAction, false);
        InitButton(DiscardButton, _Parametrs.DiscardButtonAction, false);
        InitButton(ApplyButton, _Parametrs.ApplyButtonAction, false);
    }

    public override void Clear()
    {
        Input.text = string.Empty;
        Error.text = string.Empty;
        ErrorIcon.gameObject.SetActive(false);
        Input.onValueChanged.RemoveAllListeners();
        BackgroundButton.onClick.RemoveAllListeners();
        HeadCloseButton.onClick.RemoveAllListeners();
        DiscardButton.onClick.RemoveAllListeners();
        ApplyButton.onClick.RemoveAllListeners();
    }

    protected override void EscapeAction()
    {
        if (_Parametrs != null && _Parametrs.CloseButtonAction != null)
        {
            _Parametrs.CloseButtonAction();
        }

        base.EscapeAction();
    }

    /// <summary>
    /// Returns an empty string when Input is unset; otherwise the trimmed text, so " Bob " comes
    /// back as "Bob".
    /// </summary>
    public string GetInputValue()
    {
        return Input != null ? Input.text.Trim() : string.Empty;
    }

    private void CheckInputValue(string value)
    {
        var shareLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
        var accMod = shareLogic.GetModule<AccountInfoModule>();

        // Reads the field itself rather than the parameter, trimmed so that surrounding spaces
        // never count toward the checks.
        string trimValue = Input.text.Trim();

        // The icon starts hidden and only the two invalid branches show it again.
        ErrorIcon.gameObject.SetActive(false);

        // back
        if (trimValue == accMod.Username)
        {
            // An unchanged name is neither an error nor submittable: no message, Apply off.
            Error.text = string.Empty;
            ApplyButton.interactable = false;
            return;
        }

        // check size
        if (!accMod.CheckSize(trimValue))
        {
            // Size is checked before symbols, so a name that fails both reports only the size
            // message.
            Error.text = LocalizedString.GetValue(
                "Windows/ChangeNickNameWindow/InvalidSize");

            Error.color = NickIsInvalidColor;
            ErrorIcon.gameObject.SetActive(true);
            ApplyButton.interactable = false;
            return;
        }

        if (!accMod.CheckInvalidSymbols(trimValue))
        {
            Error.text = LocalizedString.GetValue(
                "Windows/ChangeNickNameWindow/InvalidSymbols");

            Error.color = NickIsInvalidColor;
            ErrorIcon.gameObject.SetActive(true);
            ApplyButton.interactable = false;
            return;
        }

        // A name that passes every check gets the valid message in the valid colour, with the icon
        // still hidden.
        Error.text = LocalizedString.GetValue(
            "Windows/ChangeNickNameWindow/NicknameIsValid");

        Error.color = NickValidColor;
        ApplyButton.interactable = true;
    }

    /// <summary>
    /// Callbacks supplied by the opener. The close action also serves the background button and
    /// Escape.
    /// </summary>
    public class ChangeNickNameWindowInit
    {
        public Action CloseButtonAction;
        public Action DiscardButtonAction;
        public Action ApplyButtonAction;
    }
}
