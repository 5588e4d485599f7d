// Stand-in for the Unity engine's Assert (UnityEngine.Assertions): present so the namespace the code imports exists; the code calls none of its members.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
