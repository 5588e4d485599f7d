// Stand-in for the Unity engine's ResourceRequest (UnityEngine): an asynchronous Resources load that completes next frame.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        private readonly Object loaded;

        internal ResourceRequest(Object loaded)
        {
            this.loaded = loaded;
            doneFrame = Time.frameCount + 1;
        }

        public Object asset => isDone ? loaded : null;
    }
}
