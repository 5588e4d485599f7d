// Stand-in for the Unity engine's IEndDragHandler (UnityEngine.EventSystems); the stand-in has no pointer input, so nothing calls it.
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
