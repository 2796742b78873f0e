/// <summary>
/// Ship class. The order is an index (the ShipIcons sprite sheet, the stats arrays) and the names
/// are localization keys ("ShipClasses/" + name), so neither may change.
/// </summary>
public enum ShipType
{
    None,
    Small,
    Destroyer,
    Cruiser,
    Battleship,
    Submarine,
}
