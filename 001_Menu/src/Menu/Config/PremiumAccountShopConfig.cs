/*
 * Holds the premium account shop's basic and replacement packs and works out which to show. Each
 * replacement is keyed by its ReplacementPackId, the PackId of the basic pack it can stand in for.
 * RetrieveAvailablePacks walks the basic packs in order and adds one item for each: the
 * replacement when one is mapped and the shop module reports it available, otherwise the basic
 * pack. Before the backend is initialized it returns null.
 */
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using Tools;
using UnityEngine;

namespace Menu.Config
{
    public class PremiumAccountShopConfig : SingletonScriptableObject<PremiumAccountShopConfig>
    {
        public List<PremiumAccountShopItem> BasicPacks;
        public List<PremiumAccountShopItem> ReplacementPacks;
        
        private Dictionary<string, PremiumAccountShopItem> _ReplacementPackMapping;

        public Dictionary<string, PremiumAccountShopItem> ReplacementPackMapping
        {
            get
            {
                // Filled once on first use; later edits to ReplacementPacks are not picked up, and
                // a duplicate ReplacementPackId makes Add throw.
                if (_ReplacementPackMapping == null)
                {
                    _ReplacementPackMapping = new Dictionary<string, PremiumAccountShopItem>();
                    ReplacementPacks.ForEach(a =>
                    {
                        _ReplacementPackMapping.Add(a.ReplacementPackId, a);
                    });
                }
                return _ReplacementPackMapping;
            } 
        }

        public List<PremiumAccountShopItem> RetrieveAvailablePacks()
        {
            if (!Backend.Initialized)
            {
                return null;
            }
            List<PremiumAccountShopItem> result = new List<PremiumAccountShopItem>();
            BasicPacks.ForEach(basic =>
            {
                if (ReplacementPackMapping.ContainsKey(basic.PackId))
                {
                    var shopModule = Backend.SharedLogic.GetModule<ShopModule>();
                    var replacement = ReplacementPackMapping[basic.PackId];
                    // An unavailable replacement falls back to the basic pack, so the result
                    // always has as many items as BasicPacks.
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
    }

    [System.Serializable]
    public class PremiumAccountShopItem
    {
        [Header("Settings")] 
        public string PackId;
        public string Tag;
        public int BaseItemPrice;
        public int PreviewIndex;

        [Header("Replacement")]
        public string ReplacementPackId;

        /// <summary>
        /// Both lookups use PackId on every read.
        /// </summary>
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
