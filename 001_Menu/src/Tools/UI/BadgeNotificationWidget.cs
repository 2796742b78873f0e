/*
 * Shows the total badge count under Path and hides View when that total is zero. It refreshes on
 * enable, on backend initialization if that had not happened by Start, and in the frame after any
 * provider under Path changes value. A provider change only sets a dirty flag, so several changes
 * in one frame lead to a single Refresh in Update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tools.UI
{
    /// <summary>
    /// Order 100 places this after scripts with the default order 0 in each event function.
    /// </summary>
    [DefaultExecutionOrder(100)]
    public class BadgeNotificationWidget : MonoBehaviour
    {
        public string Path;
        public Text Count;
        public GameObject View;

        private bool _Dirty;

        protected virtual void Start()
        {
            if (Backend.Initialized)
            {
                Refresh();
            }
            else
            {
                Backend.OnInitialized += Refresh;
            }
        }

        void OnDestroy()
        {
            Backend.OnInitialized -= Refresh;
        }

        void OnEnable()
        {
            Refresh();
            BadgeNotifications.OnProviderValueUpdated += RefreshView;
        }

        void OnDisable()
        {
            BadgeNotifications.OnProviderValueUpdated -= RefreshView;
        }

        void Update()
        {
            RefreshDirty();
        }

        private void RefreshDirty(bool force = false)
        {
            if (_Dirty || force)
            {
                Refresh();
                _Dirty = false;
            }
        }

        protected virtual void Refresh()
        {
            // Sums every provider whose path begins with Path; gives 0 when no provider is
            // registered yet.
            int badgesCount = BadgeNotifications.GetBadgeCount(Path);

            View.SetActive(badgesCount > 0);
            Count.text = badgesCount.ToSpacedString();
        }

        private void RefreshView(BadgeNotificationProvider badge)
        {
            // The changed provider's path is tested against this widget's Path, so widget "Ship"
            // reacts to provider "Ship/Purchase/x".
            if (badge.ContainsPath(Path))
            {
                MarkDirty();
            }
        }

        public void MarkDirty()
        {
            _Dirty = true;
        }
    }
}
