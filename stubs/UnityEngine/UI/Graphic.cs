// Stand-in for the Unity engine's Graphic (UnityEngine.UI): the base of drawn UI elements; nothing is drawn, dirty marks only call the registered callbacks.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        protected UnityAction m_OnDirtyVertsCallback;
        protected UnityAction m_OnDirtyMaterialCallback;

        public virtual void SetVerticesDirty()
        {
            m_OnDirtyVertsCallback?.Invoke();
        }

        public virtual void SetMaterialDirty()
        {
            m_OnDirtyMaterialCallback?.Invoke();
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
