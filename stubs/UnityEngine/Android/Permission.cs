// Stand-in for the Unity engine's Android Permission (UnityEngine.Android): off a device every permission counts as granted.
namespace UnityEngine.Android
{
    public struct Permission
    {
        public static bool HasUserAuthorizedPermission(string permission)
        {
            return true;
        }

        public static void RequestUserPermission(string permission)
        {
        }
    }
}
