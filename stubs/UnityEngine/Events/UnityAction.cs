// Stand-in for the Unity engine's UnityAction delegate (UnityEngine.Events).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
