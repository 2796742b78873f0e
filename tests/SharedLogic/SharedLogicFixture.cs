/*
 * Supplies the tests with a new profile, small definitions, and a SharedLogicCore registered in
 * the DI container. NewProfile and Register both build on Defs, so a test that passes its own
 * Definitions must pass the same ones to both. Register can be called more than once; each call
 * builds a new core from the profile's current state and registers it as the container's
 * ISharedLogic.
 */
using System;
using System.Collections.Generic;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using UnityDI;
using Xunit;

namespace Tests.SharedLogic
{
    /// <summary>
    /// Builds a SharedLogicCore over a profile and small definitions, registered as the client's
    /// ISharedLogic in the container, beside the CommandProcessor registered as Backend does.
    /// </summary>
    public static class SharedLogicFixture
    {
        public static S.UserProfile NewProfile()
        {
            // The default state comes from the same definitions the tests use: ship_a, two slots,
            // 5000 soft and 150 hard. A new Guid gives each profile its own id.
            return DefaultState.CreateDefaultState(Defs(), Guid.NewGuid());
        }

        public static SharedLogicCore Register(S.UserProfile profile, Definitions defs = null)
        {
            // With no definitions given, a fresh set is built, which matches Defs() in content but
            // not by reference.
            var core = new SharedLogicCore(profile, defs ?? Defs());
            // CommandProcessor resolves the ISharedLogic registered on the next line to run each
            // command.
            ContainerHolder.Container.RegisterUnitySingleton<CommandProcessor>();
            ContainerHolder.Container.RegisterInstance<ISharedLogic>(core);
            return core;
        }

        /// <summary>
        /// ship_a is the default ship; ship_b and ship_c cost 1000 soft, ship_big more than the
        /// 5000 a player starts with. Each ship has a default chassis, deck and gun.
        /// </summary>
        public static Definitions Defs()
        {
            var defs = new Definitions();
            // The only nick entry, from which the default name BraveShark comes.
            defs.NickGenerationDefs.Add(new NickGenerationDef { Adjective = "brave", Noun = "shark" });

            // ship_a is owned from the start; ship_b and ship_c fit a purchase; ship_big can never
            // be afforded.
            foreach (var id in new[] { "ship_a", "ship_b", "ship_c", "ship_big" })
            {
                defs.ShipDefs.Add(new ShipDef
                {
                    Id = id, Name = id, IsDefault = id == "ship_a", CaptainLevel = 1,
                    PriceSoft = id == "ship_big" ? 99999 : 1000, SellPriceSoft = 500,
                });
                // Each ship gets default chassis, deck and structure parts plus a main gun, one
                // per type.
                defs.ShipPartDefs.Add(new ShipPartDef { Id = id + "_chassis", ShipId = id, PartType = ShipPartType.Chassis, IsDefault = true });
                defs.ShipPartDefs.Add(new ShipPartDef { Id = id + "_deck", ShipId = id, PartType = ShipPartType.Deck, IsDefault = true });
                defs.ShipPartDefs.Add(new ShipPartDef { Id = id + "_structure", ShipId = id, PartType = ShipPartType.Structure, IsDefault = true });
                defs.ShipWeaponDefs.Add(new ShipWeaponDef { Id = id + "_gun", ShipId = id, WeaponType = WeaponType.Main, IsDefault = true });
            }

            // 3 hard per blueprint; buying two costs 6.
            defs.BlueprintDefs.Add(new BlueprintDef { Id = "bp_gun", BlueprintLevel = 1, HardCost = 3 });
            defs.ItemDefs.Add(new ItemDef { Id = "currency_soft", ItemType = ItemType.CurrencySoft });
            defs.ItemDefs.Add(new ItemDef { Id = "currency_hard", ItemType = ItemType.Currency });
            defs.ItemDefs.Add(new ItemDef { Id = "bp_gun", ItemType = ItemType.Blueprint });

            defs.CaptainSkillDefs.Add(new CaptainSkillDef { Id = "skill_a", DepthMax = 2, Cost = 1 });

            // Costs 100 soft and draws two items from pool_small.
            defs.ChestDefs.Add(new ChestDef { Id = "chest_small", LootPoolId = "pool_small", LootItemCount = 2, PriceSoft = 100 });
            // Its 1000 hard price is over the 150 a new player has, which is what the refusal test
            // needs.
            defs.ChestDefs.Add(new ChestDef { Id = "chest_gold", LootPoolId = "pool_small", LootItemCount = 1, PriceHard = 1000 });
            // pool_small holds only bp_gun, so every draw from it is bp_gun.
            defs.LootPoolItemDefs.Add(new LootPoolItemDef { LootPoolId = "pool_small", ItemId = "bp_gun", Count = 1, Weight = 1 });
            // Each battle loot draw gives 10 soft.
            defs.LootPoolItemDefs.Add(new LootPoolItemDef { LootPoolId = "pool_battle", ItemId = "currency_soft", Count = 10, Weight = 1 });

            // The only pool entry, so the started bonus is always bonus_a.
            defs.DailyBonusPoolDefs.Add(new DailyBonusPoolDef { DailyBonusId = "bonus_a", Weight = 1 });
            // Step 1 pays 10 hard and step 2 pays 500 soft.
            defs.DailyBonusRewardDefs.Add(new DailyBonusRewardDef { DailyBonusId = "bonus_a", Step = 1, ItemId = "currency_hard", ItemCount = 10 });
            defs.DailyBonusRewardDefs.Add(new DailyBonusRewardDef { DailyBonusId = "bonus_a", Step = 2, ItemId = "currency_soft", ItemCount = 500 });

            defs.ShopProductDefs.Add(new ShopProductDef { Id = "soft_pack", PriceHard = 10 });
            defs.ShopProductItemDefs.Add(new ShopProductItemDef { ProductId = "soft_pack", ItemId = "currency_soft", Count = 1000 });

            // Percentages are in tenths of a percent, so 100 weighs 0.1 and the four weights sum
            // to 1.0.
            defs.RewardSettingsDefs.Add(new RewardSettingsDef
            {
                Id = "default", AchivmentMaxQuality = 10, KillsCost = 5,
                MinPercent = 100, WinPercent = 200, MaxAchivmentPercent = 300, MaxDamagePercent = 400,
            });
            // Caps scaled by the quality: at 0.65 this gives 650 soft and 195 experience, plus up
            // to two loot draws.
            defs.BattleRewardDefs.Add(new BattleRewardDef
            {
                Id = "0", SoftMax = 1000, HardMax = 10, ExperienceMax = 300, LoolPoolId = "pool_battle", LootCountMax = 2,
            });
            return defs;
        }
    }
}
