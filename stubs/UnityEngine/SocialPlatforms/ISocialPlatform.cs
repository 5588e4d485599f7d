// Stand-in for the Unity engine's ISocialPlatform (UnityEngine.SocialPlatforms): the type of Social.Active; the code calls none of its members.
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
    }
}
