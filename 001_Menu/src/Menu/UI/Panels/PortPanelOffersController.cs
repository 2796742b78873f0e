/*
 * Looks up the CanvasGroup on this object's first child when the component starts and keeps it in
 * a private field.
 */
using UnityEngine;
using IAP;
using UnityDI;
using UnityEngine.UI;

namespace Menu.UI.Panels
{
    public class PortPanelOffersController : MonoBehaviour
    {
        private CanvasGroup _CanvasGroup;

        private void Start()
        {
            // Only the first child is searched, so the CanvasGroup must sit on that exact child.
            _CanvasGroup = transform.GetChild(0).GetComponent<CanvasGroup>();
        }

        private void OnDestroy()
        {
        }

        private void Refresh()
        {
        }
    }
}
