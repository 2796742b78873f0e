/// <summary>
/// Names the fifteen ship stats: movement, health, combat, weapon handling, two ability slots with
/// levels, and ability timings.
/// </summary>
public enum ShipStatName
{
    Speed,
    Health,
    Damage,
    Range,
    Accuracy,
    WeaponReloadSpeed,
    WeaponRotationSpeed,
    FirstAbilityId,
    SecondAbilityId,
    FirstAbilityLevel,
    SecondAbilityLevel,
    AbilityActiveTime,
    AbilityRechargeTime,
    AntiAirPower,
    AntiShipPower,
}
