/*
 * Singleton that builds every IBadgeController component on its own object once the backend is
 * initialized, either right away in Start or later through the OnInitialized event. The
 * _Initialized flag makes the lookup and the subscription happen only once.
 */
using UnityEngine;

namespace Tools.UI
{
    public class MainBadgeController : SingletonBehaviour<MainBadgeController>
    {
        private bool _Initialized;
        private IBadgeController[] _BadgeControllers;

        void Start()
        {
            Initialize();
        }

        private void Initialize()
        {
            if (!_Initialized)
            {
                _Initialized = true;
                _BadgeControllers = GetComponents<IBadgeController>();

                if (Backend.Initialized)
                {
                    InitializeBadges();
                }
                else
                {
                    Backend.OnInitialized += InitializeBadges;
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removing a handler that was never added has no effect on a C# event, so this also
            // covers the case where Build ran directly.
            Backend.OnInitialized -= InitializeBadges;
        }

        private void InitializeBadges()
        {
            _BadgeControllers.ForEach(a => a.Build());
        }
    }
}
