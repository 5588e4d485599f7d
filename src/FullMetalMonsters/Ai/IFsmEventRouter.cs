/*
 * Lets a caller raise an event object on a state machine.
 */
namespace FullMetalMonsters.Ai
{
    public interface IFsmEventRouter
    {
        void Raise(object eventInstance);
    }
}
