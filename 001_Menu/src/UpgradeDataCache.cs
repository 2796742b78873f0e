/*
 * Lazily loads and memoizes per-ship upgrade assets from Resources. Each public getter builds an
 * UpgradeSelector key and loads the asset through LoadData on the first request, and later
 * requests return the stored result. LoadData turns the key into a Resources path. Keys are
 * structs compared field by field, so the same ship, menu type and part always map to one entry.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UpgradeDataCache
{
    private static Dictionary<UpgradeSelector, ShipBaseStats> _BaseStats = new Dictionary<UpgradeSelector, ShipBaseStats>();
    private static Dictionary<UpgradeSelector, ShipUpgradeStats> _UpgradeStats = new Dictionary<UpgradeSelector, ShipUpgradeStats>();
    private static Dictionary<UpgradeSelector, ShipUpgradeViewConfig> _ViewConfig = new Dictionary<UpgradeSelector, ShipUpgradeViewConfig>();

    public static ShipBaseStats GetBaseStats(string shipId)
    {
        var key = new UpgradeSelector
        {
            DataType = UpgradeDataType.BaseStats,
            ShipID = shipId,
        };
        // Resources.Load returns null for a missing asset, and that null is stored, so ContainsKey
        // stays true and the load is not retried.
        if (!_BaseStats.ContainsKey(key))
        {
            _BaseStats[key] = LoadData<ShipBaseStats>(key);
        }
        return _BaseStats[key];
    }

    public static ShipUpgradeStats GetUpgradeStats(string shipId, UpgradeMenuType upgradeType, string shipPartId)
    {
        var key = new UpgradeSelector
        {
            DataType = UpgradeDataType.UpgradeStats,
            ShipID = shipId,
            UpgradeType = upgradeType,
            ShipPartID = shipPartId,
        };
        // Each ship, menu type and part id combination is cached separately.
        if (!_UpgradeStats.ContainsKey(key))
        {
            _UpgradeStats[key] = LoadData<ShipUpgradeStats>(key);
        }
        return _UpgradeStats[key];
    }

    public static ShipUpgradeViewConfig GetViewConfig(string shipId, UpgradeMenuType upgradeType)
    {
        var key = new UpgradeSelector
        {
            DataType = UpgradeDataType.ViewConfig,
            ShipID = shipId,
            UpgradeType = upgradeType,
        };
        // View configs are per ship and menu type, with no part id in the key.
        if (!_ViewConfig.ContainsKey(key))
        {
            _ViewConfig[key] = LoadData<ShipUpgradeViewConfig>(key);
        }
        return _ViewConfig[key];
    }

    private enum UpgradeDataType
    {
        ViewConfig,
        BaseStats,
        UpgradeStats,
    }

    private struct UpgradeSelector
    {
        /// <summary>
        /// DataType keeps keys for different asset kinds distinct; fields an asset kind does not
        /// use stay at their defaults, e.g. base-stat keys leave UpgradeType and ShipPartID unset.
        /// </summary>
        public UpgradeDataType DataType;
        public string ShipID;
        public UpgradeMenuType UpgradeType;
        public string ShipPartID;
    }

    private static T LoadData<T>(UpgradeSelector key)
        where T : UnityEngine.Object
    {
        var dataPath = GetDataPath(key);
        return Resources.Load<T>(dataPath);
    }

    /// <summary>
    /// Builds paths relative to a Resources folder, without a file extension.
    /// </summary>
    private static string GetDataPath(UpgradeSelector key)
    {
        switch (key.DataType)
        {
            case UpgradeDataType.ViewConfig:
                // The upgrade type's enum name is lowercased into a folder name under the ship's
                // folder.
                return "Prefabs/Ships/" + key.ShipID + "/" + key.UpgradeType.ToString().ToLower() + "/UpgradeView";
            case UpgradeDataType.BaseStats:
                // Base stats depend only on the ship id, e.g. ship id s1 gives
                // Prefabs/Ships/s1/ShipBaseStats.
                return "Prefabs/Ships/" + key.ShipID + "/ShipBaseStats";
            case UpgradeDataType.UpgradeStats:
                // The part id is used as the asset name, unchanged in case.
                return "Prefabs/Ships/" + key.ShipID + "/" + key.UpgradeType.ToString().ToLower() + "/" + key.ShipPartID;
            default:
                return null;
        }
    }
}
