/*
 * Holds the soft shop's basic and replacement packs and decides which pack appears in each slot. A
 * replacement pack is stored under its ReplacementPackId, which must equal the PackId of the basic
 * pack it replaces. RetrieveAvailablePacks gives one item per basic pack, keeping their order, and
 * prefers the replacement while the shop module reports it available. It returns null until the
 * backend is initialized.
 */
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using Tools;
using UnityEngine;

namespace Menu.Config
{
    public class SoftShopConfig : SingletonScriptableObject<SoftShopConfig>
    {
        public List<SoftShopItem> BasicPacks;
        public List<SoftShopItem> ReplacementPacks;
        
        private Dictionary<string, SoftShopItem> _ReplacementPackMapping;

        public Dictionary<string, SoftShopItem> ReplacementPackMapping
        {
            get
            {
                // Built on first access only, so later changes to ReplacementPacks are ignored;
                // two replacements with the same ReplacementPackId make Add throw.
                if (_ReplacementPackMapping == null)
                {
                    _ReplacementPackMapping = new Dictionary<string, SoftShopItem>();
                    ReplacementPacks.ForEach(a =>
                    {
                        _ReplacementPackMapping.Add(a.ReplacementPackId, a);
                    });
                }
                return _ReplacementPackMapping;
            } 
        }

        public List<SoftShopItem> RetrieveAvailablePacks()
        {
            if (!Backend.Initialized)
            {
                return null;
            }
            List<SoftShopItem> result = new List<SoftShopItem>();
            BasicPacks.ForEach(basic =>
            {
                if (ReplacementPackMapping.ContainsKey(basic.PackId))
                {
                    var shopModule = Backend.SharedLogic.GetModule<ShopModule>();
                    var replacement = ReplacementPackMapping[basic.PackId];
                    // Example: basic pack A with replacement B gives B while B is available and A
                    // afterwards.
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
    public class SoftShopItem
    {
        [Header("Settings")] 
        public string PackId;
        public string Tag;
        public int BaseItemPrice;
        public int PreviewIndex;

        [Header("Replacement")]
        public string ReplacementPackId;

        /// <summary>
        /// Resolved by PackId each time it is read.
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
