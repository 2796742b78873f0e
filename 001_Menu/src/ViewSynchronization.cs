public enum ViewSynchronization
{
    /// <summary>
    /// Off is 0, so a view is not synchronised unless this is set.
    /// </summary>
    Off,

    ReliableDeltaCompressed,

    Unreliable,

    UnreliableOnChange
}
