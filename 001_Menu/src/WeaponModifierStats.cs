/*
 * Fractional weapon modifiers, one float per stat, read by field name through a reflection cache.
 * The first GetRawFieldValue call snapshots every public field into a dictionary, so field changes
 * after that are not seen. The field names match those of WeaponStats, which looks each modifier
 * up by name when it scales its own values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[Serializable]
public class WeaponModifierStats
{
    public float Damage;
    public float DamageTurrets;
    public float DamageTorpodoes;

    public float WeaponRotationSpeed;
    public float WeaponReloadSpeed;
    public float Range;
    public float Accuracy;
    public float Speed;

    public static List<string> FieldNames
    {
        get
        {
            if (_FieldNames == null)
            {
                InitFieldCache();
                _FieldNames =
                    _FieldCache.Select(
                        a =>
                            a.Name)
                        .ToList();
            }

            return _FieldNames;
        }
    }

    private static List<string> _FieldNames;

    private static void InitFieldCache()
    {
        if (_FieldCache == null)
        {
            // Every public instance field here is a float, and the unboxing cast in UpdateFields
            // depends on that.
            _FieldCache = typeof (WeaponModifierStats).GetFields(BindingFlags.Instance | BindingFlags.Public)
                .ToList();
        }
    }

    private static List<FieldInfo> _FieldCache;
    private Dictionary<string, float> _StatCache;

    private void InitStatCache()
    {
        if (_StatCache == null)
        {
            InitFieldCache();
            _StatCache = new Dictionary<string, float>();
            UpdateFields();
        }
    }

    private void UpdateFields()
    {
        foreach (var field in _FieldCache)
        {
            var val = field.GetValue(this);
            // Unboxing needs the exact float type; a field of another type would throw
            // InvalidCastException.
            _StatCache[field.Name] = (float) val;
        }
    }

    public float GetRawFieldValue(string fieldName)
    {
        InitStatCache();
        // An unknown name throws KeyNotFoundException from the dictionary.
        return _StatCache[fieldName];
    }
}
