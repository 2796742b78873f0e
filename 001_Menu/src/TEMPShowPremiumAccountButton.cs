/*
 * On click, opens the premium account shop window with null arguments and reports an offer click
 * tagged "PremiumAccount" to analytics; the listener is added only once.
 */
using Integrations.GameAnalyticsIntegrations;
using UnityEngine;
using UnityEngine.UI;

public class TEMPShowPremiumAccountButton : MonoBehaviour
{
    private bool _Initialized;

    private void OnEnable()
    {
        if (!_Initialized)
        {
            _Initialized = true;
            GetComponent<Button>().onClick.AddListener(OnClick);
        }
    }

    private void OnClick()
    {
        WindowsIntializers.ShowPremiumAccountShopWindow(null, null);
        GAController.OnHangarOfferClick("PremiumAccount");
    }
}
