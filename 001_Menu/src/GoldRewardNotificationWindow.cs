/*
 * Simple notice window, marked Obsolete, that shows a localized message with close and confirm
 * callbacks. Show stores the parameters and refreshes before the base show. Escape and the
 * background button both go through the close callback.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

[Obsolete]
public class GoldRewardNotificationWindow : BaseWindow
{
    public Text HeadText;
    public Text MainText;
    public Button BackgroundButton;
    public Button CloseButton;
    public Button ConfirmButton;
    private GoldRewardNotificationWindowInit _Parameters;
    
    public override void Show<T>(T init)
    {
        _Parameters = init as GoldRewardNotificationWindowInit;

        if (_Parameters == null) {
            return;
        }

        Refresh();
        base.Show(init);
    }

    public override void Refresh()
    {
        if (_Parameters == null) {
            return;
        }

		// Message is a localization key rather than display text; it is resolved here on every
		// refresh.
		MainText.text = LocalizedString.GetValue(_Parameters.Message);

        // The background and the close button share the close action; only ConfirmButton triggers
        // the confirm action.
        InitButton(BackgroundButton, _Parameters.CloseButtonAction, false);
        InitButton(CloseButton, _Parameters.CloseButtonAction, false);
        InitButton(ConfirmButton, _Parameters.ConfirmButtonAction, false);
    }

    public override void Clear()
    {
        // Removes the listeners that Refresh attached, so a later Refresh starts from clean
        // buttons.
        BackgroundButton.onClick.RemoveAllListeners();
        CloseButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.RemoveAllListeners();
    }

    protected override void EscapeAction()
    {
        if (_Parameters != null && _Parameters.CloseButtonAction != null) {
            _Parameters.CloseButtonAction();
        }

        base.EscapeAction();
    }

    public class GoldRewardNotificationWindowInit
    {
        public string Message;
        public Action CloseButtonAction;
        public Action ConfirmButtonAction;
    }
}
