// Stand-in for Photon PUN classic's PhotonPlayer: a player of the room (here only the local one).
public class PhotonPlayer
{
    /// <summary>
    /// The actor number in the current room; -1 outside a room.
    /// </summary>
    public int ID { get; internal set; }

    public string UserId { get; internal set; }

    public string NickName { get; set; }

    /// <summary>
    /// True while the player has dropped out of the room but may still rejoin.
    /// </summary>
    public bool IsInactive { get; internal set; }

    internal PhotonPlayer()
    {
        ID = -1;
    }
}
