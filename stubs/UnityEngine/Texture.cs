// Stand-in for the Unity engine's Texture (UnityEngine): a size and wrap mode, no pixels on a GPU.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }
}
