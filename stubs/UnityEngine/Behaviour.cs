// Stand-in for the Unity engine's Behaviour (UnityEngine): a component that can be enabled and disabled, working.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (this is MonoBehaviour mb && mb.awoken && !isDestroyed && gameObject.activeInHierarchy)
                {
                    mb.Send(value ? MonoBehaviour.Message.OnEnable : MonoBehaviour.Message.OnDisable);
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
    }
}
