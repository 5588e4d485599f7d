/*
 * Cheats window holding an inspector reference to a GraphRenderer.
 */
using UnityEngine;

namespace FullMetalMonsters.UI
{
    public class DebugGraphWindow : CheatsWindow
    {
        [SerializeField] private GraphRenderer _graph;
    }
}
