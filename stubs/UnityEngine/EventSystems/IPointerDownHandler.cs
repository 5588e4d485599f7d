// Stand-in for the Unity engine's IPointerDownHandler (UnityEngine.EventSystems); the stand-in has no pointer input, so nothing calls it.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
