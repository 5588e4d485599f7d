// Stand-in for the Unity engine's Scene (UnityEngine.SceneManagement): a handle to a loaded scene, working.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly State state;

        internal Scene(State state)
        {
            this.state = state;
        }

        public string name => state?.name;

        public bool isLoaded => state != null && state.loaded;

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
            {
                // A scene with no state gives an empty array here, while Unity throws for a scene
                // that is invalid or not loaded.
                if (state != null && !go.isDestroyed && go.transform.parent == null && go.sceneState == state)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.state == rhs.state;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.state != rhs.state;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.state == state;
        }

        public override int GetHashCode()
        {
            return state == null ? 0 : state.GetHashCode();
        }

        internal sealed class State
        {
            public string name;
            public bool loaded = true;
        }
    }
}
