namespace Data.ShipDatabase
{
    /// <summary>
    /// Key of the maximum strength values in ShipDatabaseParameters. The values come only from
    /// that asset, where they are stored as numbers; no code names one.
    /// </summary>
    public enum ShipStrengthParameter
    {
    }
}
