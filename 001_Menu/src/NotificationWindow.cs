/*
 * General-purpose message box with a localized title, body and confirm label. Show stores the
 * parameters and refreshes before the base show. CanClose feeds the flags that the base InitButton
 * receives for the background and close buttons, and the confirm button goes through a local
 * overload that also sets its label.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class NotificationWindow : BaseWindow
{
    public Text HeadText;
    public Text MainText;
    public Button BackgroundButton;
    public Button CloseButton;
    public Button ConfirmButton;
	private NotificationWindowInit _Parameters;
    
    public override void Show<T>(T init)
    {
		_Parameters = init as NotificationWindowInit;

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

		// HeadText, Message and ConfirmButtonText are all localization keys, not display text.
		HeadText.text = LocalizedString.GetValue(_Parameters.HeadText);
		MainText.text = LocalizedString.GetValue(_Parameters.Message);

		InitButton(BackgroundButton, _Parameters.CloseButtonAction, false, _Parameters.CanClose);
		// The close button receives CanClose as one flag and its negation as the other.
		InitButton(CloseButton, _Parameters.CloseButtonAction, !_Parameters.CanClose, _Parameters.CanClose);
		InitButton(ConfirmButton, _Parameters.ConfirmButtonAction, new LocalizedString(_Parameters.ConfirmButtonText));
	}

	public override void Clear()
	{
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

    /// <summary>
    /// Wires the button with fixed flags and then writes the localized label into the first Text
    /// found under it.
    /// </summary>
    private void InitButton(Button button, Action action, LocalizedString buttonText)
    {
        InitButton(button, action, false, true);
        button.GetComponentInChildren<Text>().text = buttonText.Value;
    }

    public class NotificationWindowInit
    {
        public string HeadText;
        public string Message;
        public string ConfirmButtonText;
		public Action CloseButtonAction;
		public Action ConfirmButtonAction;
        /// <summary>
        /// Defaults to true, so callers must opt out to make the window non-closable.
        /// </summary>
        public bool CanClose = true;
    }
}
