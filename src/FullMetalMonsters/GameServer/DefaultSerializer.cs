/*
 * Wraps protobuf-net: Serialize returns a byte array typed as object, and Deserialize reads a T
 * back from an object that must hold a byte array.
 */
using System.IO;
using ProtoBuf;

namespace FullMetalMonsters.GameServer
{
    public static class DefaultSerializer
    {
        public static object Serialize<T> (T obj) where T : class
        {
            var ms = new MemoryStream();
            Serializer.Serialize(ms, obj);
            return ms.ToArray();
        }

        public static T Deserialize<T> (object data) where T : class
        {
            return Serializer.Deserialize<T>(new MemoryStream(data as byte[]));
        }
    }
}
