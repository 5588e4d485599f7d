/*
 * Converts reference-type objects to and from an untyped serialized object.
 */
namespace FullMetalMonsters.Core.Network
{
    public interface ISerializer
    {
        object Serialize<T>(T obj) where T : class;
        T Deserialize<T>(object data) where T : class;
    }
}
