/*
 * Holds a precomputed table of ship configurations, stored as MessagePack assets under Resources
 * and loaded on demand. LoadDB fills the record list, the per-model aggregated table and a
 * tier-to-models index in one pass. A null in any of these three makes its getter reload all of
 * them. LoadParameters separately loads the maximum strength parameters. Find picks the cheapest
 * record within a strength range, and Export writes the table out as CSV.
 */
using MessagePack;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Data.ShipDatabase;
using MessagePack.Resolvers;

public static class ShipDatabase
{
    public const string TableFileName = "ShipDatabaseTable";
    public const string ParametersFileName = "ShipDatabaseParameters";
    public const string DirectoryName = "ShipDatabase";

    private static List<ShipDatabaseRecord> _Table;
    private static Dictionary<string, List<ShipDatabaseRecord>> _AggregatedTable;
    private static Dictionary<int, List<string>> _TierModels;
    private static Dictionary<ShipStrengthParameter, float> _MaxShipStrengthParameters;

    public static Dictionary<string, int> ShipTierDict;
    

    /// <summary>
    /// Disk location of the asset folder, used when writing with ResourcesHelper.SaveBytes;
    /// DirectoryResourcesPath is the same folder as a Resources.Load path.
    /// </summary>
    public static string DirectoryFullPath
    {
        get { return Application.dataPath + "/Resources/" + DirectoryName + "/"; }
    }

    public static string DirectoryResourcesPath
    {
        get { return DirectoryName + "/"; }
    }

    public static List<ShipDatabaseRecord> Table
    {
        get
        {
            if(_Table == null)
            {
                LoadDB();
            }

            return _Table;
        }
    }

    public static Dictionary<string, List<ShipDatabaseRecord>> AggregatedTable
    {
        get
        {
            if (_AggregatedTable == null)
            {
                LoadDB();
            }

            return _AggregatedTable;
        }
    }

    public static Dictionary<int, List<string>> TierModels
    {
        get
        {
            if (_TierModels == null)
            {
                LoadDB();
            }

            return _TierModels;
        }
    }

    public static Dictionary<ShipStrengthParameter, float> MaxShipStrengthParameters
    {
        get
        {
            if (_MaxShipStrengthParameters == null)
            {
                LoadParameters();
            }

            return _MaxShipStrengthParameters;
        }
        // Assigning null makes the next read load the parameters asset again.
        set { _MaxShipStrengthParameters = value; }
    }

    public static void LoadDB()
    {
        byte[] bytes = ResourcesHelper.LoadBytes(DirectoryResourcesPath + TableFileName);
        ShipDatabaseTableAsset asset = MessagePackSerializer.Deserialize<ShipDatabaseTableAsset>(bytes);
        _Table = asset.Table;
        _AggregatedTable = asset.AggregatedTable;
        // Every model id in the aggregated table is looked up in the ship definitions, so the
        // definitions singleton must be available before the first load.
        var shipDefs = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.ShipDefDict;
        _TierModels = new Dictionary<int, List<string>>();
        // Groups model ids by tier: if models A and B are both tier 2, TierModels[2] holds A then
        // B, in key enumeration order.
        foreach (var modelId in _AggregatedTable.Keys)
        {
            var shipDef = shipDefs[modelId];
            int tier = shipDef.Tier;
            if (!_TierModels.ContainsKey(tier))
            {
                _TierModels.Add(tier, new List<string>());
            }

            _TierModels[tier].Add(modelId);
        }
    }

    public static void LoadParameters()
    {
        byte[] bytes = ResourcesHelper.LoadBytes(DirectoryResourcesPath + ParametersFileName);
        ShipDatabaseParametersAsset asset = MessagePackSerializer.Deserialize<ShipDatabaseParametersAsset>(bytes);
        _MaxShipStrengthParameters = asset.MaxShipStrengthParameters;
    }

    public static CommonProtocol.ShipData Find(int minStrength, int maxStrength)
    {
        // Both bounds are inclusive; when no record matches, Find returns null.
        ShipDatabaseRecord[] suitableRecords = Table.Where(a => a.Strength >= minStrength && a.Strength <= maxStrength).ToArray();
        if(suitableRecords.Length == 0)
        {
            return null;
        }

        int minUpgradeCost = suitableRecords.Min(a => a.UpgradeCost);
        // Ties on cost go to the earliest record in table order. With records (strength 100, cost
        // 50), (120, 30) and (150, 30) and a range of 100 to 150, the minimum cost is 30 and the
        // strength 120 record is returned.
        ShipDatabaseRecord cheapestRecord = suitableRecords.First(a => a.UpgradeCost == minUpgradeCost);
        return cheapestRecord.ShipData;
    }

    public static void Export(string directory, string fileName)
    {
        // Reloads unconditionally, replacing the cached table, aggregated table and tier index.
        LoadDB();

        string separator = "\\";
        // Forward slashes become backslashes and a trailing one is added: directory C:/out and
        // name ships give C:\out\ships.csv.
        directory = directory.Replace("/", separator);
        if (!directory.EndsWith(separator))
        {
            directory += separator;
        }

        string filePath = directory + fileName + ".csv";
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("ShipModelId,Strength,UpgradeCost,ChassisModel,DeckModel,StructureModel,MainWeaponLevel,SecondaryWeaponLevel");
        foreach (var record in Table)
        {
            // The main weapon level is the equipped cannon's upgrade index and the secondary level
            // is the torpedo's; a type that is not equipped leaves its column empty.
            string mainWeaponLevelText = record.ShipData.EquippedWeapons.ContainsKey(WeaponType.Cannon) ? record.ShipData.Weapons[record.ShipData.EquippedWeapons[WeaponType.Cannon]].WeaponUpgradeIndex.ToString() : string.Empty;
            string secondaryWeaponLevelText = record.ShipData.EquippedWeapons.ContainsKey(WeaponType.Torpedo) ? record.ShipData.Weapons[record.ShipData.EquippedWeapons[WeaponType.Torpedo]].WeaponUpgradeIndex.ToString() : string.Empty;
            sb.AppendLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7}", record.ShipData.ShipModelID, record.Strength, record.UpgradeCost, record.ShipData.ShipChassisID, record.ShipData.ShipDeckID, record.ShipData.ShipStructureID, mainWeaponLevelText, secondaryWeaponLevelText));
        }

        File.WriteAllText(filePath, sb.ToString());
    }
}
