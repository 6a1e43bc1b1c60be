using System.IO;
using ProtoBuf;

// Turns RPC payloads (the [ProtoContract] info classes, or a plain int, bool or string) into bytes and back
// with protobuf-net.
public static class ProtoSerialize
{
    public static byte[] Serialize<T>(T obj)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            Serializer.Serialize<T>(stream, obj);
            return stream.ToArray();
        }
    }

    public static T Deserialize<T>(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data ?? new byte[0]))
        {
            return Serializer.Deserialize<T>(stream);
        }
    }
}
