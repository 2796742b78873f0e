/// <summary>
/// Plain holder bundling a ship's stats with its main and secondary weapon stats.
/// </summary>
public class ShipConfiguration
{
    public ShipStats ShipStats;
    public WeaponStats MainWeaponStats;
    public WeaponStats SecondaryWeaponStats;
}
