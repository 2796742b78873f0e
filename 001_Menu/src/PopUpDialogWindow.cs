/*
 * Shows a modal message with a header, a body text and two captioned buttons, all filled from a
 * PopUpDialogWindowInit passed to Show. Show keeps the parameters and fills the widgets through
 * Refresh before the base window is shown. The background, the header close button and Escape all
 * run the same close callback. Clear drops every button listener.
 */
using System;
using DraviBex.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно содержит информационное соообщение и одну или две кнопки
/// </summary>
public class PopUpDialogWindow : BaseWindow
{
    #region UI

    public Text HeadText;

    public Text MainText;

    public Button BackgroundButton;

    public Button HeadCloseButton;

    public Button ButtonFirst;

    public Button ButtonSecond;

    #endregion // UI

    private PopUpDialogWindowInit _Parameters;

    #region BaseWindow

    public override void Show<T>(T init)
    {
        // Any other init type leaves the window hidden, because base.Show is never reached.
        _Parameters = init as PopUpDialogWindowInit;
        if (_Parameters == null)
        {
            return;
        }

        // The content is filled before base.Show, so the window never appears with the previous
        // dialog's texts.
        Refresh();
        base.Show(init);
    }

    public override void Refresh()
    {
        if (_Parameters == null)
        {
            return;
        }

        HeadText.text = _Parameters.HeadText;
        MainText.text = _Parameters.Message;
        // The backdrop and the header cross share the close callback, so clicking outside the
        // dialog closes it like the cross does.
        this.InitButton(BackgroundButton, _Parameters.CloseButtonAction);
        this.InitButton(HeadCloseButton, _Parameters.CloseButtonAction);
        // The button captions are localization keys resolved here, while the header and the
        // message are shown exactly as passed.
        this.InitButton(ButtonFirst, _Parameters.ButtonFirstAction, LocalizedString.GetValue(_Parameters.ButtonFirstText));
        this.InitButton(ButtonSecond, _Parameters.ButtonSecondAction, LocalizedString.GetValue(_Parameters.ButtonSecondText));
    }

    public override void Clear()
    {
        BackgroundButton.onClick.RemoveAllListeners();
        HeadCloseButton.onClick.RemoveAllListeners();
        ButtonFirst.onClick.RemoveAllListeners();
        ButtonSecond.onClick.RemoveAllListeners();
    }

    protected override void EscapeAction()
    {
        if (_Parameters != null && _Parameters.CloseButtonAction != null)
        {
            // Escape runs the close callback first, so callers see it as a normal close.
            _Parameters.CloseButtonAction();
        }

        base.EscapeAction();
    }

    #endregion // BaseWindow

    private void InitButton(Button button, Action action, string caption)
    {
        InitButton(button, action);
        // The caption is the Text on the child named by TextName, so each button prefab must have
        // such a child.
        var captionText = button.gameObject.FindInChildren(TextName).GetComponent<Text>();
        captionText.text = caption;
    }

    public class PopUpDialogWindowInit
    {
        public string HeadText;

        public string Message;

        public string ButtonFirstText;

        public string ButtonSecondText;

        public Action CloseButtonAction;

        public Action ButtonFirstAction;

        public Action ButtonSecondAction;
    }
}
