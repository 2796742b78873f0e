/// <summary>
/// Eight upgrade menu categories, from MainWeapon to Base.
/// </summary>
public enum UpgradeMenuType
{
    MainWeapon,
    SecondaryWeapon,
    Chassis,
    Deck,
    Structure,
    Camouflage,
    Ship,
    Base,
}
