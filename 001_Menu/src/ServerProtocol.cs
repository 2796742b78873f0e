using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using UnityEngine;

/// <summary>
/// Serialization of the match protocol: MatchData in the room properties, server and
/// client-to-client messages in Photon events, and Damage in the damage RPCs.
/// </summary>
public static class ServerProtocol
{
    /// <summary>
    /// MessagePack with the standard resolver. Only the engine types the protocol carries get
    /// formatters of their own, so a message without them has the same bytes as with the plain
    /// MessagePackSerializer.
    /// </summary>
    public static class Serializer
    {
        private static readonly MessagePackSerializerOptions _Options = MessagePackSerializerOptions.Standard.WithResolver(
            CompositeResolver.Create(new IMessagePackFormatter[] { new Vector3Formatter() }, new IFormatterResolver[] { StandardResolver.Instance }));

        public static byte[] Serialize(object obj)
        {
            return MessagePackSerializer.Serialize(obj.GetType(), obj, _Options);
        }

        public static T Deserialize<T>(byte[] data)
        {
            return MessagePackSerializer.Deserialize<T>(data, _Options);
        }
    }

    /// <summary>
    /// Vector3 as the array [x, y, z].
    /// </summary>
    private sealed class Vector3Formatter : IMessagePackFormatter<Vector3>
    {
        public void Serialize(ref MessagePackWriter writer, Vector3 value, MessagePackSerializerOptions options)
        {
            writer.WriteArrayHeader(3);
            writer.Write(value.x);
            writer.Write(value.y);
            writer.Write(value.z);
        }

        public Vector3 Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            reader.ReadArrayHeader();
            return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }
    }
}
