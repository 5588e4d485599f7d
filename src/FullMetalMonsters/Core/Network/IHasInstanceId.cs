/*
 * Anything identified by a byte instance id, so ids fall in the range 0 to 255.
 */
namespace FullMetalMonsters.Core.Network
{
    public interface IHasInstanceId
    {
        byte InstanceId
        {
            get;
        }
    }
}
