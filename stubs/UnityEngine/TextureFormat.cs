// Stand-in for the Unity engine's TextureFormat (UnityEngine).
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB565 = 7,
        RGBA32 = 4
    }
}
