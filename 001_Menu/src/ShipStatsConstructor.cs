/*
 * Turns a ShipData record into a ShipConfiguration. The ship stats are summed from the model's
 * base stats and its deck, chassis and structure upgrades, and stats are added for a main and a
 * secondary weapon. Stat data comes from UpgradeDataCache and UpgradeWeaponDataCache, and weapon
 * definitions come from the DI container. Captain skill buffs are applied to the ship stats only
 * on request. The first Construct overload pushes the finished configuration into a
 * ShipController.
 */
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;

public static class ShipStatsConstructor
{
    public static void Construct(ShipController shipController, CommonProtocol.ShipData shipData, bool applyBuffs)
    {
        ShipConfiguration shipConfiguration = Construct(shipData, applyBuffs);
        shipController.SetShipStats(shipConfiguration);
    }

    public static ShipConfiguration Construct(CommonProtocol.ShipData shipData, bool applyBuffs = false)
    {
        ShipBaseStats baseStats = UpgradeDataCache.GetBaseStats(shipData.ShipModelID);
        ShipUpgradeStats deckStats = UpgradeDataCache.GetUpgradeStats(shipData.ShipModelID, UpgradeMenuType.Deck, shipData.ShipDeckID);
        ShipUpgradeStats chassisStats = UpgradeDataCache.GetUpgradeStats(shipData.ShipModelID, UpgradeMenuType.Chassis, shipData.ShipChassisID);
        ShipUpgradeStats structureStats = UpgradeDataCache.GetUpgradeStats(shipData.ShipModelID, UpgradeMenuType.Structure, shipData.ShipStructureID);

        ShipStats shipStats = new ShipStats();
        // Base stats go in first, then the deck, chassis and structure upgrades for the installed
        // part ids.
        shipStats.AddStats(baseStats.ShipStats);
        shipStats.AddStats(deckStats.ShipStats);
        shipStats.AddStats(chassisStats.ShipStats);
        shipStats.AddStats(structureStats.ShipStats);

        var container = ContainerHolder.Container;
        DefinitionsContainer definitionsContainer = container.Resolve<DefinitionsContainer>();
        var weaponDefs = definitionsContainer.Defs.ShipWeaponDefDict;
        
        CommonProtocol.WeaponData mainWeaponData = GetWeaponData(shipData, true);
        // A definition is looked up only for an equipped weapon, so GetWeaponStats gets a null
        // definition exactly when the weapon data is null.
        ShipWeaponDef mainWeaponDef = mainWeaponData != null ? weaponDefs[mainWeaponData.WeaponModelID] : null;
        WeaponStats mainWeaponStats = GetWeaponStats(shipData, mainWeaponData, mainWeaponDef);

        CommonProtocol.WeaponData secondaryWeaponData = GetWeaponData(shipData, false);
        ShipWeaponDef secondaryWeaponDef = secondaryWeaponData != null ? weaponDefs[secondaryWeaponData.WeaponModelID] : null;
        WeaponStats secondaryWeaponStats = GetWeaponStats(shipData, secondaryWeaponData, secondaryWeaponDef);

        // Buffs change only shipStats; the weapon stats are built before this point and stay
        // unbuffed.
        if (applyBuffs)
        {
            ApplyBuffs(shipData, shipStats);
        }
        
        return new ShipConfiguration { ShipStats = shipStats, MainWeaponStats = mainWeaponStats, SecondaryWeaponStats = secondaryWeaponStats };
    }


    /// <summary>
    /// Reads the captain's active skills from the shared logic and turns them into player buffs. It
    /// then narrows those to the buffs that apply to this ship, using the ship type from its
    /// ShipDef as an index. Stats stay unchanged when IsNullOrEmpty reports either set as null or
    /// empty.
    /// </summary>
    public static void ApplyBuffs(CommonProtocol.ShipData shipData, ShipStats shipStats)
    {
        var container = ContainerHolder.Container;
        var sharedLogic = container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
        var captainModule = sharedLogic.GetModule<CaptainModule>();
        var activeSkills = captainModule.ActiveSkils;
        var definitionsContainer = container.Resolve<DefinitionsContainer>();
        var buffDefs = definitionsContainer.Defs.BuffDefs;

        var shipDef = definitionsContainer.Defs.ShipDefDict[shipData.ShipModelID];
        var shipTypeIndex = (int) shipDef.ShipType;
        var skillBuffs = Utils.CreatePlayerBuffs(activeSkills, buffDefs);

        if (Utils.IsNullOrEmpty(skillBuffs))
        {
            return;
        }

        ICollection<BuffDef> buffs = Utils.CreateShipBuffs(skillBuffs, shipData, shipTypeIndex);

        if (Utils.IsNullOrEmpty(buffs))
        {
            return;
        }

        foreach (var buffDef in buffs)
        {
            // Each buff becomes a descriptor with its id, with its parameter type as the target
            // stat and its value as the stat fraction.
            var buffDescriptor = new BaseStats<ShipStats>.BuffDescriptor
                {
                    BuffId = buffDef.Id,
                    TargetStat = buffDef.ParameterType,
                    StatFraction = buffDef.Value
                };
            shipStats.AddBuff(buffDescriptor);
        }

        // Recalculated once after all buffs are added, and skipped entirely on the early returns
        // above.
        shipStats.RecalculateBuffs();
    }

    /// <summary>
    /// The main weapon is the equipped cannon. The secondary is the torpedo when one is equipped,
    /// otherwise the rocket, and null when neither is. A ship with both a torpedo and a rocket gets
    /// the torpedo as its secondary.
    /// </summary>
    public static CommonProtocol.WeaponData GetWeaponData(CommonProtocol.ShipData ship, bool isMainWeapon)
    {
        var equippedWeapons = ship.EquippedWeapons;

        if (isMainWeapon)
        {
            var weaponIndex = 0;
            if (equippedWeapons.TryGetValue(WeaponType.Cannon, out weaponIndex))
            {
                return ship.Weapons[weaponIndex];
            }
        }
        else
        {
            var weaponIndex = 0;
            CommonProtocol.WeaponData weaponData = null;
            if (equippedWeapons.TryGetValue(WeaponType.Torpedo, out weaponIndex))
            {
                weaponData = ship.Weapons[weaponIndex];
                return weaponData;
            }

            if (equippedWeapons.TryGetValue(WeaponType.Rocket, out weaponIndex))
            {
                weaponData = ship.Weapons[weaponIndex];
                return weaponData;
            }

            return weaponData;
        }

        return null;
    }

    static WeaponStats GetWeaponStats(CommonProtocol.ShipData shipData, CommonProtocol.WeaponData weapon, ShipWeaponDef weaponDef)
    {
        if (weapon != null)
        {
            WeaponBaseStats baseStats = UpgradeWeaponDataCache.GetBaseStats(shipData.ShipModelID, weapon.WeaponModelID, weaponDef.WeaponSubtype);
            // The upgrade lookup takes the same keys as the base lookup plus the weapon's upgrade
            // index.
            WeaponUpgradeStats upgradeStats = UpgradeWeaponDataCache.GetUpgradeStats(shipData.ShipModelID, weapon.WeaponModelID, weaponDef.WeaponSubtype, weapon.WeaponUpgradeIndex);

            // Without base stats the weapon gets no stats at all and any upgrade entry is ignored;
            // base stats without an upgrade entry are returned as they are.
            if (baseStats != null)
            {
                WeaponStats mainStats = new WeaponStats();
                mainStats.AddStats(baseStats.BaseStats);

                if (upgradeStats != null)
                {
                    mainStats.AddStats(upgradeStats.ModifierStats);
                }
                return mainStats;
            }
        }

        return null;
    }
}
