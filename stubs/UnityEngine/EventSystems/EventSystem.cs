// Stand-in for the Unity engine's EventSystem (UnityEngine.EventSystems): there are no UI raycasters, so a raycast finds nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public bool sendNavigationEvents { get; set; } = true;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }
}
