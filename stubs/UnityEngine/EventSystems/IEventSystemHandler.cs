// Stand-in for the Unity engine's IEventSystemHandler (UnityEngine.EventSystems): the base of the event handler interfaces.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
