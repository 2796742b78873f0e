/*
 * Base for an on-screen axis built from two NavigationButton children: child 0 raises the value
 * and child 1 lowers it. Each press change goes to the subclass's OnPressedChanged with an
 * increment of +1 or -1. A coroutine started on each enable waits for the local player's ship to
 * exist. Until then, and while that ship is dead, CanInteract is false.
 */
using UnityEngine;
using U = UnityEngine;

public abstract class AxisWidget : U.MonoBehaviour
{
    protected NavigationButton PositiveButton;
    protected NavigationButton NegativeButton;

    protected ShipController LocalPlayerShip;
    protected int CurrentDirection;
    private bool _Initialized;

    #region Abstract methods

    protected abstract void OnPressedChanged(bool value, int increment);
    protected abstract void SetAxisValue(float value);
    protected abstract void UpdateKeyInput();

    #endregion Abstract methods

    #region Context properties

    protected bool CanInteract
    {
        // _Initialized is tested first, so LocalPlayerShip is never read while it is still null.
        get { return _Initialized && !LocalPlayerShip.Dead; }
    }

    #endregion Context properties

    #region Unity methods

    protected virtual void Awake()
    {
        PositiveButton = transform.GetChild(0).GetComponent<NavigationButton>();
        NegativeButton = transform.GetChild(1).GetComponent<NavigationButton>();
    }

    protected virtual void OnEnable()
    {
        // Runs again on every enable, but returns at once after the first successful wait.
        StartCoroutine(Initialize());

        // These are paired with the removals in OnDisable, so toggling the widget never stacks
        // handlers.
        PositiveButton.OnPressedChanged += OnPressedChangedPositive;
        NegativeButton.OnPressedChanged += OnPressedChangedNegative;
    }

    protected virtual void OnDisable()
    {
        PositiveButton.OnPressedChanged -= OnPressedChangedPositive;
        NegativeButton.OnPressedChanged -= OnPressedChangedNegative;
    }

    protected virtual void Update()
    {
        if (!CanInteract)
            return;
    }

    #endregion Unity methods

    #region Helper methods

    #region Initializing

    private System.Collections.IEnumerator Initialize()
    {
        if (_Initialized)
            yield break;
        yield return new WaitUntil(() => ShipController.LocalPlayerShip != null);
        LocalPlayerShip = ShipController.LocalPlayerShip;
        _Initialized = true;
    }

    #endregion Initializing
    #region Buttons input

    private void OnPressedChangedPositive(bool pointerDown)
    {
        OnPressedChanged(pointerDown, 1);
    }

    private void OnPressedChangedNegative(bool pointerDown)
    {
        OnPressedChanged(pointerDown, -1);
    }

    #endregion Buttons input
    #endregion Helper methods
}
