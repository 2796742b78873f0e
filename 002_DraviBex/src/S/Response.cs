namespace S
{
    public enum ResponseCode
    {
        Ok,
        // The server's run of the commands gave another state than the client's.
        HashMismatch,
        OldVersion,
        Maintenance,
        DefinitionsUpdated,
        Error
    }

    /// <summary>
    /// The server's verdict on a request and its clock when it answered.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class Response
    {
        [MessagePack.Key(1)]
        public ResponseCode ResponseCode { get; set; }
        // UTC ticks; the client's SharedTime follows it.
        [MessagePack.Key(2)]
        public long ServerTime { get; set; }
        // Shown or logged with an error code.
        [MessagePack.Key(3)]
        public string Message { get; set; }
    }

    /// <summary>
    /// The body of every backend answer: the response and the serialized answer to the request.
    /// </summary>
    [MessagePack.MessagePackObject(keyAsPropertyName: false)]
    public class DataCollection
    {
        [MessagePack.Key(1)]
        public Response Response { get; set; }
        [MessagePack.Key(2)]
        public byte[] Data { get; set; }
    }
}
