/// <summary>
/// Panel name strings, each equal to its own field name, so panels can be looked up by a shared
/// constant instead of a repeated literal; covers fade, matchmaking, loading, port, upgrades,
/// results, battle preparation and shop.
/// </summary>
public static class Panels
{
    public const string FadePanel = "FadePanel";
    public const string FindingMatchPanel = "FindingMatchPanel";
    public const string LoadingGamePanel = "LoadingGamePanel";
    public const string PortPanel = "PortPanel";
    public const string ShipUpgradePanel = "ShipUpgradePanel";
    public const string ShipSelectUpgradePanel = "ShipSelectUpgradePanel";
    public const string VictoryDefeatPanel = "VictoryDefeatPanel";
    public const string BattlePreparationPanel = "BattlePreparationPanel";
    public const string ShopMenu = "ShopMenu";
}
