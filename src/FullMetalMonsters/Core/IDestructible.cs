/*
 * Anything whose hit points can be both read and written through a float HP property.
 */
namespace FullMetalMonsters.Core
{
    public interface IDestructible
    {
        float HP { get; set; }
    }
}
