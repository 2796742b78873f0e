/*
 * Gives a stats class made of public fields a reflection-based view: per-type caches of its
 * fields, a per-instance snapshot of its int fields, and named fractional buffs. InitStatCache
 * copies the field values once, so later edits to the fields are not seen; AddStats adds into that
 * snapshot instead. Added or removed buffs affect GetBuffedFieldValue and GetBuff only after
 * RecalculateBuffs rebuilds the per-stat totals.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// T is the derived stats class itself, so each stats type gets its own static field caches.
/// </summary>
public abstract class BaseStats<T> where T : BaseStats<T>
{
    public struct BuffDescriptor
    {
        public string BuffId;
        public string TargetStat;
        public float StatFraction;
    }

    protected BaseStats()
    {
    }

    public static List<string> FieldNames
    {
        get
        {
            if (_FieldNames == null)
            {
                InitFieldCache();
                _FieldNames = _FieldCache.Select(a => a.Name).ToList();
            }

            return _FieldNames;
        }
    }

    private static List<string> _FieldNames;

    private static void InitFieldCache()
    {
        if (_FieldCache == null)
        {
            // Takes all public instance fields of T, whatever their type.
            _FieldCache = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField | BindingFlags.SetField)
                .ToList();
        }
    }

    private static List<FieldInfo> _FieldCache;
    protected Dictionary<string, int> _StatCache;
    private Dictionary<string, float> _BuffCache;
    private Dictionary<string, BuffDescriptor> _ActiveBuffs;

    protected void InitStatCache()
    {
        if (_StatCache == null)
        {
            InitFieldCache();
            _StatCache = new Dictionary<string, int>();
            _BuffCache = new Dictionary<string, float>();
            _ActiveBuffs = new Dictionary<string, BuffDescriptor>();
            UpdateFields();
            SetupBuffCache();
        }
    }

    private void UpdateFields()
    {
        foreach (var field in _FieldCache)
        {
            var val = field.GetValue(this);
            // Only int fields enter the stat cache, while SetupBuffCache gives every field a zero
            // buff entry.
            if (val is int)
                _StatCache[field.Name] = (int) val;
        }
    }

    private void SetupBuffCache()
    {
        foreach (var field in _FieldCache)
        {
            _BuffCache.Add(field.Name, 0);
        }
    }

    public void RecalculateBuffs()
    {
        InitStatCache();
        // Totals restart from zero each time, so buffs on one stat add up (0.1 and 0.2 give 0.3),
        // and buffs naming no field are skipped.
        ClearBuffs();
        foreach (var activeBuffKey in _ActiveBuffs.Keys)
        {
            var buff = _ActiveBuffs[activeBuffKey];
            if (!_BuffCache.ContainsKey(buff.TargetStat))
                continue;
            _BuffCache[buff.TargetStat] += buff.StatFraction;
        }
    }

    private void ClearBuffs()
    {
        foreach (var fieldName in FieldNames)
        {
            _BuffCache[fieldName] = 0;
        }
    }

    public int GetRawFieldValue(ShipStatName statName)
    {
        return GetRawFieldValue(statName.ToString());
    }

    public int GetRawFieldValue(string fieldName)
    {
        InitStatCache();
        return _StatCache[fieldName];
    }

    public int GetBuffedFieldValue(ShipStatName statName)
    {
        var name = statName.ToString();
        var rawValue = GetRawFieldValue(name);
        // A buff is a fraction of the raw value: raw 40 with buff 0.25 gives 40 + 10 = 50.
        // GetRawFieldValue runs first and sets up the buff cache this line reads.
        var value = rawValue + rawValue * _BuffCache[name];
        return Mathf.RoundToInt(value);
    }

    public float GetBuff(ShipStatName statName)
    {
        InitStatCache();
        return _BuffCache[statName.ToString()];
    }

    public void AddStats(T addedStats)
    {
        InitStatCache();
        foreach (var fieldName in FieldNames)
        {
            // Adds the other instance's raw snapshot, not its buffs, and changes this instance's
            // snapshot for good.
            _StatCache[fieldName] += addedStats.GetRawFieldValue(fieldName);
        }
    }

    public void AddBuff(BuffDescriptor buff)
    {
        InitStatCache();
        // Keyed by BuffId, so a buff with an existing id replaces the old one.
        _ActiveBuffs[buff.BuffId] = buff;
    }

    public void RemoveBuff(string buffId)
    {
        _ActiveBuffs.Remove(buffId);
    }
}
