namespace CommonProtocol {
    /// <summary>
    /// Travels in GameResult, so the numbers are part of the wire format.
    /// </summary>
    public enum EndGameReason {
        TeamFullyDefeated,
        TimeOut,
        PointsReached,
        PlayerQuit,
        Draw,
    }
}
