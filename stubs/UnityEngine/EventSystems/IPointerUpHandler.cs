// Stand-in for the Unity engine's IPointerUpHandler (UnityEngine.EventSystems); the stand-in has no pointer input, so nothing calls it.
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
