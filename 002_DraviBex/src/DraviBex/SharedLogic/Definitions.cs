/*
 * Holds the game's definition tables: each public list is tagged with a GooglePageRef page name,
 * and twelve of them also have a string-keyed dictionary for lookup by Id. The lists carry the
 * data, and only OnAfterDeserialize fills the dictionaries, clearing each one and re-adding every
 * list entry under its Id. Until that method runs after the lists are loaded, every dictionary is
 * empty, and after a list changes its dictionary stays stale until the method runs again.
 */
using SharedLogicBase.Sources;
using DraviBex.SharedLogic.Modules;
using System;
using System.Collections.Generic;
using DraviBex.Serialization;

namespace DraviBex.SharedLogic {

    /// <summary>
    /// Every field starts as an empty collection, so a fresh instance has no definitions rather
    /// than null lists.
    /// </summary>
    [Serializable]
    public class Definitions : IGameDefinitions {

        /// <summary>
        /// This list, like LevelUpRewardDefs, GraphLinkDefs, the two DailyBonus lists,
        /// LootPoolItemDefs and ShopProductItemDefs, gets no dictionary here and is read only by
        /// iterating.
        /// </summary>
        [GooglePageRef("NicknameSources")]
        public List<NickGenerationDef> NickGenerationDefs = new List<NickGenerationDef>();

        [GooglePageRef("BotNames")]
        public List<BotNameDef> BotNameDefs = new List<BotNameDef>();

        [GooglePageRef("RewardSettings")]
        public List<RewardSettingsDef> RewardSettingsDefs = new List<RewardSettingsDef>();
        /// <summary>
        /// This dictionary carries no GooglePageRef; its contents come only from RewardSettingsDefs
        /// when OnAfterDeserialize runs.
        /// </summary>
        public Dictionary<string, RewardSettingsDef> RewardSettingsDefDict = new Dictionary<string, RewardSettingsDef>();

        [GooglePageRef("BattleRewards")]
        public List<BattleRewardDef> BattleRewardDefs = new List<BattleRewardDef>();
        public Dictionary<string, BattleRewardDef> BattleRewardDefDict = new Dictionary<string, BattleRewardDef>();

        [GooglePageRef("LevelUpRewards")]
        public List<LevelUpRewardDef> LevelUpRewardDefs = new List<LevelUpRewardDef>();

        [GooglePageRef("CaptainSkills")]
        public List<CaptainSkillDef> CaptainSkillDefs = new List<CaptainSkillDef>();
        public Dictionary<string, CaptainSkillDef> CaptainSkillDefDict = new Dictionary<string, CaptainSkillDef>();

        [GooglePageRef("GraphLinks")]
        public List<GraphLinkDef> GraphLinkDefs = new List<GraphLinkDef>();

        [GooglePageRef("Buffs")]
        public List<BuffDef> BuffDefs = new List<BuffDef>();
        public Dictionary<string, BuffDef> BuffDefDict = new Dictionary<string, BuffDef>();

        [GooglePageRef("Chests")]
        public List<ChestDef> ChestDefs = new List<ChestDef>();
        public Dictionary<string, ChestDef> ChestDefDict = new Dictionary<string, ChestDef>();

        [GooglePageRef("DailyBonusRewards")]
        public List<DailyBonusRewardDef> DailyBonusRewardDefs = new List<DailyBonusRewardDef>();

        [GooglePageRef("DailyBonusPools")]
        public List<DailyBonusPoolDef> DailyBonusPoolDefs = new List<DailyBonusPoolDef>();

        [GooglePageRef("Items")]
        public List<ItemDef> ItemDefs = new List<ItemDef>();
        public Dictionary<string, ItemDef> ItemDefDict = new Dictionary<string, ItemDef>();

        [GooglePageRef("LootPoolItems")]
        public List<LootPoolItemDef> LootPoolItemDefs = new List<LootPoolItemDef>();

        [GooglePageRef("Ships")]
        public List<ShipDef> ShipDefs = new List<ShipDef>();
        public Dictionary<string, ShipDef> ShipDefDict = new Dictionary<string, ShipDef>();

        [GooglePageRef("ShipParts")]
        public List<ShipPartDef> ShipPartDefs = new List<ShipPartDef>();
        public Dictionary<string, ShipPartDef> ShipPartDefDict = new Dictionary<string, ShipPartDef>();

        [GooglePageRef("ShipWeapons")]
        public List<ShipWeaponDef> ShipWeaponDefs = new List<ShipWeaponDef>();
        /// <summary>
        /// ShipWeaponDefDict is filled from ShipWeaponDefs only when OnAfterDeserialize runs.
        /// </summary>
        public Dictionary<string, ShipWeaponDef> ShipWeaponDefDict = new Dictionary<string, ShipWeaponDef>();

        [GooglePageRef("Blueprints")]
        public List<BlueprintDef> BlueprintDefs = new List<BlueprintDef>();
        public Dictionary<string, BlueprintDef> BlueprintDefDict = new Dictionary<string, BlueprintDef>();

        [GooglePageRef("CurrencyCodes")]
        public List<CurrencyCodeDef> CurrencyCodeDefs = new List<CurrencyCodeDef>();
        public Dictionary<string, CurrencyCodeDef> CurrencyCodeDefDict = new Dictionary<string, CurrencyCodeDef>();

        [GooglePageRef("ShopProducts")]
        public List<ShopProductDef> ShopProductDefs = new List<ShopProductDef>();
        public Dictionary<string, ShopProductDef> ShopProductDefDict = new Dictionary<string, ShopProductDef>();

        [GooglePageRef("ShopProductItems")]
        public List<ShopProductItemDef> ShopProductItemDefs = new List<ShopProductItemDef>();

        /// <summary>
        /// Rebuilds the twelve dictionaries in a fixed order, one list at a time, using the same
        /// clear-then-add loop for each. Dictionary.Add throws on a duplicate or null Id, so Ids
        /// within a list must be unique and non-null, and the exception stops the method at that
        /// point. Example: a duplicate in ChestDefs leaves the RewardSettings through Buff
        /// dictionaries rebuilt, ChestDefDict holding only the entries before the duplicate, and
        /// the Item through ShopProduct dictionaries still holding their previous contents.
        /// </summary>
        public void OnAfterDeserialize() {
            // Clearing first lets the method run more than once; without it, the second run would
            // throw on the first Id already present.
            RewardSettingsDefDict.Clear();
            for (var i = 0; i < RewardSettingsDefs.Count; ++i) {
                var commonDef = RewardSettingsDefs[i];
                // The entry's Id is the key. For two entries with Ids a and b, the dictionary ends
                // up with keys a and b mapped to those entries, added in list order.
                RewardSettingsDefDict.Add(commonDef.Id, commonDef);
            }

            BattleRewardDefDict.Clear();
            for (var i = 0; i < BattleRewardDefs.Count; ++i) {
                var commonDef = BattleRewardDefs[i];
                BattleRewardDefDict.Add(commonDef.Id, commonDef);
            }

            CaptainSkillDefDict.Clear();
            for (var i = 0; i < CaptainSkillDefs.Count; ++i) {
                var commonDef = CaptainSkillDefs[i];
                CaptainSkillDefDict.Add(commonDef.Id, commonDef);
            }

            BuffDefDict.Clear();
            for (var i = 0; i < BuffDefs.Count; ++i) {
                var commonDef = BuffDefs[i];
                BuffDefDict.Add(commonDef.Id, commonDef);
            }

            ChestDefDict.Clear();
            for (var i = 0; i < ChestDefs.Count; ++i) {
                var commonDef = ChestDefs[i];
                ChestDefDict.Add(commonDef.Id, commonDef);
            }

            ItemDefDict.Clear();
            for (var i = 0; i < ItemDefs.Count; ++i) {
                var commonDef = ItemDefs[i];
                ItemDefDict.Add(commonDef.Id, commonDef);
            }

            // Each table has its own dictionary, so the same Id may appear in ShipDefs and in
            // ShipPartDefs without conflict.
            ShipDefDict.Clear();
            for (var i = 0; i < ShipDefs.Count; ++i) {
                var commonDef = ShipDefs[i];
                ShipDefDict.Add(commonDef.Id, commonDef);
            }

            ShipPartDefDict.Clear();
            for (var i = 0; i < ShipPartDefs.Count; ++i) {
                var commonDef = ShipPartDefs[i];
                ShipPartDefDict.Add(commonDef.Id, commonDef);
            }

            ShipWeaponDefDict.Clear();
            for (var i = 0; i < ShipWeaponDefs.Count; ++i) {
                var commonDef = ShipWeaponDefs[i];
                ShipWeaponDefDict.Add(commonDef.Id, commonDef);
            }

            BlueprintDefDict.Clear();
            for (var i = 0; i < BlueprintDefs.Count; ++i) {
                var commonDef = BlueprintDefs[i];
                BlueprintDefDict.Add(commonDef.Id, commonDef);
            }

            CurrencyCodeDefDict.Clear();
            for (var i = 0; i < CurrencyCodeDefs.Count; ++i) {
                var commonDef = CurrencyCodeDefs[i];
                CurrencyCodeDefDict.Add(commonDef.Id, commonDef);
            }

            // This is the last block; once it finishes, all twelve dictionaries match their lists.
            ShopProductDefDict.Clear();
            for (var i = 0; i < ShopProductDefs.Count; ++i) {
                var commonDef = ShopProductDefs[i];
                ShopProductDefDict.Add(commonDef.Id, commonDef);
            }

        }
    }
}
