/// <summary>
/// Holds a friend's name, online flag and room, and turns them into a one-line status. Outside code
/// can read these values but cannot set them.
/// </summary>
public class FriendInfo
{
    public string Name { get; protected internal set; }

    public bool IsOnline { get; protected internal set; }

    public string Room { get; protected internal set; }

    /// <summary>
    /// Playing if in non-empty room.
    /// </summary>
    public bool IsInRoom
    {
        get
        {
            return this.IsOnline && !string.IsNullOrEmpty(this.Room);
        }
    }

    public override string ToString()
    {
        // Offline takes priority over any room. An online friend with a non-empty room reads
        // "playing"; otherwise the friend reads "on master".
        return string.Format("{0}\t is: {1}", this.Name, (!this.IsOnline) ? "offline" : (this.IsInRoom) ? "playing" : "on master");
    }
}
