/// <summary>
/// Kind of a ship's weapon. Ship data, definitions, controllers, slots and damage tags each name
/// the kinds their own way, so the names of one kind are aliases of one value. The main gun is 0,
/// the default of a ship's selected weapon.
/// </summary>
public enum WeaponType
{
    // Main guns
    Cannon = 0,
    Main = Cannon,
    MainGuns = Cannon,
    MainWeapon = Cannon,
    Turret = Cannon,
    Artillery = Cannon,
    PLASMA = Cannon,
    Controllable = Cannon,

    // Torpedo tubes; the first secondary weapon of the menu definitions
    Torpedo = 1,
    Bow = Torpedo,
    Sec1 = Torpedo,

    // Rockets; the second secondary weapon
    Rocket = 2,
    ROCKET = Rocket,
    HomingRockets = Rocket,
    Secondary = Rocket,
    Sec2 = Rocket,

    Aviation = 3,
    PlaneSupport = Aviation,

    Mortar = 4,

    // Automatic defences, which only tag their damage
    AntiAir = 5,
    AntiShip = 6,
    AntiTorpedo = 7,
}
