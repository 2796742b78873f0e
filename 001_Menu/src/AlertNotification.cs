/*
 * Shows an alert widget while the local player's navigation or torpedo collision detector reports
 * a hit, and fades the widget out after the hit clears. Initialize waits until a local player
 * exists, and Update does nothing before that. Each frame Update advances widget timers and polls
 * both detectors through CheckDetector, which keeps the set of active alert types in step. Widgets
 * from the two prefab fields are spawned into the child layout group. Expired widgets go through
 * Hide into a delete list, which plays the hide animation before the widget is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public sealed class AlertNotification : MonoBehaviour
{
    /// <summary>
    /// Serves as the default visible lifetime and as the extra seconds a hidden widget survives
    /// after its hide animation.
    /// </summary>
    private const float _DeltaDestroyTime = 1f;

    [Range(0.01f, 10f)]
    public float AlertLifeTime = _DeltaDestroyTime;

    public AlertNotificationWidget NavigationWidget;
    public AlertNotificationWidget TorpedoWidget;

    /// <summary>
    /// _Alerts holds the widgets on screen; _DeleteCache holds hidden widgets until their LifeTime
    /// climbs back to zero.
    /// </summary>
    private readonly List<AlertNotificationWidget> _Alerts = new List<AlertNotificationWidget>();
    private readonly List<AlertNotificationWidget> _DeleteCache = new List<AlertNotificationWidget>();
    /// <summary>
    /// Holds each alert type whose detector reported Detected on the last change; only
    /// CheckDetector adds or removes entries.
    /// </summary>
    private readonly HashSet<AlertType> _ActiveAllert = new HashSet<AlertType>();

    private LayoutGroup _LayoutGroup;
    private bool _Initialized;

    public enum AlertType
    {
        Navigation,
        Torpedo
    }

    private void OnEnable()
    {
        StartCoroutine(Initialize());
    }

    private void OnDisable()
    {

    }

    void Start()
    {
        // Spawned widgets are parented under this group, so SpawnAllert depends on Start having
        // run.
        _LayoutGroup = GetComponentInChildren<LayoutGroup>();
    }
    
    private System.Collections.IEnumerator Initialize()
    {
        // Re-enabling after the first successful wait skips waiting for the local player again.
        if (_Initialized)
            yield break;

        yield return new WaitUntil(() => PlayerController.LocalPlayer != null);
        _Initialized = true;
    }

    void Update()
    {
        if (!_Initialized)
            return;
        foreach (var widget in _Alerts)
        {
            widget.UpdateTime();
        }

        CheckDetector(PlayerController.LocalPlayer.NavigationCollisionDetector, AlertType.Navigation, NavigationWidget);
        CheckDetector(PlayerController.LocalPlayer.TorpedoCollisionDetector, AlertType.Torpedo, TorpedoWidget);

        foreach (var widget in _Alerts)
        {
            // LifeTime starts at minus the animation length, so with AnimTime 0.5 and
            // AlertLifeTime 1 a widget stays up at least 1.5 s, even if the detector clears at
            // once.
            var isActiveWidget = widget.LifeTime <= AlertLifeTime;
            var isAlertActive = _ActiveAllert.Contains(widget.Type);

            if (!isAlertActive && !isActiveWidget)
            {
                Hide(widget);
            }
        }

        // Hide set LifeTime to -AnimTime, so RemoveAll drops a widget from the cache once its hide
        // animation length has passed; Destroy fires one second after that.
        if (_DeleteCache.Count > 0)
        {
            foreach (var widget in _DeleteCache)
            {
                widget.UpdateTime();
                _Alerts.Remove(widget);
            }
            _DeleteCache.RemoveAll(x => x.LifeTime >= 0);
        }
    }

    private void CheckDetector(CollisionDetector collisionDetector, AlertType alertType,
        AlertNotificationWidget alertNotificationWidget)
    {
        var state = collisionDetector.Detected;
        var contain = _ActiveAllert.Contains(alertType);

        // Acts only when the detector state changes, so a hit that lasts several frames does not
        // spawn a widget every frame.
        if (state == contain)
            return;

        if (state)
        {
            _ActiveAllert.Add(alertType);

            // Keeps at most one shown widget per type; a new hit while one is still up just keeps
            // that widget alive.
            if (_Alerts.Find(x => x.Type == alertType) == null)
            {
                SpawnAllert(alertNotificationWidget);

                // A widget of the same type that is still fading out is deactivated so it does not
                // show beside the new one.
                var idx = _DeleteCache.FindLastIndex( x => x.LifeTime < x.AnimTime && x.Type == alertType);
                if (idx >= 0)
                {
                    _DeleteCache[idx].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            _ActiveAllert.Remove(alertType);
        }
    }

    private void SpawnAllert(AlertNotificationWidget widget)
    {
        var instance = Instantiate(widget, _LayoutGroup.transform);
        // The prefab's enum value is used as the sibling index, so widgets are ordered by alert
        // type in the layout.
        instance.transform.SetSiblingIndex((int) widget.Type);

        var animator = instance.GetComponent<Animator>();
        animator.Play("Notification_show");

        _Alerts.Add(instance);
    }

    private void Hide(AlertNotificationWidget widget)
    {
        if (widget == null)
            return;

        var animator = widget.GetComponent<Animator>();
        animator.Play("Notification_Hide");

        _DeleteCache.Add(widget);
        // Resetting lets the delete loop time the hide animation from -AnimTime up to zero.
        widget.ResetLifeTime();

        Destroy(widget.gameObject, widget.AnimTime + _DeltaDestroyTime);
    }
}
