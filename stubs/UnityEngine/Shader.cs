// Stand-in for the Unity engine's Shader (UnityEngine): there are no shaders; global properties are accepted and dropped.
namespace UnityEngine
{
    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            return null;
        }

        public static void SetGlobalVector(string name, Vector4 value)
        {
        }

        public static void SetGlobalColor(string name, Color value)
        {
        }

        public static void SetGlobalTexture(string name, Texture value)
        {
        }
    }
}
