namespace CommonProtocol {
    /// <summary>
    /// Who controls a ship on this client. Ships are spawned as Local, Bot or Remote and
    /// GameManager reads the same values as Player and AI.
    /// </summary>
    public enum PlayerType {
        Local,
        Remote,
        Bot,

        Player = Local,
        AI = Bot,
    }
}
