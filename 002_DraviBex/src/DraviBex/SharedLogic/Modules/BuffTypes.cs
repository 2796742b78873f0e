namespace DraviBex.SharedLogic.Modules
{
    /// <summary>
    /// The ship class a buff is for, in the order of ShipType, whose index the buffs are matched
    /// with.
    /// </summary>
    public enum BuffShipType
    {
        None,
        Small,
        Destroyer,
        Cruiser,
        Battleship,
        Submarine,
    }

    /// <summary>
    /// How a buff's value is applied. No code names a value; definitions store it as a number.
    /// </summary>
    public enum CompilationType
    {
    }

    /// <summary>
    /// The part of the ship a buff acts on; buffs are only compared by it. No code names a value;
    /// definitions store it as a number.
    /// </summary>
    public enum ComponentType
    {
    }
}
