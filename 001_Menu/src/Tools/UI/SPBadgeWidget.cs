/*
 * Badge widget that shows or hides its view by the badge total under Path, but displays the
 * captain's unused skill points as the number. It does nothing until the backend is initialized
 * and fetches the captain module on first use.
 */
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

namespace Tools.UI
{
    [DefaultExecutionOrder(100)]
    public class SPBadgeWidget : BadgeNotificationWidget
    {
        private CaptainModule _CaptainModule;

        protected override void Refresh()
        {
            if (Backend.Initialized)
            {
                if (_CaptainModule == null)
                {
                    _CaptainModule = Backend.SharedLogic.GetModule<CaptainModule>();
                }

                int badgesCount = BadgeNotifications.GetBadgeCount(Path);
                int unusedSP = _CaptainModule.UnusedSkillPoints;

                View.SetActive(badgesCount > 0);
                Count.text = unusedSP.ToSpacedString();
            }
        }
    }
}
