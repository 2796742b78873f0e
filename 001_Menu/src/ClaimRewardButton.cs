/*
 * Sets up a battle-result button according to the account's premium status. A Normal button is
 * shown only without premium, and it exits to the menu. A Premium button shows claim text and
 * exits for premium holders. Otherwise it shows a buy container that opens the premium shop. When
 * the shop window calls back, every active ClaimRewardButton refreshes. Exiting transfers the
 * battle reward before navigating to the menu.
 */
using CommonProtocol;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using Menu.UI.Panels;

public class ClaimRewardButton : MonoBehaviour
{
    public RewardButtonType ButtonType;

    public Text ClaimText;
    public RectTransform BuyPremContainer;

    public enum RewardButtonType
    {
        Normal,
        Premium
    }

    private void OnEnable()
    {
        // If the backend is not ready, the button keeps its current state until UpdateState is
        // called.
        if (Backend.Initialized)
        {
            UpdateState();
        }
    }

    public void UpdateState()
    {
        switch (ButtonType)
        {
            case RewardButtonType.Normal:
                InitBaseButton();
                break;
            case RewardButtonType.Premium:
                InitPremiumButton();
                break;
        }
    }

    private void InitBaseButton()
    {
        var sl = ContainerHolder.Container.Resolve<ISharedLogic>();
        var account = sl.GetModule<AccountInfoModule>();

        var button = GetComponent<Button>();
        // UpdateState can run many times (on enable and after the shop callback), so old listeners
        // are cleared first to keep handlers from stacking.
        button.onClick.RemoveAllListeners();

        // With premium active, the whole object is hidden and no listener is added.
        gameObject.SetActive(account.PremiumAccountActive == false);
        if (account.PremiumAccountActive == false)
        {
            button.onClick.AddListener(ExitToMenu);
        }
    }

    private void InitPremiumButton()
    {
        var sl = ContainerHolder.Container.Resolve<ISharedLogic>();
        var account = sl.GetModule<AccountInfoModule>();


        var button = GetComponent<Button>();
        button.onClick.RemoveAllListeners();

        ClaimText.gameObject.SetActive(account.PremiumAccountActive);
        BuyPremContainer.gameObject.SetActive(account.PremiumAccountActive == false);

        if (account.PremiumAccountActive)
        {
            button.onClick.AddListener(ExitToMenu);
        }
        else
        {
            button.onClick.AddListener(() =>
            {
                WindowsIntializers.ShowPremiumAccountShopWindow(() =>
                {
                    // Refreshes all claim buttons so each one re-reads the premium status after
                    // the shop window closes.
                    var claimButtons = FindObjectsOfType<ClaimRewardButton>();
                    Utils.ForEach(claimButtons, x => x.UpdateState());
                });
            });
        }
    }

    private void ExitToMenu()
    {
        // The reward transfer is requested before the scene change to the menu.
        PurchaseManager.TransferBattleReward();
        ApplicationManager.NavigateToMenu();
    }
}
