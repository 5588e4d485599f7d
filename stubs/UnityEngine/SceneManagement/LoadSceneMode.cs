// Stand-in for the Unity engine's LoadSceneMode (UnityEngine.SceneManagement): replace the loaded scenes or add to them.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}
