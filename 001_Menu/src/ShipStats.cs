/*
 * Serializable set of integer ship attributes, split in the inspector into chassis, deck and
 * structure groups. It also holds two ability id and level pairs plus ability timing values. It
 * derives from BaseStats parameterized on itself.
 */
using System;
using Tools;
using UnityEngine;

[Serializable]
public class ShipStats : BaseStats<ShipStats>
{
    [Header("Chassis")]
    public int Health;
    public int Speed;

    [Header("Deck")]
    public int AntiAirPower;
    public int AntiShipPower;
    public int WeaponRotationSpeed;
    public int WeaponReloadSpeed;

    [Header("Structure")]
    public int Accuracy;

    /// <summary>
    /// No Header precedes the ability fields, so in the inspector they appear under the Structure
    /// group.
    /// </summary>
    public int FirstAbilityId;
    public int FirstAbilityLevel;

    public int SecondAbilityId;
    public int SecondAbilityLevel;

    public int AbilityActiveTime;
    public int AbilityRechargeTime;
}
