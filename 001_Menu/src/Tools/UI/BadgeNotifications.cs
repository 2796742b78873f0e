/*
 * Static registry that maps provider paths to providers and re-raises each provider's value change
 * as one global OnProviderValueUpdated event. Controllers add providers when they build and remove
 * them by path, while widgets read totals through GetBadgeCount and listen to the global event.
 * The dictionary is created on the first AddProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tools.UI
{
    public static class BadgeNotifications
    {
        private static Dictionary<string, BadgeNotificationProvider> BadgeNotificationProviders { get; set; }

        public static event Action<BadgeNotificationProvider> OnProviderValueUpdated;

        public static void AddProvider(BadgeNotificationProvider provider)
        {
            if (BadgeNotificationProviders == null)
            {
                BadgeNotificationProviders = new Dictionary<string, BadgeNotificationProvider>();
            }

            // Dictionary.Add throws on a duplicate path, so each path can be registered only once
            // until it is removed.
            BadgeNotificationProviders.Add(provider.Path, provider);
            provider.OnValueChanged += OnProviderValueChanged;
        }

        public static void RemoveProvider(string path)
        {
            // The indexer throws KeyNotFoundException for a path that is not registered.
            BadgeNotificationProvider provider = BadgeNotificationProviders[path];

            // Unsubscribing first keeps later changes of the removed provider from reaching
            // widgets.
            provider.OnValueChanged -= OnProviderValueChanged;

            BadgeNotificationProviders.Remove(path);
        }

        private static void OnProviderValueChanged(BadgeNotificationProvider provider)
        {
            if (OnProviderValueUpdated != null)
            {
                OnProviderValueUpdated(provider);
            }
        }

        public static BadgeNotificationProvider GetProvider(string path)
        {
            return BadgeNotificationProviders[path];
        }

        public static int GetBadgeCount(string path)
        {
            if (BadgeNotificationProviders == null)
            {
                return 0;
            }

            // Prefix sum: with "Ship/Upgrade/Deck/a" = 1 and "Ship/Purchase/b" = 1, the query
            // "Ship/Upgrade" gives 1 and "Ship" gives 2.
            return BadgeNotificationProviders.Values.Sum(a => a.ContainsPath(path) ? a.Value : 0);
        }
    }
}
