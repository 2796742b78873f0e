/*
 * Turns a battle result into pending rewards and later pays them out. CalculateBattleReward scores
 * the battle as a quality fraction using the first RewardSettingsDef row. It then scales the
 * tier's BattleRewardDef maxima by that fraction into a regular list, a premium list and a loot
 * list, all kept in state. TransferBattleReward picks the premium or the regular list by
 * AccountInfoModule.PremiumAccountActive, hands each entry and each loot item to InventoryModule,
 * then empties all three lists. The calculation must run before the transfer; a transfer with
 * nothing calculated moves nothing.
 */
using System.Collections.Generic;
using CommonProtocol;
using DraviBex.SharedLogicBase;
using S;
using UnityDI;

using RewardType = System.String;

namespace DraviBex.SharedLogic.Modules
{
    /// <summary>
    /// Holds the most recent calculation until it is transferred; all three lists are null in a
    /// default state.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class BattleRewardModuleState
    {
        [MessagePack.Key(0)]
        public List<InventoryItemData> LastBattleReward;
        [MessagePack.Key(1)]
        public List<InventoryItemData> LastBattleRewardPremium;
        [MessagePack.Key(2)]
        public List<InventoryItemData> LastBattleLoot;
    }

    [System.Serializable]
    public class RewardSettingsDef
    {
        public string Id;

        public int AchivmentMaxQuality;

        public int TurretHitCost;
        public int TorpedoHitCost;
        public int RocketHitCost;
        public int KillsCost;
        public int CapturePointsCost;
        public int HelpCapturePointsCost;

        public int MinPercent;
        public int WinPercent;
        public int MaxAchivmentPercent;
        public int MaxDamagePercent;
    }

    [System.Serializable]
    public class BattleRewardDef
    {
        public string Id;
        public int SoftMax;
        public int HardMax;
        public int ExperienceMax;
        public string LoolPoolId;
        public int LootCountMax;
    }

    public class BattleRewardModule : SharedLogicModule<BattleRewardModuleState>
    {
        [UnityDI.Dependency]
        [DraviBex.Serialization.GooglePageRef("RewardSettings")]
        private List<RewardSettingsDef> _RewardSettingsDefs;

        [UnityDI.Dependency]
        [DraviBex.Serialization.GooglePageRef("BattleRewards")]
        private List<BattleRewardDef> _BattleRewardDefs;

        [Dependency]
        private Dictionary<RewardType, BattleRewardDef> _BattleRewardsForTiers;
        [Dependency]
        private LootModule _LootModule;
        [Dependency]
        private CaptainModule _CaptainModule;
        [Dependency]
        private CurrencyModule _CurrencyModule;
        [Dependency]
        private InventoryModule _InventoryModule;
        [Dependency]
        private AccountInfoModule _AccountInfoModule;

        /// <summary>
        /// Premium soft currency and experience are three times the regular amounts; hard currency
        /// appears only in the premium list and is not multiplied.
        /// </summary>
        public const decimal PremiumMultiplier = 3.0m;

        /// <summary>
        /// Both constants are equal, so the damage term reduces to the clamped damage fraction
        /// times the damage percent.
        /// </summary>
        public const decimal DamageMax = 600.0m;
        public const decimal DamageMaxUnnormalized = 600.0m;

        public BattleRewardModule() { }

        /// <summary>
        /// These getters return clones, so a caller that changes the returned list does not change
        /// the stored reward.
        /// </summary>
        public List<InventoryItemData> LastBattleReward => CloneMessagePackObject(State.LastBattleReward);
        public List<InventoryItemData> LastBattleRewardPremium => CloneMessagePackObject(State.LastBattleRewardPremium);
        public List<InventoryItemData> LastBattleLoot => CloneMessagePackObject(State.LastBattleLoot);

        /// <summary>
        /// Reset to default state
        /// </summary>
        public override void MakeDefaultState()
        {
            State = new BattleRewardModuleState();
        }

        /// <summary>
        /// Settings percents are stored in thousandths. With Min 100, Win 300, MaxDamage 300 and
        /// MaxAchivment 300, a win at half damage with achievement points at the cap scores 0.1 +
        /// 0.3 + 0.15 + 0.3 = 0.85.
        /// </summary>
        decimal CalculateRewardQuality(BattleResultData battleResult)
        {
            var RewardSettingsDef = _RewardSettingsDefs[0];
            decimal rewardQuality = 0.0m;

            decimal minPercent = RewardSettingsDef.MinPercent / 1000.0m;
            decimal winPercent = RewardSettingsDef.WinPercent / 1000.0m;
            decimal achivmentMaxPercent = RewardSettingsDef.MaxAchivmentPercent / 1000.0m;
            decimal damageMaxPercent = RewardSettingsDef.MaxDamagePercent / 1000.0m;

            rewardQuality += minPercent;
            rewardQuality += battleResult.HasWin ? winPercent : 0.0m;
            rewardQuality += battleResult.EnemyDamageClamp01 * DamageMax / DamageMaxUnnormalized * damageMaxPercent;

            // Each achievement count is weighted by its cost from settings; for example, 2 kills
            // at KillsCost 10 plus 5 turret hits at cost 2 give 30 points.
            decimal totalAchivmentCount = (decimal)(battleResult.Kills * RewardSettingsDef.KillsCost + battleResult.TurretHits * RewardSettingsDef.TurretHitCost + battleResult.TorpedoHits * RewardSettingsDef.TorpedoHitCost + battleResult.RocketHits * RewardSettingsDef.RocketHitCost + battleResult.CapturePoints * RewardSettingsDef.CapturePointsCost + battleResult.HelpCapturePoints * RewardSettingsDef.HelpCapturePointsCost);
            decimal maxAchivmentPoint = (decimal)RewardSettingsDef.AchivmentMaxQuality;

            // Points above AchivmentMaxQuality are capped, so this term never exceeds the
            // achievement percent: 30 points against a cap of 60 adds half of it.
            rewardQuality += (totalAchivmentCount >= maxAchivmentPoint ? maxAchivmentPoint : totalAchivmentCount) / maxAchivmentPoint * achivmentMaxPercent;

            return rewardQuality;
        }

        /// <summary>
        /// When the tier has no definition nothing is written, so the lists from an earlier
        /// calculation stay in place.
        /// </summary>
        void CalculateReward(decimal rewardQuality, int tier)
        {
            BattleRewardDef battleRewardDef = null;
            
            if (_BattleRewardsForTiers.TryGetValue(tier.ToString(), out battleRewardDef) && battleRewardDef != null)
            {
                // Casting to int truncates: quality 0.85 with SoftMax 1000 gives 850 soft, and the
                // premium soft is 0.85 × 1000 × 3 = 2550.
                var softMax = (int)(rewardQuality * battleRewardDef.SoftMax);
                var experienceMax = (int)(rewardQuality * battleRewardDef.ExperienceMax);

                var premiumSoft = (int)(rewardQuality * battleRewardDef.SoftMax * PremiumMultiplier);
                var premiumHard = (int)(rewardQuality * battleRewardDef.HardMax);
                var premiumExperienceMax = (int)(rewardQuality * battleRewardDef.ExperienceMax * PremiumMultiplier);

                var RewardSettingsDef = _RewardSettingsDefs[0];
                decimal fixedMinPercent = RewardSettingsDef.MinPercent / 1000.0m;
                // Below the minimum share no loot is given; otherwise the count rounds up and is
                // capped at LootCountMax, since quality can exceed 1. For example, 0.85 × 4 = 3.4
                // rounds up to 4.
                decimal fixedRewardQuality = rewardQuality >= fixedMinPercent ? rewardQuality : 0.0m;

                int lootCountMax = (int)System.Math.Ceiling(fixedRewardQuality * battleRewardDef.LootCountMax);
                lootCountMax = System.Math.Min(lootCountMax, battleRewardDef.LootCountMax);

                // The lists are replaced rather than appended, so a second calculation overwrites
                // any reward not yet transferred.
                State.LastBattleReward = new List<InventoryItemData>();
                State.LastBattleReward.Add(new InventoryItemData { ItemId = "experience", Count = experienceMax });
                State.LastBattleReward.Add(new InventoryItemData { ItemId = "currency_soft", Count = softMax });

                State.LastBattleRewardPremium = new List<InventoryItemData>();
                State.LastBattleRewardPremium.Add(new InventoryItemData { ItemId = "experience", Count = premiumExperienceMax });
                State.LastBattleRewardPremium.Add(new InventoryItemData { ItemId = "currency_soft", Count = premiumSoft });
                State.LastBattleRewardPremium.Add(new InventoryItemData { ItemId = "currency_hard", Count = premiumHard });

                State.LastBattleLoot = _LootModule.GenerateLoot(battleRewardDef.LoolPoolId, lootCountMax, false);
            }
        }

        /// <summary>
        /// A null result returns 0 quality and leaves the state untouched.
        /// </summary>
        [SharedCommand]
        internal decimal CalculateBattleReward(BattleResultData battleResult)
        {
            decimal rewardQuality = 0.0m; 

            if (battleResult != null)
            {
                rewardQuality = CalculateRewardQuality(battleResult);
                CalculateReward(rewardQuality, battleResult.Tier);
            }

            return rewardQuality;
        }

        [SharedCommand]
        internal void TransferBattleReward()
        {
            // Only one list is paid out: a premium account receives the premium list instead of
            // the regular one, not in addition to it.
            List<InventoryItemData> reward = _AccountInfoModule.PremiumAccountActive ? State.LastBattleRewardPremium : State.LastBattleReward;

            reward?.ForEach(a => _InventoryModule.TransferReward(a));
            // Loot is read through the cloning getter. The state lists are then cleared rather
            // than set to null, so a repeated transfer finds empty lists and pays nothing twice.
            LastBattleLoot?.ForEach(a => _InventoryModule.TransferReward(a));

            State.LastBattleLoot?.Clear();
            State.LastBattleReward?.Clear();
            State.LastBattleRewardPremium?.Clear();
        }
    }
}

namespace S
{
    /// <summary>
    /// Payload of the CalculateBattleReward command; key 1 carries the battle result.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class BattleRewardModule_CalculateBattleReward
    {
        [MessagePack.Key(1)]
        public CommonProtocol.BattleResultData battleResult { get; set; }
    }

    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class BattleRewardModule_TransferBattleReward
    {
    }
}
