// Stand-in for the Unity engine's GraphicRaycaster (UnityEngine.UI): finds nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
