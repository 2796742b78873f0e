using System;

namespace DraviBex.SharedLogic.Modules
{
    public enum ShipPartType
    {
        Chassis,
        Deck,
        Structure,
    }

    /// <summary>
    /// What a blueprint is for. The names are also the asset names of the blueprint icons
    /// (Textures/UI/BlueprintIcons/Big and Small).
    /// </summary>
    public enum BlueprintType
    {
        Chassis,
        Deck,
        Structure,
        Weapon,
    }

    [Serializable]
    public class ShipDef
    {
        public string Id;
        public string Name;
        public ShipType ShipType;
        // Zero-based; shown as Tier + 1.
        public int Tier;
        public bool IsDefault;
        public bool IsPremium;
        public bool IsSocial;
        public int PriceSoft;
        public int PriceHard;
        public int SellPriceSoft;
        public int CaptainLevel;
        public int PreviewIndex;
    }

    [Serializable]
    public class ShipPartDef
    {
        public string Id;
        public string ShipId;
        public ShipPartType PartType;
        public bool IsDefault;
        public int PriceSoft;
        public int PriceHard;
        public string BlueprintId;
        public int BlueprintCount;
    }

    [Serializable]
    public class ShipWeaponDef
    {
        public string Id;
        public string ShipId;
        public WeaponType WeaponType;
        public WeaponSubtype WeaponSubtype;
        public string WeaponViewID;
        public bool IsDefault;
        public int PriceSoft;
        public int PriceHard;
        public string BlueprintId;
        // Base prices and growth rates of the upgrades; ShipModule.GetWeaponUpgradeSoft and
        // GetWeaponUpgradeHard turn them into the price of each upgrade.
        public float UpgradeSoft;
        public float UpgradeHard;
        public float MultiplierSoft;
        public float MultiplierHard;
    }

    [Serializable]
    public class BlueprintDef
    {
        public string Id;
        public BlueprintType BlueprintType;
        // One-based.
        public int BlueprintLevel;
        public int HardCost;
    }
}
