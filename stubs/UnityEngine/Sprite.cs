// Stand-in for the Unity engine's Sprite (UnityEngine): a blank image; it has a public constructor so a start program can register placeholders.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
