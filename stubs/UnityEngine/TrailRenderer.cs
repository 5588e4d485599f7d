// Stand-in for the Unity engine's TrailRenderer (UnityEngine): draws nothing.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }
}
