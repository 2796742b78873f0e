namespace S
{
    /// <summary>
    /// Links a platform account id to the requesting player. Forced moves the link from another
    /// player.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class SetFacebookIdRequest
    {
        [MessagePack.Key(1)]
        public string FacebookId { get; set; }
        [MessagePack.Key(2)]
        public bool Forced { get; set; }
    }

    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class SetFacebookIdResponse
    {
        [MessagePack.Key(1)]
        public bool Success { get; set; }
        // The player the id is already linked to, when Success is false.
        [MessagePack.Key(2)]
        public byte[] NewPlayerId { get; set; }
    }

    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class GetProfileByFacebookIdRequest
    {
        [MessagePack.Key(1)]
        public string FacebookId { get; set; }
    }

    public enum GetProfileByFacebookIdCode
    {
        Ok,
        NotFound
    }

    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class GetProfileByFacebookIdResponse
    {
        [MessagePack.Key(1)]
        public GetProfileByFacebookIdCode ResultCode { get; set; }
    }
}
