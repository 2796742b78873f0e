/// <summary>
/// The abilities report the first names; the bots' UseAbilityTask and ShipController.Fire use the
/// second names for the same abilities. ToString() matches the AbilityPreview child names.
/// </summary>
public enum AbilityType
{
    Accelerate,
    AntiTorpedo,
    AntiTorpedoDrones,
    EnergyShield,
    Heal,
    Invisibility,

    SpeedUp = Accelerate,
    AntiTorpedoWave = AntiTorpedo,
    Shield = EnergyShield,
    Stealth = Invisibility,
}
