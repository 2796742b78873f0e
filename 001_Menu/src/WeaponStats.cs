/*
 * Integer weapon stats built on BaseStats; the modifier overload of AddStats scales each snapshot
 * value by one plus the modifier of the same name and truncates.
 */
using System;

[Serializable]
public class WeaponStats : BaseStats<WeaponStats>
{
    public int Damage;
    public int DamageTurrets;
    public int DamageTorpodoes;
    public int WeaponRotationSpeed;
    public int WeaponReloadSpeed;
    public int Range;
    public int Accuracy;
    public int Speed;

    public void AddStats(WeaponModifierStats addedStats)
    {
        InitStatCache();
        foreach (var fieldName in FieldNames)
        {
            // Example: Damage 50 with a modifier of 0.15 gives about 57.5, cast down to 57.
            _StatCache[fieldName] = (int) (_StatCache[fieldName] * (1 + addedStats.GetRawFieldValue(fieldName)));
        }
    }
}
