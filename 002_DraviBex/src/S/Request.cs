using System.Collections.Generic;

namespace S
{
    /// <summary>
    /// The body of every backend request. The caller fills the one request it sends; the queue adds
    /// the player id and the shared-logic commands run since the last request.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class Request
    {
        [MessagePack.Key(1)]
        public InitRequest InitRequest { get; set; }
        [MessagePack.Key(2)]
        public SetFacebookIdRequest SetFacebookIdRequest { get; set; }
        [MessagePack.Key(3)]
        public GetProfileByFacebookIdRequest GetProfileByFacebookIdRequest { get; set; }
        // Guid.ToByteArray, as in UserProfile.UserId.
        [MessagePack.Key(4)]
        public byte[] PlayerId { get; set; }
        // Serialized CommandContainers, in the order they ran on the client.
        [MessagePack.Key(5)]
        public List<byte[]> Commands { get; set; }
    }

    /// <summary>
    /// Asks for the player's profile; answered with a UserProfile.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class InitRequest
    {
    }
}
