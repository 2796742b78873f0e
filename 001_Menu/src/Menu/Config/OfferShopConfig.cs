/*
 * Builds the list of offer packs that can be shown and picks one to present.
 * RetrieveAvailablePacks returns each basic pack, or the replacement mapped to it when the shop
 * module reports that replacement available, and null before the backend is initialized. The
 * static helpers work on the singleton instance. A preferred pack is returned when it is in that
 * list and still available; otherwise a random available pack is returned, or null when there is
 * none.
 */
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogic.Modules;
using Tools;
using UnityEngine;

namespace Menu.Config
{
    public class OfferShopConfig : SingletonScriptableObject<OfferShopConfig>
    {
        public List<OfferShopItem> BasicPacks;

        private Dictionary<string, OfferShopItem> _ReplacementPackMapping;

        public Dictionary<string, OfferShopItem> ReplacementPackMapping
        {
            get
            {
                if (_ReplacementPackMapping == null)
                {
                    // Created empty on first access; only entries added through this property make
                    // RetrieveAvailablePacks swap a basic pack for a replacement.
                    _ReplacementPackMapping = new Dictionary<string, OfferShopItem>();
                }

                return _ReplacementPackMapping;
            }
        }

        public List<OfferShopItem> RetrieveAvailablePacks()
        {
            if (!Backend.Initialized)
            {
                return null;
            }

            List<OfferShopItem> result = new List<OfferShopItem>();
            BasicPacks.ForEach(basic =>
            {
                if (ReplacementPackMapping.ContainsKey(basic.PackId))
                {
                    var shopModule = Backend.SharedLogic.GetModule<ShopModule>();
                    var replacement = ReplacementPackMapping[basic.PackId];
                    if (shopModule.CheckProductAvalable(replacement.PackId))
                    {
                        result.Add(replacement);
                    }
                    else
                    {
                        result.Add(basic);
                    }
                }
                else
                {
                    result.Add(basic);
                }
            });
            return result;
        }

        public static OfferShopItem GetPreferedOfferPack(string preferedPackId)
        {
            // A missing id and an unavailable product both fall back to a random pack.
            var item = GetOfferPack(preferedPackId);

            var shop = Backend.SharedLogic.GetModule<ShopModule>();
            if (item == null || !shop.CheckProductAvalable(item.PackId))
            {
                return GetRandomOfferPack();
            }

            return item;
        }

        public static OfferShopItem GetOfferPack(string packId)
        {
            var available = Instance.RetrieveAvailablePacks();
            // Covers both an uninitialized backend, which gives null, and an empty pack list.
            if (available.IsNullOrEmpty())
            {
                return null;
            }
            
            return available.Find(x => x.PackId == packId);
        }
        
        public static OfferShopItem GetRandomOfferPack()
        {
            var available = GetNotOwnedOfferPacks();
            if (available.IsNullOrEmpty())
            {
                return null;
            }

            // Random.Range with ints excludes the upper bound, so each index from 0 to Count - 1
            // is equally likely.
            int index = UnityEngine.Random.Range(0, available.Count);
            return available[index];
        }

        public static List<OfferShopItem> GetNotOwnedOfferPacks()
        {
            var shop = Backend.SharedLogic.GetModule<ShopModule>();
            // Keeps only packs whose product the shop module reports available.
            return Instance.RetrieveAvailablePacks().Where(a => shop.CheckProductAvalable(a.PackId)).ToList();
        }
    }

    [System.Serializable]
    public class OfferShopItem
    {
        [Header("Settings")] 
        public string PackId;
        public string Tag;
        public int BaseItemPrice;
        public float Sale;
        public int PreviewIndex;

        public ShopProductDef ProductDef
        {
            get
            {
                return DefinitionsContainer.Instance.Defs.ShopProductDefDict[PackId];
            }
        }

        public List<ShopProductItemDef> ProductContent
        {
            get
            {
                return Backend.SharedLogic.GetModule<ShopModule>().ShopProductContent[PackId];
            }
        }
    }
}
