/*
 * Shows a rewarded video ad from a button and grants the free gold pack when the ad is watched to
 * the end. On enable, a coroutine waits for the backend, looks up the shop product for the pack,
 * writes its amount into the label and hooks up the button click. That setup completes only once.
 * A click logs analytics and shows the ad if one is ready. The button is disabled while the ad
 * plays, and the result callback re-enables it for every result.
 */
using GameAnalyticsSDK;
using Integrations.GameAnalyticsIntegrations;
using Menu.Config;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using UnityDI;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class GetFreeGold : MonoBehaviour
{
    private const string PackId = "freehard_pack";

    public Text Gold_TEXT;

    /// <summary>
    /// Set only after the product lookup succeeds, so a missing definition leaves this false and
    /// the lookup is tried again on the next enable.
    /// </summary>
    private bool _Initialized;
    private ShopProductItemDef _ShopProductItemDef;
    private Button _Button;

    private void OnEnable()
    { 
        StartCoroutine(Initialize());
    }

    private System.Collections.IEnumerator Initialize()
    {
        if (!_Initialized) {
            yield return new WaitUntil(() => Backend.Initialized);

            _ShopProductItemDef = ContainerHolder.Container
                .Resolve<DefinitionsContainer>()
                .Defs.ShopProductItemDefs.Find(x => x.ProductId == PackId);

            // With no matching definition, the label and the click listener are never set, so the
            // button does nothing.
            if (_ShopProductItemDef == null) {
                yield break;
            }

            int goldToShow = _ShopProductItemDef.Count;
            Gold_TEXT.text = "+" + goldToShow.ToSpacedString();

            _Button = GetComponent<Button>();
            // Guarded by _Initialized, so repeated enables do not stack click handlers.
            _Button.onClick.AddListener(OnClick);
            _Initialized = true;
        }
    }

    public void EnableButton(bool enable)
    {
        // _Button stays null until setup completes, so calls made before then are ignored.
        if (_Button != null) {
            _Button.interactable = enable;
        }
    }

    private void OnClick()
    {
        GAController.OnHangarOfferClick("FreeGold");
        ShowAd();
    }

    private void ShowAd()
    {
        // With no ad ready, a localized notice is shown and the button stays enabled.
        if (!Advertisement.IsReady("rewardedVideo")) {
            string title = LocalizedString.GetValue("Windows/ShowAdIsNotReady/MainMessage");
            WindowsIntializers.ShowNotification(string.Empty, title);
            return;
        }
        // Disabled before Show so a second click cannot start another ad while this one runs.
        EnableButton(false);
        ShowOptions showOptions = new ShowOptions();
        showOptions.resultCallback = HandleAdResult;
        Advertisement.Show("rewardedVideo", showOptions);
        GAController.OnAdvertisementRequest();
    }

    private void HandleAdResult(ShowResult result)
    {
        // Only a finished view grants gold; skipped or failed views just re-enable the button
        // below.
        if (result == ShowResult.Finished) {
            PurchaseManager.PurchaseFreeGold(PackId);
            SingletonBehaviour<FreeGoldTimeManager>.Instance.UseGetFreeGold();
            // The reward window shows one item with the id and count of the same definition found
            // during setup.
            var inventoryItemData = new InventoryItemData() {
                ItemId = _ShopProductItemDef.ItemId,
                Count = _ShopProductItemDef.Count
            };
            var items = new System.Collections.Generic.List<InventoryItemData> { inventoryItemData };
            WindowsIntializers.AdRewardNotificationWindow(items);
            GAController.OnAdvertisementGold();
        }
        EnableButton(true);
    }
}
