namespace S
{
    /// <summary>
    /// One shared-logic command on the wire. CommandId names the module method (see
    /// SharedLogicCore), CommandData holds the serialized S.{Module}_{Method} object, and
    /// CommandTimestamp the UTC ticks the command runs at, so a replay gets the same time.
    /// </summary>
    [MessagePack.MessagePackObject(false)]
    public class CommandContainer
    {
        [MessagePack.Key(1)]
        public int CommandId { get; set; }

        [MessagePack.Key(2)]
        public byte[] CommandData { get; set; }

        [MessagePack.Key(3)]
        public long CommandTimestamp { get; set; }
    }
}
