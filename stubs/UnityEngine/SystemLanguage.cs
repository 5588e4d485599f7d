// Stand-in for the Unity engine's SystemLanguage (UnityEngine): the languages the code names.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10
    }
}
