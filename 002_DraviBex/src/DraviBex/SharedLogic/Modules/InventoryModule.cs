using System.Collections.Generic;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class InventoryModuleState
    {
        // Count of each stored item (blueprints and the like) by item id.
        [MessagePack.Key(0)]
        public Dictionary<string, int> Items;
    }

    /// <summary>
    /// An amount of one item: a reward, a loot draw or a product line.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class InventoryItemData
    {
        [MessagePack.Key(0)]
        public string ItemId { get; set; }
        [MessagePack.Key(1)]
        public int Count { get; set; }
    }

    /// <summary>
    /// Kind of an item. The definitions, the reward window and the daily bonus calendar each name
    /// the kinds their own way, so the names of one kind are aliases of one value. The
    /// definitions' name comes first, as ToString() gives it and the reward views' child objects
    /// are named by it.
    /// </summary>
    public enum ItemType
    {
        // Hard currency
        Currency,
        Ducat = Currency,

        // Soft currency
        CurrencySoft,
        Hardware = CurrencySoft,
        Equip = CurrencySoft,

        // Captain's experience
        AddXp,
        Energy = AddXp,

        // Days of premium account
        Premium,
        Squad = Premium,
        Modificator = Premium,

        Blueprint,
        WeaponShards = Blueprint,
        Material = Blueprint,

        Chest,
        Loot = Chest,
        GarageCard = Chest,

        Ship,
    }

    [System.Serializable]
    public class ItemDef
    {
        public string Id;
        public ItemType ItemType;
    }

    public class InventoryModule : SharedLogicModule<InventoryModuleState>
    {
        // Ids that the battle rewards and the shop packs use as they are, with or without an
        // ItemDef.
        private const string SoftCurrencyId = "currency_soft";
        private const string HardCurrencyId = "currency_hard";
        private const string ExperienceId = "experience";
        private const string PremiumAccountId = "premium_account";

        [Dependency]
        private ShipModule _ShipModule;
        [Dependency]
        private CaptainModule _CaptainModule;
        [Dependency]
        private ChestModule _ChestModule;
        [Dependency]
        private CurrencyModule _CurrencyModule;
        [Dependency]
        private AccountInfoModule _AccountInfoModule;
        [Dependency]
        private Dictionary<string, ItemDef> _ItemDict;

        public ScheduledAction OnInventoryChanged;

        public InventoryModule()
        {
            OnInventoryChanged = new ScheduledAction(ScheduledActionCaller);
        }

        public override void MakeDefaultState()
        {
            State = new InventoryModuleState { Items = new Dictionary<string, int>() };
        }

        public int GetItemCount(string itemId)
        {
            int count;
            State.Items.TryGetValue(itemId, out count);
            return count;
        }

        internal bool RemoveItem(string itemId, int count)
        {
            var itemCount = GetItemCount(itemId);
            if (count < 0 || itemCount < count)
                return false;

            // Parts bought without blueprints ask for none; that succeeds and changes nothing.
            if (count == 0)
                return true;

            State.Items[itemId] = itemCount - count;
            OnInventoryChanged.Schedule();
            return true;
        }

        /// <summary>
        /// Grants a reward. Currency, experience, premium days, ships and chests go to their
        /// modules; any other item is stored here by id.
        /// </summary>
        internal void TransferReward(InventoryItemData reward)
        {
            switch (reward.ItemId)
            {
                case SoftCurrencyId:
                    _CurrencyModule.AddSoft(reward.Count);
                    return;
                case HardCurrencyId:
                    _CurrencyModule.AddHard(reward.Count);
                    return;
                case ExperienceId:
                    _CaptainModule.AddExperience(reward.Count);
                    return;
                case PremiumAccountId:
                    _AccountInfoModule.AddPremiumAccountDays(reward.Count);
                    return;
            }

            ItemDef itemDef;
            if (_ItemDict.TryGetValue(reward.ItemId, out itemDef))
            {
                switch (itemDef.ItemType)
                {
                    case ItemType.CurrencySoft:
                        _CurrencyModule.AddSoft(reward.Count);
                        return;
                    case ItemType.AddXp:
                        _CaptainModule.AddExperience(reward.Count);
                        return;
                    case ItemType.Premium:
                        // The count is the number of days, as the premium reward views show it.
                        _AccountInfoModule.AddPremiumAccountDays(reward.Count);
                        return;
                    case ItemType.Ship:
                        // A ship is owned once, whatever the count.
                        _ShipModule.TransferShip(reward.ItemId);
                        return;
                    case ItemType.Chest:
                        for (var i = 0; i < reward.Count; i++)
                            _ChestModule.AddChest(reward.ItemId);
                        return;
                }
            }

            if (reward.Count <= 0)
                return;

            State.Items[reward.ItemId] = GetItemCount(reward.ItemId) + reward.Count;
            OnInventoryChanged.Schedule();
        }
    }
}
