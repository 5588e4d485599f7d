/*
 * Supplies the current set of beacons as an array.
 */
namespace FullMetalMonsters.Core
{
    public interface IBeaconsProvider
    {
        Beacon[] GetBeacons();
    }
}
