// Stand-in for the Unity engine's IBeginDragHandler (UnityEngine.EventSystems); the stand-in has no pointer input, so nothing calls it.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
