// Stand-in for the Unity engine's GridLayoutGroup (UnityEngine.UI): keeps its cell size, lays out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }
}
