// Stand-in for the Unity engine's VertexHelper (UnityEngine.UI): a UI mesh under construction; holds nothing.
namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public void Clear()
        {
        }
    }
}
