using System;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels
{
    /// <summary>
    /// Shows one soft-currency pack card priced in hard currency. Refresh splits the soft amount
    /// into a base value and a bonus shown as " + N". It also sets the preview and tag and redraws
    /// the selection frame. Item must be assigned before Refresh.
    /// </summary>
    public class SoftShopItemWidget : MonoBehaviour
    {
        /// <summary>
        ///     Container for deco and preview image.
        /// </summary>
        public Image Preview;
        public Text Price;
        public Text FullValue;
        public Text BaseValue;
        public Text BonusValue;
        public RectTransform TagHost;
        public RectTransform SelectionFrame;

        public event Action<SoftShopItemWidget> OnClick;

        public Menu.Config.SoftShopItem Item { get; set; }
        public bool Selected { get; set; }

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                if (OnClick != null) OnClick(this);
            });
        }

        public void Refresh()
        {
            // The full amount comes from the first content entry, and BaseItemPrice is the amount
            // without bonus. With 1200 full and 1000 base, the bonus is 200.
            var softFullValue = Item.ProductContent[0].Count;
            var softBaseValue = Item.BaseItemPrice;
            var softBonusValue = softFullValue - softBaseValue;

            Price.text = Utils.ToSpacedString(Item.ProductDef.PriceHard);
            Preview.sprite = Caches.SoftShopPreviews.Get(Item.PreviewIndex);
            if (FullValue != null)
                FullValue.text = Utils.ToSpacedString(softFullValue);
            BaseValue.text = Utils.ToSpacedString(softBaseValue);
            // A bonus of zero or less shows nothing, so packs without extra currency display only
            // the base value.
            BonusValue.text = softBonusValue > 0 ? " + " + Utils.ToSpacedString(softBonusValue) : string.Empty;
            EnableTag(Item.Tag);
            RefreshSelection();
        }

        public void RefreshSelection()
        {
            SelectionFrame.gameObject.SetActive(Selected);

        }

	    private void EnableTag(string tag)
        {
            // Enables only the child named after the item's tag, hiding every other child.
            for (var i = 0; i < TagHost.childCount; i++)
            {
                var child = TagHost.GetChild(i);
                child.gameObject.SetActive(child.name == tag);
            }
        }
    }
}
