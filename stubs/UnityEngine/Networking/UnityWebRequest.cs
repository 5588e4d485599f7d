// Stand-in for the Unity engine's UnityWebRequest (UnityEngine.Networking): present so the namespace the code imports exists; the code calls none of its members.
namespace UnityEngine.Networking
{
    public sealed class UnityWebRequest
    {
    }
}
