/// <summary>
/// Weapon variant; the lower-cased name is a folder under Prefabs/Ships/Weapons/.
/// </summary>
public enum WeaponSubtype
{
    Base,
}
