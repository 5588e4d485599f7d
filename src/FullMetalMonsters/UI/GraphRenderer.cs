using UnityEngine;

namespace FullMetalMonsters.UI
{
    /// <summary>
    /// The drawing surface of the debug graph window.
    /// </summary>
    public class GraphRenderer : MonoBehaviour
    {
    }
}
