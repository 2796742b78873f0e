/*
 * Holds a shop's basic packs and optional replacement packs and builds the list of packs to show.
 * A replacement's ReplacementPackId names the basic pack it stands in for. RetrieveAvailablePacks
 * returns one entry per basic pack, in order: the replacement while the shop module reports its
 * product available, otherwise the basic pack. It returns null until the backend is initialized.
 */
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using Tools;
using UnityEngine;

namespace Menu.Config
{
    public class HardShopConfig : SingletonScriptableObject<HardShopConfig>
    {
        public List<HardShopItem> BasicPacks;
        
        public List<HardShopItem> ReplacementPacks;
        
        private Dictionary<string, HardShopItem> _ReplacementPackMapping;

        public Dictionary<string, HardShopItem> ReplacementPackMapping
        {
            get
            {
                // Built once on first access, so later changes to ReplacementPacks are not seen;
                // Add throws if two replacements share a ReplacementPackId.
                if (_ReplacementPackMapping == null)
                {
                    _ReplacementPackMapping = new Dictionary<string, HardShopItem>();
                    ReplacementPacks.ForEach(a =>
                    {
                        // Keyed by the basic PackId being replaced, which is how
                        // RetrieveAvailablePacks finds it.
                        _ReplacementPackMapping.Add(a.ReplacementPackId, a);
                    });
                }
                return _ReplacementPackMapping;
            } 
        }

        public List<HardShopItem> RetrieveAvailablePacks()
        {
            if (!Backend.Initialized)
            {
                return null;
            }
            List<HardShopItem> result = new List<HardShopItem>();
            BasicPacks.ForEach(basic =>
            {
                if (ReplacementPackMapping.ContainsKey(basic.PackId))
                {
                    var shopModule = Backend.SharedLogic.GetModule<ShopModule>();
                    var replacement = ReplacementPackMapping[basic.PackId];
                    // Example: basic pack A mapped to replacement B yields B while the shop
                    // reports B available, and A once it does not.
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
    public class HardShopItem
    {
        [Header("Settings")] 
        public string PackId;
        public string Tag;
        public int BaseItemPrice;
        public int PreviewIndex;

        [Header("Replacement")]
        public string ReplacementPackId;

        /// <summary>
        /// Definition and contents are looked up by PackId on every read.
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
