using System.Collections.Generic;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class LootModuleState
    {
    }

    /// <summary>
    /// One possible draw of a loot pool: Count of ItemId, drawn with the chance Weight / (sum of
    /// the pool's weights).
    /// </summary>
    [System.Serializable]
    public class LootPoolItemDef
    {
        public string LootPoolId;
        public string ItemId;
        public int Count;
        public float Weight;
    }

    public class LootModule : SharedLogicModule<LootModuleState>
    {
        [Dependency]
        [DraviBex.Serialization.GooglePageRef("LootPoolItems")]
        private List<LootPoolItemDef> _LootPoolItemDefs;

        [Dependency]
        private DWRandomModule _RandomModule;
        [Dependency]
        private InventoryModule _InventoryModule;

        public LootModule() { }

        public override void MakeDefaultState()
        {
            State = new LootModuleState();
        }

        /// <summary>
        /// Draws count items from the pool, each on its own, so one item can come more than once.
        /// With transfer the loot is granted at once (chests); otherwise the caller keeps it to
        /// grant later (battle rewards).
        /// </summary>
        internal List<InventoryItemData> GenerateLoot(string lootPoolId, int count, bool transfer)
        {
            var loot = new List<InventoryItemData>();
            var pool = _LootPoolItemDefs.FindAll(a => a.LootPoolId == lootPoolId);
            if (pool.Count == 0)
                return loot;

            for (var i = 0; i < count; i++)
            {
                var itemDef = _RandomModule.ChooseByRandom(pool, a => a.Weight);
                loot.Add(new InventoryItemData { ItemId = itemDef.ItemId, Count = itemDef.Count });
            }

            if (transfer)
                loot.ForEach(a => _InventoryModule.TransferReward(a));

            return loot;
        }
    }
}
