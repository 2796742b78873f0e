/*
 * Switches an upgrade button between its enabled and disabled views, based on the hangar
 * controller's OverrideSelectedShip flag. It re-checks the flag every time the viewed ship
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools;
using DraviBex.SharedLogicBase;

namespace Menu.UI.Panels
{
    public class UpgradeShipButton : MonoBehaviour
    {
        public GameObject EnabledView;
        public GameObject DisabledView;

        private Button _Button;

        void Start()
        {
            _Button = GetComponent<Button>();

            SingletonBehaviour<HangarController>.Instance.OnViewedShipChanged += Refresh;
            Refresh();
        }

        private void OnDestroy()
        {
            // The controller singleton may already be gone during teardown, so the handler is
            // removed only if it still exists.
            if (SingletonBehaviour<HangarController>.Instance != null)
            {
                SingletonBehaviour<HangarController>.Instance.OnViewedShipChanged -= Refresh;
            }
        }

        private void Refresh()
        {
            var enabled = !SingletonBehaviour<HangarController>.Instance.OverrideSelectedShip;
            EnabledView.SetActive(enabled);
            DisabledView.SetActive(!enabled);

            // The button stays clickable only while the enabled view is shown.
            _Button.interactable = enabled;
        }
    }
}
