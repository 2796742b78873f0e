/*
 * Counts the chests a player owns, per chest id, and turns them into loot. PurchaseChest charges
 * the chest's soft and hard price through CurrencyModule and adds one to its count. OpenChest
 * removes one and asks LootModule for LootItemCount items from the chest's loot pool. Ids missing
 * from _ChestDict are rejected before any currency moves or any count changes.
 */
using System.Collections.Generic;
using DraviBex.SharedLogicBase;
using S;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePack.MessagePackObject(keyAsPropertyName:false)]
    public class ChestModuleState
    {
        [MessagePack.Key(0)]
        public Dictionary<string, int> OwnedChests;
    }

    [System.Serializable]
    public class ChestDef
    {
        public string Id;
        public string LootPoolId;
        public int LootItemCount;
        public int PriceSoft;
        public int PriceHard;
        public string Name;
        public string Description;
    }

    public class ChestModule : SharedLogicModule<ChestModuleState>
    {
        [Dependency]
        [DraviBex.Serialization.GooglePageRef("Chests")]
        private List<ChestDef> _ChestDefs;

        [Dependency]
        private Dictionary<string, ChestDef> _ChestDict;
        [Dependency]
        private LootModule _LootModule;
        [Dependency]
        private CurrencyModule _CurrencyModule;

        public ChestModule() { }

        public override void MakeDefaultState()
        {
            State = new ChestModuleState { OwnedChests = new Dictionary<string, int>() };
        }

        /// <summary>
        /// Returns false for an unknown id or when the price cannot be paid, in which case nothing
        /// is charged; returns true once the payment is made and the chest is added.
        /// </summary>
        [SharedCommand]
        internal bool PurchaseChest(string chestId)
        {
            if (!_ChestDict.ContainsKey(chestId))
                return false;

            ChestDef chestDef = _ChestDict[chestId];
            if (_CurrencyModule.PurchaseItem(chestDef.PriceSoft, chestDef.PriceHard)) 
            {
                AddChest(chestId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null for an unknown id or when no chest of that id is owned. The generated items
        /// are only returned to the caller; they are not stored or transferred by this method.
        /// </summary>
        [SharedCommand]
        internal List<InventoryItemData> OpenChest(string chestId)
        {
            if (!_ChestDict.ContainsKey(chestId))
                return null;

            ChestDef chestDef = _ChestDict[chestId];

            if (ExtractChest(chestId)) 
            {
                return _LootModule.GenerateLoot(chestDef.LootPoolId, chestDef.LootItemCount, true);
            }
            return null;
        }

        /// <summary>
        /// Adds a chest without charging; unknown ids are ignored, so counts exist only for defined
        /// chests.
        /// </summary>
        internal void AddChest(string chestId)
        {
            if (!_ChestDict.ContainsKey(chestId))
                return;

            if (State.OwnedChests.ContainsKey(chestId))
                State.OwnedChests[chestId]++;
            else
                State.OwnedChests[chestId] = 1;
        }

        /// <summary>
        /// Decrements only while the count is positive; an opened-out chest stays in the dictionary
        /// with a count of 0.
        /// </summary>
        bool ExtractChest(string chestId)
        {
            if (!State.OwnedChests.ContainsKey(chestId))
                return false;
            if (State.OwnedChests[chestId] <= 0)
                return false;
            
            State.OwnedChests[chestId]--;
            return true;
        }
    }
}

namespace S
{
    /// <summary>
    /// Payload of the PurchaseChest command; key 1 carries the chest id.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class ChestModule_PurchaseChest
    {
        [MessagePack.Key(1)]
        public string chestId { get; set; }
    }

    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class ChestModule_OpenChest
    {
        [MessagePack.Key(1)]
        public string chestId { get; set; }
    }
}
