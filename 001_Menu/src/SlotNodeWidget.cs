/*
 * Button for buying an extra ship slot. Once the backend is initialized, it shows the ship
 * module's next slot price and wires the click handler. A click buys the slot when the
 * hard-currency balance covers the price. Otherwise it opens the hard-currency shop with the
 * missing amount.
 */
using Menu.UI.Panels;
using System.Collections;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Tools;
using Tools.UI;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogic.Modules;

public class SlotNodeWidget : MonoBehaviour
{
    [Header("Content")]
    public Button BuySlotButton;
    public Text SlotPrice;

    private ShipModule _ShipModule;

    private IEnumerator Start()
    {
        // Waits frame by frame until the backend is initialized, so the module lookup below has
        // something to resolve.
        yield return new WaitUntil(() => Backend.Initialized);

        ISharedLogic sl = UnityDI.ContainerHolder.Container.Resolve<ISharedLogic>();
        _ShipModule = sl.GetModule<ShipModule>();
        SlotPrice.text = _ShipModule.NextSlotPrice.ToString();
        BuySlotButton.onClick.AddListener(BuySlot);
    }

    private void BuySlot()
    {
        ISharedLogic sl = UnityDI.ContainerHolder.Container.Resolve<ISharedLogic>();

        CurrencyModule currencyModule = sl.GetModule<CurrencyModule>();
        ShipModule shipModule = sl.GetModule<ShipModule>();
        // Uses current module values on each click, rather than the price cached in the label.
        if (currencyModule.Hard >= shipModule.NextSlotPrice)
        {
            PurchaseManager.PurchaseSlot();
        }
        else
        {
            // Example: price 50 with a balance of 30 opens the shop asking for 20.
            WindowsIntializers.ShowHardCurrencyShopWindow(shipModule.NextSlotPrice - currencyModule.Hard);
        }
    }
}
