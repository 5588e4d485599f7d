// Stand-in for the Unity engine's KeyCode (UnityEngine): the key names the code uses.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }
}
