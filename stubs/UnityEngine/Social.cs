// Stand-in for the Unity engine's Social API (UnityEngine): only the active platform slot, which a platform plugin fills.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
    }
}
