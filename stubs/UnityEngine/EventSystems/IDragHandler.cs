// Stand-in for the Unity engine's IDragHandler (UnityEngine.EventSystems); the stand-in has no pointer input, so nothing calls it.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
