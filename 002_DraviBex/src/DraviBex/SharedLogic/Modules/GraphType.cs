namespace DraviBex.SharedLogic.Modules
{
    /// <summary>
    /// The kind of graph a GraphLinkDef belongs to. The client names each of the two graphs in two
    /// ways, so those names share a value.
    /// </summary>
    public enum GraphType
    {
        CaptainSkills = 0,
        Offer = CaptainSkills,

        ShipUpgrade = 1,
        GRAPH_UPGRADE = ShipUpgrade,
    }
}
