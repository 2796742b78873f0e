/*
 * Shows a list of reward items under a header, with one confirm button. Refresh destroys the
 * previous item views, looks up each reward's definition by item id, and builds either a generic
 * reward view or a ship node, depending on the item type. Escape and the confirm button both run
 * ConfirmButtonAction, so dismissing the window counts as confirming it.
 */
using System;
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно-нотификация о наградах
/// </summary>
public class RewardNotificationWindow : BaseWindow
{
    #region UI

    public Text HeadText;

    public Button ConfirmButton;

    public Transform ItemContainer;

    public RewardViewWidget RewardViewWidget;

    public ShipNodeWidget ShipNodeWidget;

    #endregion // UI

    private RewardNotificationWindowInit _Parameters;

    /// <summary>
    /// Holds the item definitions only between Clear calls; Refresh sets it again after clearing,
    /// before it builds the items.
    /// </summary>
    private Dictionary<string, ItemDef> _ItemDict;

    #region BaseWindow

    public override void Show<T>(T init)
    {
        _Parameters = init as RewardNotificationWindowInit;
        if (_Parameters == null)
        {
            return;
        }

        Refresh();
        base.Show(init);
    }

    public override void Refresh()
    {
        if (_Parameters == null)
        {
            return;
        }

        // Clearing first removes the item views and the listener left from the previous rewards.
        Clear();

        this.HeadText.text = _Parameters.Header;

        _ItemDict = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.ItemDefDict;

        foreach (var itemData in _Parameters.RewardItems)
        {
            InstantiateItem(itemData);
        }

        this.InitButton(ConfirmButton, _Parameters.ConfirmButtonAction);
    }

    private void InstantiateItem(InventoryItemData itemData)
    {
        // An id that is not in the definitions dictionary throws here, and the rewards after it
        // are not built.
        var itemDef = _ItemDict[itemData.ItemId];
        switch (itemDef.ItemType)
        {
            // These six types share the square 150 by 150 reward view, which shows the item id and
            // its count.
            case ItemType.Hardware:
            case ItemType.GarageCard:
            case ItemType.Squad:
            case ItemType.Ducat:
            case ItemType.WeaponShards:
            case ItemType.AddXp:
            {
                var item = Instantiate(this.RewardViewWidget, this.ItemContainer);
                item.RefreshView(itemData.ItemId, itemData.Count);
                ((RectTransform)item.transform).sizeDelta = new Vector2(150, 150);
                break;
            }
            // Ships get the wider 290 by 150 node, which builds itself from the ship id.
            case ItemType.Ship:
            {
                var item = Instantiate(this.ShipNodeWidget, this.ItemContainer);
                item.ShipId = itemData.ItemId;
                item.Initialize();
                ((RectTransform)item.transform).sizeDelta = new Vector2(290, 150);
                // Any other item type produces no view, so that reward is not shown at all.
                break;
            }
        }
    }

    public override void Clear()
    {
        _ItemDict = null;

        for (int i = 0; i < this.ItemContainer.childCount; i++)
        {
            Destroy(this.ItemContainer.GetChild(i).gameObject);
        }

        this.ConfirmButton.onClick.RemoveAllListeners();
    }

    protected override void EscapeAction()
    {
        if (_Parameters != null && _Parameters.ConfirmButtonAction != null)
        {
            // Escape confirms instead of cancelling, because the window has no separate close
            // action.
            _Parameters.ConfirmButtonAction();
        }

        base.EscapeAction();
    }

    #endregion // BaseWindow

    public class RewardNotificationWindowInit
    {
        public string Header;

        public Action ConfirmButtonAction;

        public List<InventoryItemData> RewardItems;
    }
}
