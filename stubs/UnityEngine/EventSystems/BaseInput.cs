// Stand-in for the Unity engine's BaseInput (UnityEngine.EventSystems): the UI's view of the input; no touches, like Input.
namespace UnityEngine.EventSystems
{
    public class BaseInput : UIBehaviour
    {
        public virtual int touchCount => 0;

        public virtual Touch GetTouch(int index)
        {
            return default;
        }
    }
}
