// Stand-in for Photon PUN classic's Room: a room kept in this process, with its custom properties and its server plugin.
using ExitGames.Client.Photon;

public class Room
{
    public Hashtable CustomProperties { get; private set; }

    /// <summary>
    /// The room's server plugin, when RoomOptions.Plugins names the one this stand-in plays; else null.
    /// </summary>
    internal DWGamePlugin Plugin { get; private set; }

    internal Room(RoomOptions options)
    {
        CustomProperties = new Hashtable();

        if (options.CustomRoomProperties != null)
            Merge(options.CustomRoomProperties);

        if (options.Plugins != null && System.Array.IndexOf(options.Plugins, DWGamePlugin.Name) >= 0)
            Plugin = new DWGamePlugin(this);
    }

    /// <summary>
    /// The change applies here at once; the server passes it to its plugin and sends it back as
    /// OnPhotonCustomRoomPropertiesChanged on a later frame.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        Merge(propertiesToSet);

        PhotonHandler.Post(() =>
        {
            PhotonNetwork.SendRoomPropertiesChanged(this, propertiesToSet);

            if (Plugin != null)
                Plugin.OnSetProperties(propertiesToSet);
        });
    }

    internal void Merge(Hashtable properties)
    {
        foreach (var pair in properties)
            CustomProperties[pair.Key] = pair.Value;
    }
}
