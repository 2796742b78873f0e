/*
 * Shows one reward item, choosing a child view by the item's type from the game definitions. The
 * first child of this object holds one view per ItemType, named after the enum value. RefreshView
 * activates the matching view, then fills it: blueprints get a reused preview instance, premium
 * rewards get an icon and a localized label, chests only get the view, and every other type shows
 * the count as text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogic;

public class RewardViewWidget : MonoBehaviour
{
    public ItemPreviewSize Size;

    public BlueprintPreview BlueprintPreview;
    public Sprite PremIcon1;
    public Sprite PremIcon3;
    public Sprite PremIcon7;

    private string _CurrentRewardId;
    private RectTransform _ActiveItemView;
    private BlueprintPreview _BlueprintPreview;

    public void RefreshView(string rewardId, int count)
    {
        _CurrentRewardId = rewardId;
        RefreshItemView(rewardId, count);
    }

    private void RefreshItemView(string rewardId, int itemCount)
    {
        var defs = ContainerHolder.Container.Resolve<DefinitionsContainer>().Defs;
        // Looks up the definition by reward id; the type it carries decides which view is
        // activated below.
        var itemDef = defs.ItemDefDict[rewardId];

        ActivateItemView(itemDef.ItemType);

        switch (itemDef.ItemType)
        {
            case ItemType.Blueprint:
                // The preview is created once, under whichever view was active then, and reused on
                // later refreshes.
                if (_BlueprintPreview == null)
                {
                    _BlueprintPreview = Instantiate(BlueprintPreview, _ActiveItemView, false);
                }
                _BlueprintPreview.PreviewSize = Size;
                _BlueprintPreview.Refresh(rewardId, itemCount);
                break;
            case ItemType.Premium:
                // Searched after ActivateItemView, so the child views switched off there are
                // skipped by this search.
                Image[] images = this.GetComponentsInChildren<Image>();
                Image icon = Array.Find(images, x => x.name == "Icon");
                // Counts 7 and 3 get their own icons; any other count falls back to PremIcon1.
                switch(itemCount)
                {
                    case 7:
                        icon.sprite = PremIcon7;
                        break;
                    case 3:
                        icon.sprite = PremIcon3;
                        break;                
                    default:
                        icon.sprite = PremIcon1;
                        break;
                }

                // The key ends with the count, so a count of 3 reads LootNames/PremiumAccount_3.
                GetComponentInChildren<Text>().text = LocalizedString.GetValue("LootNames/PremiumAccount_" + itemCount);
                break;
            case ItemType.Chest:
                break;
            default:
                GetComponentInChildren<Text>().text = Utils.ToSpacedString(itemCount);
                break;
        }
    }

    /// <summary>
    /// Turns on only the child named like the item type and remembers it as _ActiveItemView. If no
    /// child matches, all are turned off and _ActiveItemView keeps its earlier value.
    /// </summary>
    private void ActivateItemView(ItemType itemType)
    {
        var childContainer = transform.GetChild(0);
        for (var i = 0; i < childContainer.childCount; i++)
        {
            var childTr = childContainer.GetChild(i);
            childTr.gameObject.SetActive(childTr.name == itemType.ToString());
            if (childTr.gameObject.activeSelf)
                _ActiveItemView = childTr as RectTransform;
        }
    }
}
