namespace SharedLogicBase.Sources
{
    /// <summary>
    /// Marks the class that holds a game's definition tables.
    /// </summary>
    public interface IGameDefinitions
    {
    }
}
