/*
 * Handed to event handlers so they can switch the machine's state.
 */
namespace FullMetalMonsters.Ai
{
    public interface IFsmTransitor
    {
        void Switch(object newState);
    }
}
