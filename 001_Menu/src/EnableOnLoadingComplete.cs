/*
 * Deactivates its GameObject when it wakes during game loading and reactivates it once
 * ApplicationManager reports that loading has ended.
 */
using UnityEngine;

/// <summary>
/// The early execution order hides the object before default-order scripts run their Awake.
/// </summary>
[DefaultExecutionOrder(-300)]
public class EnableOnLoadingComplete : MonoBehaviour
{
    private bool _Hidden;

    void Awake()
    {
        if (ApplicationManager.StateLoading && !_Hidden)
        {
            SetHidden(true);
            ApplicationManager.OnStateLoadingChanged += OnStateLoadingChanged;
        }
    }

    void OnEnable()
    {
        Awake();
    }

    void OnDestroy()
    {
        ApplicationManager.OnStateLoadingChanged -= OnStateLoadingChanged;
    }

    void OnStateLoadingChanged()
    {
        if (!ApplicationManager.StateLoading)
            SetHidden(false);

        ApplicationManager.OnStateLoadingChanged -= OnStateLoadingChanged;
    }

    void SetHidden(bool value)
    {
        if (_Hidden != value)
        {
            gameObject.SetActive(!value);
            _Hidden = value;
        }
    }
}
