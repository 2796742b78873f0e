/*
 * Base for windows that fade in and out through a CanvasGroup and close on Escape. Show and Hide
 * each stop any running fade before starting a new one, so only one fade runs at a time.
 * Subclasses fill their content in Refresh, remove listeners in Clear, and wire buttons and
 * toggles through InitButton and InitToggle.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public abstract class BaseWindow : UIBehaviour
{
    private Coroutine _Coroutine;

    protected const string FrameName = "Frame";
    protected const string TextName = "Text";

    public bool IsVisible { get; private set; }

    public abstract void Refresh();
    public abstract void Clear();


    public virtual void Show()
    {
        transform.SetSiblingIndex(transform.parent.GetSiblingIndex());
        StopCoroutine();
        gameObject.SetActive(true);
        _Coroutine = StartCoroutine(UIAnimationTools.ActivateCanvasGroup(GetComponent<CanvasGroup>(), true, UIAnimationTools.DefaultFadeDuration));
        IsVisible = true;
    }

    public virtual void Show<T>(T init) where T : class
    {
        Show();
    }

    public virtual void Hide()
    {
        StopCoroutine();
        _Coroutine = StartCoroutine(UIAnimationTools.ActivateCanvasGroup(GetComponent<CanvasGroup>(), false, UIAnimationTools.DefaultFadeDuration));
        IsVisible = false;
    }


    protected virtual void InitButton(Button button, Action action, bool canHideButton = false, bool callHide = true)
    {
        // With canHideButton the button is shown only when an action is given; otherwise it is
        // always shown.
        button.gameObject.SetActive(canHideButton ? action != null : true);

        if (action != null)
        {
            button.onClick.AddListener(() => { action(); });
        }
        // Hide is added after the action, so a click runs the action first and then hides.
        if (callHide)
        {
            button.onClick.AddListener(Hide);
        }
    }

    protected virtual void EscapeAction()
    {
        Hide();
    }

    protected void InitToggle(Toggle toggle, bool isOn, Action<bool> action)
    {
        // A toggle without an action is hidden. isOn is set before the listener is added, so
        // restoring the value does not call the action.
        toggle.gameObject.SetActive(action != null);
        toggle.isOn = isOn;

        if (action != null)
        {
            toggle.onValueChanged.AddListener(x => { action(x); });
        }
    }

    protected void StopCoroutine()
    {
        if (_Coroutine != null)
        {
            StopCoroutine(_Coroutine);
        }
    }

    /// <summary>
    /// Runs EscapeAction on every frame in which Escape is pressed while this component updates.
    /// </summary>
    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EscapeAction();
        }
    }
}
