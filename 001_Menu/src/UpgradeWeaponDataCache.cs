/*
 * Lazily loads and memoizes weapon upgrade assets from Resources, keyed by ship, weapon model,
 * subtype and upgrade index. GetUpgradeStats first looks for a per-model override under the ship's
 * weapon folder. When that loads null, it falls back to an asset under a subtype folder whose path
 * does not include the ship. Every load result, including null, is stored, so each key is loaded
 * at most once.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UpgradeWeaponDataCache
{
    private static readonly Dictionary<UpgradeSelector, WeaponBaseStats> _WeaponBaseStats = new Dictionary<UpgradeSelector, WeaponBaseStats>();
    private static readonly Dictionary<UpgradeSelector, WeaponUpgradeStats> _WeaponUpgradeStats = new Dictionary<UpgradeSelector, WeaponUpgradeStats>();
    private static readonly Dictionary<UpgradeSelector, WeaponUpgradeViewConfig> _WeaponViewConfig = new Dictionary<UpgradeSelector, WeaponUpgradeViewConfig>();

    /// <summary>
    /// WeaponSubtype is part of the key but not of the path, so the same asset is cached under a
    /// separate entry for each subtype it is requested with.
    /// </summary>
    public static WeaponBaseStats GetBaseStats(string shipId, string weaponModelId, WeaponSubtype weaponSubtype)
    {
        var key = new UpgradeSelector
        {
            DataType = UpgradeDataType.BaseStats,
            ShipID = shipId,
            WeaponModelId = weaponModelId,
            WeaponSubtype = weaponSubtype
        };
        if (!_WeaponBaseStats.ContainsKey(key))
        {
            _WeaponBaseStats[key] = LoadData<WeaponBaseStats>(key);
        }
        return _WeaponBaseStats[key];
    }

    public static WeaponUpgradeStats GetUpgradeStats(string shipId, string weaponModelId, WeaponSubtype weaponSubtype, int index)
    {
        var key = new UpgradeSelector
        {
            DataType = UpgradeDataType.OverrideUpgradeStats,
            ShipID = shipId,
            WeaponModelId = weaponModelId,
            WeaponSubtype = weaponSubtype,
            UpgradeIndex = index
        };
        if (!_WeaponUpgradeStats.ContainsKey(key))
        {
            _WeaponUpgradeStats[key] = LoadData<WeaponUpgradeStats>(key);
        }
        // A null stored for the override means no override asset; the code then goes on to the
        // subtype fallback without reloading the override.
        if (_WeaponUpgradeStats[key] != null)
        {
            return _WeaponUpgradeStats[key];
        }

        // The fallback key leaves WeaponModelId unset, so every weapon model of that subtype and
        // index on the same ship shares one entry.
        key = new UpgradeSelector
        {
            DataType = UpgradeDataType.UpgradeStats,
            ShipID = shipId,
            WeaponSubtype = weaponSubtype,
            UpgradeIndex = index
        };
        if (!_WeaponUpgradeStats.ContainsKey(key))
        {
            _WeaponUpgradeStats[key] = LoadData<WeaponUpgradeStats>(key);
        }
        return _WeaponUpgradeStats[key];
    }

    public static WeaponUpgradeViewConfig GetViewConfig(string shipId, string weaponModelId)
    {
        var key = new UpgradeSelector
        {
            DataType = UpgradeDataType.ViewConfig,
            ShipID = shipId,
            WeaponModelId = weaponModelId,
        };
        if (!_WeaponViewConfig.ContainsKey(key))
        {
            _WeaponViewConfig[key] = LoadData<WeaponUpgradeViewConfig>(key);
        }
        return _WeaponViewConfig[key];
    }

    private enum UpgradeDataType
    {
        ViewConfig,
        BaseStats,
        UpgradeStats,
        OverrideUpgradeStats,
    }

    /// <summary>
    /// Unused fields keep their defaults (null strings, index 0), so they do not split entries for
    /// asset kinds that ignore them.
    /// </summary>
    private struct UpgradeSelector
    {
        public UpgradeDataType DataType;
        public string ShipID;
        public string WeaponModelId;
        public int UpgradeIndex;
        public WeaponSubtype WeaponSubtype;
    }


    private static T LoadData<T>(UpgradeSelector key)
        where T : UnityEngine.Object
    {
        var dataPath = GetDataPath(key);
        return Resources.Load<T>(dataPath);
    }

    private static string GetDataPath(UpgradeSelector key)
    {
        switch (key.DataType)
        {
            case UpgradeDataType.ViewConfig:
                return "Prefabs/Ships/" + key.ShipID + "/weapons/" + key.WeaponModelId.ToLower() + "/UpgradeView";
            case UpgradeDataType.BaseStats:
                // For ship s1 and model M this gives Prefabs/Ships/s1/weapons/m/m: the asset is
                // named after its own lowercased model folder.
                return "Prefabs/Ships/" + key.ShipID + "/weapons/" + key.WeaponModelId.ToLower() + "/" + key.WeaponModelId.ToLower();
            case UpgradeDataType.OverrideUpgradeStats:
                // The asset name comes from GetUpgradeName applied to the lowercased model id and
                // the upgrade index.
                return "Prefabs/Ships/" + key.ShipID + "/weapons/" + key.WeaponModelId.ToLower() + "/" + Menu.UI.Graphs.WeaponsUpgradeHost.GetUpgradeName(key.WeaponModelId.ToLower(), key.UpgradeIndex);
            case UpgradeDataType.UpgradeStats:
                // The path holds no ship id, so all ships resolve to the same asset for a given
                // subtype and index.
                return "Prefabs/Ships/Weapons/" + key.WeaponSubtype.ToString().ToLower() + "/" + Menu.UI.Graphs.WeaponsUpgradeHost.GetUpgradeName(key.WeaponSubtype.ToString().ToLower(), key.UpgradeIndex);
            default:
                return null;
        }
    }
}
