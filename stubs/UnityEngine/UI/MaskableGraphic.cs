// Stand-in for the Unity engine's MaskableGraphic (UnityEngine.UI): the base of Text and Image.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
