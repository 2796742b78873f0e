/// <summary>
/// Top-level application state: None, Menu or Game.
/// </summary>
public enum ApplicationState
{
    None,
    Menu,
    Game,
}
